/*
 * Computes a 64-bit FNV-1a hash over the values that the owner's handler feeds in through Check,
 * and compares it with a sealed copy. Each _Compute resets the working sum and calls the handler,
 * so the handler must pass the same values in the same order every time.
 */
namespace SG2 {

/// <summary>
/// 値をチェックサムで保護する部品。
/// 保護する値は持ち主のハンドラが Check で順に渡し、UpdateCheckSum で封をして、CheckSum で封をした時と同じか調べる。
/// </summary>
public class Checksumable : IChecksumable {

    /// <summary>
    /// 保護する値を Check で渡すハンドラ
    /// </summary>
    public delegate void OnChecksumableHandler(Checksumable checksumable);

    private const ulong FNV_OFFSET = 14695981039346656037UL;
    private const ulong FNV_PRIME = 1099511628211UL;

    private readonly OnChecksumableHandler _handler;
    private readonly string _name;
    private bool _isSealed;
    private ulong _sealedSum;
    private ulong _workingSum;

    public Checksumable(OnChecksumableHandler handler, string name) {
        _handler = handler;
        _name = name;
    }

    /// <summary>
    /// 持ち主の名前（ログ用）
    /// </summary>
    public string name { get { return _name; } }

    public void Check(int value) {
        // Goes through uint first, so -1 adds 0xFFFFFFFF rather than the sign-extended value that
        // Check(long) would add.
        _Add((ulong)(uint)value);
    }

    public void Check(long value) {
        _Add((ulong)value);
    }

    public void Check(float value) {
        // Hashes the raw bits of the float, so 0f and -0f give different sums.
        _Add((ulong)(uint)System.BitConverter.SingleToInt32Bits(value));
    }

    public void Check(bool value) {
        _Add(value ? 1UL : 0UL);
    }

    public void Check(string value) {
        if (value == null) {
            _Add(0UL);
            return;
        }
        foreach (char c in value) {
            _Add(c);
        }
        // Adding the length keeps "ab","c" apart from "a","bc". Null and "" both add a single 0,
        // so they hash alike.
        _Add((ulong)value.Length);
    }

    /// <summary>
    /// 封をした時と値が同じなら true。まだ封をしていなければ比べるものが無いので true。
    /// </summary>
    public bool CheckSum() {
        if (!_isSealed) {
            return true;
        }
        return _Compute() == _sealedSum;
    }

    public void UpdateCheckSum() {
        _sealedSum = _Compute();
        _isSealed = true;
    }

    private ulong _Compute() {
        _workingSum = FNV_OFFSET;
        if (_handler != null) {
            _handler(this);
        }
        return _workingSum;
    }

    private void _Add(ulong value) {
        for (int i = 0; i < 8; ++i) {
            // Feeds the 8 bytes lowest first, each XORed in and then multiplied by the prime, so
            // every value takes eight steps whatever its type.
            _workingSum ^= (value >> (i * 8)) & 0xff;
            _workingSum *= FNV_PRIME;
        }
    }
}

} // namespace SG2

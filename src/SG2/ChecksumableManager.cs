/*
 * Groups IChecksumable targets so they are checked or resealed together. It is itself an
 * IChecksumable, so it can sit inside another manager or a ChecksumScope. Add seals each new
 * target at once, and hasError stays true once any CheckSum has failed.
 */
using System.Collections.Generic;

namespace SG2 {

/// <summary>
/// 複数のチェックサム保護オブジェクトをまとめて調べる・封をする。
/// 一度でも不一致があれば hasError が立ったままになる。
/// </summary>
public class ChecksumableManager : IChecksumable {

    private readonly List<IChecksumable> _targets = new List<IChecksumable>();

    /// <summary>
    /// これまでの CheckSum で不一致があったか
    /// </summary>
    public bool hasError { get; private set; }

    /// <summary>
    /// 対象を追加し、今の値で封をする（作り直した管理は作り直した時の値を持つ）。null は追加しない。
    /// </summary>
    public void Add(IChecksumable target) {
        if (target != null) {
            _targets.Add(target);
            target.UpdateCheckSum();
        }
    }

    public void Clear() {
        // Does not reset hasError; it stays set for the manager's lifetime.
        _targets.Clear();
    }

    /// <summary>
    /// すべての対象が一致していれば true
    /// </summary>
    public bool CheckSum() {
        bool result = true;
        foreach (IChecksumable target in _targets) {
            // No early exit: every target's CheckSum runs even after a failure.
            if (!target.CheckSum()) {
                result = false;
            }
        }
        if (!result) {
            hasError = true;
        }
        return result;
    }

    public void UpdateCheckSum() {
        foreach (IChecksumable target in _targets) {
            target.UpdateCheckSum();
        }
    }
}

} // namespace SG2

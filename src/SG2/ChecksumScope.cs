/*
 * Brackets a legitimate change to checksummed objects. Start checks every target and records the
 * result in isValid, and Dispose reseals every target with its current values, so the change is
 * not later seen as a mismatch. Fill Targets, call Start before the change, and dispose after it.
 */
using System;
using System.Collections.Generic;

namespace SG2 {

/// <summary>
/// 正当な変更をする間だけ開くスコープ。開く時に対象を調べ、閉じる（Dispose）時に対象の封をし直す。
/// </summary>
public class ChecksumScope : IDisposable {

    private readonly List<IChecksumable> _targets = new List<IChecksumable>();

    /// <summary>
    /// 対象
    /// </summary>
    public List<IChecksumable> Targets { get { return _targets; } }

    /// <summary>
    /// 開いた時にすべての対象が一致していたか
    /// </summary>
    public bool isValid { get; private set; }

    public ChecksumScope Start() {
        isValid = true;
        foreach (IChecksumable target in _targets) {
            // Every target is checked even after a mismatch; null entries are skipped.
            if (target != null && !target.CheckSum()) {
                isValid = false;
            }
        }
        return this;
    }

    public void Dispose() {
        foreach (IChecksumable target in _targets) {
            if (target != null) {
                target.UpdateCheckSum();
            }
        }
    }
}

} // namespace SG2

using System;
using System.Collections;

namespace Network
{
    /// <summary>
    /// コネクションの割り込み処理
    /// </summary>
    /// <param name="Onfinished">結果通知</param>
    /// <param name="interrupt">割り込みかどうか</param>
    public delegate IEnumerator ConnectionInterruptHanlder(Action<bool> Onfinished, bool interrupt);
}

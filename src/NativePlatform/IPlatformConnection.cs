using System;
using System.Collections;

namespace NativePlatform
{
    /// <summary>
    /// プラットフォーム接続インターフェース
    /// </summary>
    public interface IPlatformConnection
    {
        /// <summary>
        /// 接続
        /// </summary>
        /// <param name="Onfinished">結果通知</param>
        IEnumerator Execute(Action<bool> Onfinished);
    }
}

using System.Collections;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// Meloネットワーク接続
    /// </summary>
    public interface IDalnomexNetworkConnection
    {
        /// <summary>
        /// 通信成功判定
        /// </summary>
        bool IsSuccess { get; }

        /// <summary>
        /// 独自処理差し込み動作（実行前）
        /// </summary>
        ConnectionIntercepter BeforeConnectionIntercepter { get; set; }

        /// <summary>
        /// 独自処理差し込み動作
        /// </summary>
        ConnectionIntercepter Intercepter { get; set; }

        /// <summary>
        /// エラーハンドリング処理
        /// </summary>
        ConnectionErrorHandler ErrorHandler { get; set; }

        /// <summary>
        /// 処理実行
        /// </summary>
        /// <param name="executer">コルーチン実行元</param>
        IEnumerator Connection(MonoBehaviour executer);
    }
}

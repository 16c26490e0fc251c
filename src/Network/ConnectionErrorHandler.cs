using System.Collections;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// コネクションのエラーハンドリング処理
    /// </summary>
    /// <param name="error">発生したエラー</param>
    /// <param name="executer">コルーチン実行元</param>
    public delegate IEnumerator ConnectionErrorHandler(DalnomexConnectionError error, MonoBehaviour executer);
}

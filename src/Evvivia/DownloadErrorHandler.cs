using System;
using System.Collections;

namespace Evvivia {

/// <summary>
/// ローダーを作成する際に使用するコールバック。<br/>
/// このコールバック内で状況確認を行い、retryしてよいかを判断して処理を進める。
/// </summary>
/// <param name="error">retryが必要になったエラーの詳細</param>
/// <param name="requestRetry">retry要求コールバック</param>
public delegate IEnumerator DownloadErrorHandler(DownloadError error, Action requestRetry);

} // namespace Evvivia

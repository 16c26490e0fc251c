namespace Evvivia
{
    /// <summary>
    /// 다운로드 및 번들 로드 통계.
    /// </summary>
    public static class Statistics
    {
        /// <summary>
        /// Public read-only views of the counters. Only code in this assembly can assign them, and
        /// reads take no lock.
        /// </summary>
        public static class Network
        {
            #region -- Internals -- 
            internal static class Internal
            {
                //네트워크 다운로드 용량 (바이트)
                public static ulong downloadedBytes = 0;
                //다운로드 컨텐츠 용량 (바이트)
                public static ulong downloadedContentBytes = 0;
            }
            #endregion

            //네트워크 다운로드 용량 (바이트)
            public static ulong DownloadedBytes {
                get { return Internal.downloadedBytes; }
            }

            //다운로드 컨텐츠 용량 (바이트)
            public static ulong DownloadedContentBytes {
                get { return Internal.downloadedContentBytes; }
            }
        }
    }
}

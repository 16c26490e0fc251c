/*
 * Read-only wrapper over one rank master row. exp, rank, maxStamina and maxFollorLimit read
 * straight from the stored data on each access.
 */
namespace Network
{
    /// <summary>
    /// Network.Rankのショートカット
    /// 
    /// クライアントが持つランクの情報を提供する
    /// </summary>
    public class RankInfo
    {
        public RankInfo(Dalnomex.Api.RankMasterResponseData data)
        {
            this.data = data;
        }

        private Dalnomex.Api.RankMasterResponseData data { get; set; }

        public int exp
        {
            get { return data.exp; }
        }

        public int rank
        {
            get { return data.rank; }
        }

        public int maxStamina
        {
            get { return data.max_stamina; }
        }

        public int maxFollorLimit
        {
            get { return data.max_follow_limit; }
        }
    }
}

/*
 * Wraps a stage entry in an end content's top detail, exposing the stage ID and whether it is
 * cleared.
 */
namespace Network
{
	using Dalnomex.Api;
	using GameEnum;

	public class EndContentTopDetailStageInfo
	{
		private EcTopDetailsStagesResponseData data = null;

		/// <summary>
		/// EndContentTopDetailStageInfo を生成する。
		/// </summary>
		/// <param name="data">指定した進化コンテンツ情報（TOP詳細）のステージ情報。</param>
		public EndContentTopDetailStageInfo(EcTopDetailsStagesResponseData data)
		{
			this.data = data;
		}

		public string ecStageId { get { return this.data.ec_stage_id; } }
		public bool isCleared { get { return this.data.cleared; } }
	}
}

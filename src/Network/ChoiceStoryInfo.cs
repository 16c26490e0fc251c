/*
 * Wraps one choice-story entry from the server list; most properties read the held response object
 * on each access, while the played flag and display window are copied once in the constructor.
 */
namespace Network
{
	using System;

	using Dalnomex.Api;

	using TalsaRa;
	using GameEnum;

	public class ChoiceStoryInfo
	{
		StoryChoiceStoriesListResponseData data = null;

		/// <summary>
		/// ChoiceStoryInfo を生成する。
		/// </summary>
		/// <param name="data">指定した選択式ストーリー情報。</param>
		public ChoiceStoryInfo(StoryChoiceStoriesListResponseData data)
		{
			this.data = data;

			// クリア定義
			this.isPlayed = data.is_played;

			// 表示期間フラグ
			if (data.term != null)
			{
				this.start = data.term.start;
				this.end = data.term.end;
			}
		}

		public string			choiceStoryId		{ get { return this.data.choice_story_id; } }
		public ForceStoryType	type				{ get { return this.data.type; } }
		public string			description			{ get { return this.data.description; } }
		public string			noticeId			{ get { return this.data.notice_id; } }
		public bool				isPlayed			{ get; private set; }
		private UInt64			start				{ get; set; }
		private UInt64			end					{ get; set; }
		public bool				isInTerm			{ get { return DalnomexDataManager.GetTimeInfo().IsTargetInside(this.start, this.end); } }
	}
}

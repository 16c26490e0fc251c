/*
 * Carries one user action-log entry for SybeVik.AddActionLog as a serializable struct.
 * ContentsString renders the contents dictionary as JSON through JsonParser, and
 * PageCategoriesLength gives a count that also works when there is no array.
 */
using System;
using System.Collections.Generic;


namespace CAB.DTO
{
	[Serializable]
	public struct ActionLog
	{
		// アクションタイプ
		public string actionType;
		// スキーマバージョン
		public string schemaVersion;
		// ユーザ行動ログ対象ユーザのサービスユーザID
		public string serviceUserId;
		// ユーザがアクチュアルユーザの場合true、そうでない場合false
		public bool activeUser;
		// URLから抽出するページカテゴリの配列
		public string[] pageCategories;
		// URLから抽出するページID
		public string pageId;
		// コンテンツ
		public Dictionary<string, object> contents;

		/// <summary>
		/// Only actionType, schemaVersion and contents are required. Note that default(ActionLog)
		/// leaves activeUser false, while this constructor defaults it to true.
		/// </summary>
		public ActionLog(string actionType, string schemaVersion, Dictionary<string, object> contents, string serviceUserId = "", bool activeUser = true, string[] pageCategories = null, string pageId = "")
		{
			this.actionType = actionType;
			this.schemaVersion = schemaVersion;
			this.serviceUserId = serviceUserId;
			this.pageCategories = pageCategories;
			this.pageId = pageId;
			this.contents = contents;
            this.activeUser = activeUser;
		}

		/// <summary>
		/// Returns the length of pageCategories
		/// </summary>
		public int PageCategoriesLength
		{
			get
			{
				return pageCategories != null ? pageCategories.Length : 0;
			}
		}

		/// <summary>
		/// Returns contentString written with JSON format
		/// </summary>
		public String ContentsString
		{
			get
			{
                // Yields null when contents is null, because JsonParser.ToJson returns null for a
                // null object.
                return JsonParser.ToJson(contents);
			}
		}
	}
}

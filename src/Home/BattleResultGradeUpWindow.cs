/*
 * Builds a medium-sized battle result grade-up dialog with no close button, showing a grade and
 * its rewards. Create splits the reward's normal part into a list and hands it with the grade to
 * the content object that OnAwake attached.
 */
using System.Collections.Generic;
using Dalnomex.Api;
using Network;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// @class BattleResultGradeUpWindow
	/// @brief バトルリザルトの昇格ダイアログクラス
	/// </summary>
	public class BattleResultGradeUpWindow : DalnomexCommonWindowBase
	{
		private BattleResultGradeUpContent _content = null;

		protected override void OnAwake()
		{
			base.OnAwake();
			isShowCloseButton = false;
			this.SetWindowSize<BattleResultGradeUpWindow>(WindowSize.SIZE_M, 484);

			_content = BattleResultGradeUpContent.Create(gameObject);
		}

		public static BattleResultGradeUpWindow Create(GameObject parent, GradeInfo grade, RewardDto reward)
		{
			var rewards = RewardHelper.Divide(reward.normal);
			// When the split yields no entries, no window is created and null is returned, so
			// callers must check for null before using the dialog.
			if (rewards.Count == 0)
			{
				return null;
			}
			var dialog = Create<BattleResultGradeUpWindow>(parent);
			dialog.SetTitle<BattleResultGradeUpWindow>(Localize.Get("arena.result.grade_up.title"));
			dialog.SetContent(grade, rewards);
			return dialog;
		}

		public BattleResultGradeUpWindow SetContent(GradeInfo grade, List<RewardDto> rewards)
		{
			_content.SetContent(grade, rewards);
			return this;
		}
	}
}

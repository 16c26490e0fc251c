/*
 * Shows one arena sub-condition row as a check mark and colored label, or a gray localized
 * placeholder when no condition text exists.
 */
using UnityEngine;
using TalsaRa;

namespace Home
{
	public class ArenaSubCondition : MonoBehaviourExtend
	{
		[SerializeField]
		UISprite _checkSprite;
		[SerializeField]
		UILabel _label;

		public void InitView(string message, bool isCleared = false)
		{
			if (string.IsNullOrEmpty(message))
			{
				// 報酬条件(サブ条件)が存在しない場合
				this._checkSprite.enabled = false;
				this._label.text = Localize.Get("arena.subcondition.non");
				this._label.color = DalnomexLabelColor.COLOR_COMMON_GRAY;
			}
			else
			{
				// The check mark and blue text appear only when cleared; isCleared is ignored for
				// empty messages.
				this._checkSprite.enabled = isCleared;
				this._label.text = message;
				this._label.color = isCleared ? DalnomexLabelColor.COLOR_STRONG_BLUE : DalnomexLabelColor.COLOR_COMMON_GRAY;
			}
			// Recalculates anchors after the row changes.
			this._checkSprite.UpdateAnchors();
		}	
	}
}

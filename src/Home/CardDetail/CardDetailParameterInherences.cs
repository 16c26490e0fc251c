/*
 * Lists a card's inherences with their lock state for a given phase, and opens a popup on a long
 * press of a locked entry. Setup stores the list that OnLongPress later indexes, so Setup must run
 * before any long press.
 */
using System.Collections.Generic;
using TalsaRa;
using Network;
using UnityEngine;

namespace Home.CardDetail
{
	public class CardDetailParameterInherences : MonoBehaviourExtend
	{
		[SerializeField]
		private CardDetailParameterInherencePopup inherencePopup;
		[SerializeField]
		private UISprite titleBase;
		[SerializeField]
		private List<UILabel> inherenceLabels;
		[SerializeField]
		private List<UISprite> inherenceIcons;
		[SerializeField]
		private List<DalnomexButtonBase> inherenceButton;

		private const float ENABLE_ALPHA = 1f;
		private const float DISABLE_ALPHA = 0.3f;

		private const string INACTIVE_SPRITE = "icon_key";
		private const string ACTIVE_SPRITE = "ico_tri_headline_w";

		private readonly Color32 UNDEFINED_ATTRIBUTE_COLOR = new Color32(135, 154, 161, 255);

		private List<CardInherenceInfo> inherences;

		private void Start()
		{
			// Exactly four buttons are wired by index, so inherenceButton needs at least four
			// entries.
			inherenceButton[0].onLongPress = () => { OnLongPress(0); };
			inherenceButton[1].onLongPress = () => { OnLongPress(1); };
			inherenceButton[2].onLongPress = () => { OnLongPress(2); };
			inherenceButton[3].onLongPress = () => { OnLongPress(3); };

			inherenceButton.ForEach((b) =>
			{
				b.longPressThresholdTime = GameDefine.INHERENCE_LONG_PRESS_TIME;
			});
		}

		public void Setup(List<CardInherenceInfo> inherences, int phase)
		{
			if (inherencePopup != null) inherencePopup.Hide();

			this.inherences = inherences;
			bool isActive = false;
			// Icons and buttons are indexed by the label index, so those lists need at least as
			// many entries as inherenceLabels.
			for (int i = 0; i < inherenceLabels.Count; i++)
			{
				// 利用可能な数以上のラベルは非表示
				if (i >= inherences.Count)
				{
					inherenceIcons[i].enabled = inherenceLabels[i].enabled = false;
					continue;
				}
				InherenceInfo info = DalnomexDataManager.GetMaster().GetInherence(inherences[i].id);

				// オブジェクトが無い時は非表示
				if (info == null)
				{
					inherenceIcons[i].enabled = inherenceLabels[i].enabled = false;
					continue;
				}

				// An entry unlocks once the phase reaches its own phase: phase 2 unlocks entries
				// needing 1 or 2, but not 3.
				bool enable = phase >= inherences[i].phase;
				inherenceLabels[i].text = info.name;
				if (enable)
				{
					inherenceLabels[i].alpha = ENABLE_ALPHA;
					inherenceIcons[i].spriteName = ACTIVE_SPRITE;
					inherenceIcons[i].color = Color.white;
					// Unlocked entries have no collider, so the long-press popup only opens for
					// locked ones.
					inherenceButton[i].enabledCollider = false;
				}
				else
				{
					inherenceLabels[i].alpha = DISABLE_ALPHA;
					inherenceIcons[i].spriteName = INACTIVE_SPRITE;
					// Only locked icons get the gray color; unlocked icons are set back to white.
					inherenceIcons[i].color = UNDEFINED_ATTRIBUTE_COLOR;
					inherenceButton[i].enabledCollider = true;
				}
				inherenceIcons[i].MakePixelPerfect();

				inherenceIcons[i].enabled = inherenceLabels[i].enabled = true;

				// 内在スキルのアイコン色にひとつでも適用されたものがあれば表示カラーを変更する
				if (!isActive)
				{
					isActive = enable;
				}
			}
			// 未フェーズで1つの内在も利用できない場合のみテキスト色を変える
			if (!isActive)
			{
				// isActive becomes true once any shown entry is unlocked. Entries hidden for lack
				// of master data never count.
				titleBase.color = UNDEFINED_ATTRIBUTE_COLOR;
			}
			else
			{
				titleBase.color = Color.white;
			}
		}

		private void OnLongPress(int index)
		{
			// This guards against indexes past the list, since the four buttons may outnumber the
			// card's inherences.
			if (inherencePopup == null || inherences.Count <= index) return;
			inherencePopup.Show(inherences[index], inherenceButton[index].transform);
		}
	}
}

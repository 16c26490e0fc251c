/*
 * Builds the level-up window shown on the quest result screen. The window creates its content
 * object in OnAwake, so the static Create can pass the before and after level, stamina and follow
 * numbers to it right away. The content writes each number to its label and highlights the after
 * stamina or follow label when that value grew.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Quest
{
	public class QuestUserLevelupContent : MonoBehaviourExtend
	{
		[SerializeField] private UILabel beforeLabel;
		[SerializeField] private UILabel afterLabel;
		[SerializeField] private UILabel beforeStamina;
		[SerializeField] private UILabel afterStamina;
		[SerializeField] private UILabel beforeFollow;
		[SerializeField] private UILabel afterFollow;
		
		public static QuestUserLevelupContent Create(GameObject parent)
		{
			// Loads the prefab from Resources, instantiates it, reparents it while keeping its
			// local transform and gives it the parent's layer.
			QuestUserLevelupContent prefab        = Resources.Load<QuestUserLevelupContent>("Prefabs/Window/Quest/QuestUserLevelupContent");
			QuestUserLevelupContent questLevelUpContent = GameObject.Instantiate(prefab);
			questLevelUpContent.MoveParentWithLocalTransform(parent);
			questLevelUpContent.SetLayer(parent.layer);

			return questLevelUpContent;
		}

		public void SetContent(int beforeLabel,int afterLabel,int beforeStamina, int afterStamina, int beforeFollow, int afterFollow)
		{
			this.beforeLabel.text = "" + beforeLabel;
			this.afterLabel.text  = "" + afterLabel;
			
			this.beforeStamina.text = "" + beforeStamina;
			this.afterStamina.text  = "" + afterStamina;
			
			this.beforeFollow.text = "" + beforeFollow;
			this.afterFollow.text  = "" + afterFollow;

			// Only an increase changes the colour; an equal or smaller value keeps the label's
			// current colour, e.g. stamina 100 to 105 turns orange, while 100 to 100 does not. The
			// level label is never recoloured.
			if(afterStamina > beforeStamina) {
				this.afterStamina.color = DalnomexLabelColor.COLOR_STRONG_ORANGE;
			}
			if(afterFollow > beforeFollow) {
				this.afterFollow.color = DalnomexLabelColor.COLOR_STRONG_ORANGE;
			}
		}
	}

	public class QuestUserLevelupWindow : DalnomexCommonWindowBase
	{
		private QuestUserLevelupContent	_content;

		public static QuestUserLevelupWindow Create(GameObject parent, int beforeLevel,int afterLevel ,int beforeStamina, int afterStamina, int beforeFollow, int afterFollow) 
		{
			// SetContent uses _content at once, so this depends on OnAwake having created it
			// during the generic Create.
			QuestUserLevelupWindow window = QuestUserLevelupWindow.Create<QuestUserLevelupWindow>(parent);
			window.SetContent(beforeLevel, afterLevel, beforeStamina, afterStamina, beforeFollow, afterFollow);

			return window;
		}
		
		protected override void OnAwake()
		{
			base.OnAwake();
			
			// The window hides its close button, so it is closed through its own buttons; the
			// window uses size M and a localized title.
			this.isShowCloseButton = false;
			this.SetWindowSize<QuestUserLevelupWindow>(WindowSize.SIZE_M)
				.SetTitle<QuestUserLevelupWindow>(Localize.Get("home.quest_result.levelup_window.title"));

			_content = QuestUserLevelupContent.Create(this.gameObject);


		}
		
		public void SetContent(int beforeLevel,int afterLevel, int beforeStamina, int afterStamina, int beforeFollow, int afterFollow)
		{
			_content.SetContent(beforeLevel, afterLevel, beforeStamina, afterStamina, beforeFollow, afterFollow);
		}

	}

}

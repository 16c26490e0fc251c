/*
 * Three independent check boxes for card recommendation filters: rare1, rare2 and lv1. Each button
 * flips its flag and redraws that box. The flags start false and are read through the public
 * getters by CardRecommendCardWindow.
 */
using UnityEngine;
using Network;
using TalsaRa;

namespace Home.Card
{
	public class CardRecommendCardContent : MonoBehaviourExtend
	{

		[SerializeField]
		private DalnomexButtonBase rare1Button;
		[SerializeField]
		private UISprite rare1Sprite;
		[SerializeField]
		private UISprite rare1Icon;
		[SerializeField]
		private DalnomexButtonBase rare2Button;
		[SerializeField]
		private UISprite rare2Sprite;
		[SerializeField]
		private UISprite rare2Icon;
		[SerializeField]
		private DalnomexButtonBase lv1Button;
		[SerializeField]
		private UISprite lv1Sprite;
		[SerializeField]
		private UILabel lv1Label;
		[SerializeField]
		private UISprite lv1Icon;

		public bool rare1Status{get;private set;}
		public bool rare2Status{get;private set;}
		public bool lv1Status{get;private set;}

		public static CardRecommendCardContent Create(GameObject parent)
		{
			var content = Instantiate(Resources.Load<CardRecommendCardContent>("Prefabs/Window/Card/CardEnhanceRecommendCardContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			return content;
		}

		/// <summary>
		/// Binds the buttons and draws the starting state of all three boxes.
		/// </summary>
		void Start()
		{
			rare1Button.onClick = ChangeRare1Status;
			rare2Button.onClick = ChangeRare2Status;
			lv1Button.onClick = ChangeLv1Status;
			UpdateRare1Status();
			UpdateRare2Status();
			UpdateLv1Status();

		}

		private void ChangeRare1Status()
		{
			rare1Status = !rare1Status;
			UpdateRare1Status();
		}

		private void UpdateRare1Status()
		{
			rare1Sprite.enabled = rare1Status;
			// The icon shows the active check when the flag is true.
			rare1Icon.spriteName = !rare1Status ? "check_inactive" : "check_active";
		}

		private void ChangeRare2Status()
		{
			rare2Status = !rare2Status;
			UpdateRare2Status();
		}

		private void UpdateRare2Status()
		{
			rare2Sprite.enabled = rare2Status;
			rare2Icon.spriteName = !rare2Status ? "check_inactive" : "check_active";
		}

		private void ChangeLv1Status()
		{
			lv1Status = !lv1Status;
			UpdateLv1Status();
		}

		/// <summary>
		/// Only the lv1 option also changes its label colour, strong blue when on and common gray
		/// when off.
		/// </summary>
		private void UpdateLv1Status()
		{
			lv1Sprite.enabled = lv1Status;
			lv1Icon.spriteName = !lv1Status ? "check_inactive" : "check_active";
			if(lv1Status)
			{
				lv1Label.color = DalnomexLabelColor.COLOR_STRONG_BLUE;
			}
			else 
			{
				lv1Label.color = DalnomexLabelColor.COLOR_COMMON_GRAY;
			}
		}
	}
}

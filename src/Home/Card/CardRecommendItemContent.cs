/*
 * Radio pair choosing higher or lower, where status true means higher. Each button sets the flag
 * instead of flipping it, so pressing the selected option again changes nothing.
 */
using UnityEngine;
using Network;
using TalsaRa;

namespace Home.Card
{
	public class CardRecommendItemContent : MonoBehaviourExtend
	{
		[SerializeField]
		private DalnomexButtonBase higherButton;
		[SerializeField]
		private UISprite higherSprite;
		[SerializeField]
		private UILabel higherLabel;
		[SerializeField]
		private UISprite higherIcon;
		[SerializeField]
		private DalnomexButtonBase lowerButton;
		[SerializeField]
		private UISprite lowerSprite;
		[SerializeField]
		private UILabel lowerLabel;
		[SerializeField]
		private UISprite lowerIcon;

		public static CardRecommendItemContent Create(GameObject parent)
		{
			var content = Instantiate(Resources.Load<CardRecommendItemContent>("Prefabs/Window/Card/CardEnhanceRecommendItemContent"));
			content.MoveParentWithLocalTransform(parent);
			content.SetLayer(parent.layer);
			return content;
		}
		
		public bool status{get;private set;}

		/// <summary>
		/// Calling ChangeLowerStatus makes lower the default choice and draws both options.
		/// </summary>
		void Start()
		{
			higherButton.onClick = ChangeHigherStatus;
			lowerButton.onClick = ChangeLowerStatus;
			ChangeLowerStatus();
		}
		
		private void ChangeHigherStatus()
		{
			status = true;
			UpdateStatus();
		}

		private void ChangeLowerStatus()
		{
			status = false;
			UpdateStatus();
		}

		/// <summary>
		/// Exactly one of the two sprites is enabled. The icons swap between radio active and
		/// inactive, and the selected label is drawn blue while the other is drawn gray.
		/// </summary>
		private void UpdateStatus()
		{
			higherSprite.enabled = status;
			lowerSprite.enabled = !status;
			higherIcon.spriteName = !status ? "radio_inactive" : "radio_active";
			lowerIcon.spriteName = !status ? "radio_active" : "radio_inactive";
			
			if(status)
			{
				higherLabel.color = new Color32(45,160,201,255);
				lowerLabel.color = new Color32(135,154,161,255);
			}
			else 
			{
				higherLabel.color = new Color32(135,154,161,255);
				lowerLabel.color = new Color32(45,160,201,255);
			}
		}
	}
}

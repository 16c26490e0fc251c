/*
 * Fills the content of the rare-ability sell window: a message with the total count and price, a
 * holder of thumbnails for the rare abilities, and a tick box. SetAbilities lays the thumbnails
 * out in one row of up to five or in two rows. It then resets the box to unticked and wires its
 * button. Each tap flips IsCheck, redraws the box and passes the state to the callback from
 * SetCheckAction.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Home
{
	public class AbilitySellRareContent : TalsaRa.MonoBehaviourExtend
	{
		private const int ICON_MAX_PER_LINE = 5;
		private const int ICON_SIZE = 81;
		/// <summary>
		/// These are the holder heights for one row and for two rows of icons.
		/// </summary>
		private const int ONE_LOW_HEIGHT = 124;
		private const int TWO_LOW_HEIGHT = 214;

		[SerializeField]
		private DalnomexButtonBase _checkButton;

		[SerializeField]
		private UISprite _checkButtonSprite;

		[SerializeField]
		private UILabel _checkButtonLabel;

		[SerializeField]
		private UISprite _checkIconSprite;

		[SerializeField]
		private UILabel _messageLabel;

		[SerializeField]
		private UIWidget _cardHolder;

		private System.Action<bool> _checkAction;

		public bool IsCheck { get; private set; }

		/// <summary>
		/// Row k lists the x positions for k+1 icons, centred on zero. When icons span two rows,
		/// the last row is used for both of them.
		/// </summary>
		private readonly List<List<float>> CARD_POS = new List<List<float>>() {
			new List<float>{ 0.0f },
			new List<float>{ -55.0f, 55.0f},
			new List<float>{ -100.0f, 0.0f, 100.0f},
			new List<float>{ -150.0f, -50.0f, 50.0f, 150.0f },
			new List<float>{ -180.0f, -90.0f, 0.0f, 90.0f, 180.0f }
		};

		public static AbilitySellRareContent Create(GameObject parent)
		{
			var prefab = Resources.Load<AbilitySellRareContent>("Prefabs/Window/AbilitySellRareWindowContent");
			var instance = Instantiate<AbilitySellRareContent>(prefab);
			instance.MoveParentWithLocalTransform(parent);
			instance.SetLayer(parent.layer);

			return instance;
		}

		public AbilitySellRareContent SetAbilities (List<Network.UserAbilityInfo> abilities, List<Network.UserAbilityInfo> rares,int price)
		{
			_messageLabel.text = Localize.Get("ability.sell", abilities.Count, price);

			// Up to five icons fit in one row at height 124; six or more switch to two rows at
			// 214.
			_cardHolder.height = (rares.Count <= ICON_MAX_PER_LINE) ? ONE_LOW_HEIGHT : TWO_LOW_HEIGHT;

			var lastIndex = rares.Count - 1;
			// This picks the position row. With three rares, lastIndex is 2, which gives x -100, 0
			// and 100. With seven rares, lastIndex is past the first row, so the five-place row is
			// used.
			var forPosListIndex = (lastIndex < ICON_MAX_PER_LINE) ? lastIndex : CARD_POS.Count - 1;
			for (var i = 0; i < rares.Count; i++) {
				// Icons after the fifth restart at place 0 of the second row, so for seven rares,
				// indexes 5 and 6 land at x -180 and -90. Each row holds five places, which leaves
				// room for ten icons.
				var forPosIndex = (i < ICON_MAX_PER_LINE) ? i : i - ICON_MAX_PER_LINE;

				var ability = DalnomexThumbnailController.Create (_cardHolder.gameObject, ICON_SIZE);
				ability.SetDepth (5);
				ability.UpdateAbility (rares [i]);
				// A single row sits at y 0; with two rows, the first five icons sit at y 50 and
				// the rest at y -50.
				ability.transform.localPosition = new Vector3 (CARD_POS[forPosListIndex][forPosIndex], (rares.Count <= ICON_MAX_PER_LINE) ? 0.0f : (i < ICON_MAX_PER_LINE) ? 50.0f : -50.0f, 0.0f);
			}

			IsCheck = false;
			SetCheckButtonView(false);

			// The button is wired only after the view is reset, so the first tap always starts
			// from unticked.
			this._checkButton.onClick = OnCheckButton;
			return this;
		}

		private void OnCheckButton()
		{
			IsCheck = !IsCheck;
			SetCheckButtonView(IsCheck);

			if (_checkAction != null) {
				_checkAction(IsCheck);
			}
		}

		private void SetCheckButtonView(bool isCheck)
		{
			_checkButtonSprite.spriteName = (!isCheck) ? "base_check_off" : "base_list";
			_checkIconSprite.spriteName = (!isCheck) ? "check_inactive" : "check_active";
			_checkButtonLabel.color = (!isCheck) ?
				new Color32(135, 154, 161, 255):
				new Color32(45, 160,  201, 255);
		}

		public void SetCheckAction(System.Action<bool> action)
		{
			this._checkAction = action;
		}
	}
}

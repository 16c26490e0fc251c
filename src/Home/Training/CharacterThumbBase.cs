/*
 * Character face cell for a selection list. SetupView keeps the character id and the selection
 * callback, then UpdateView loads the face and the intimacy display from the user's data for that
 * character. Characters the user has no data for are drawn dark and faint, and tapping them does
 * not fire the callback. The cell also shows a favourite number badge, a mask, and the intimacy
 * display only in INTIMACY view.
 */
using UnityEngine;
using System;

namespace Home.Training
{
	public class CharacterThumbBase : DalnomexButtonBase, ICharacterSelectCell
	{
		[SerializeField]
		private TextureAssetLoader _faceLoader;
		[SerializeField]
		private UIPanel _favoritePanel;
		[SerializeField]
		private UILabel _favoriteLabel;
		[SerializeField]
		private GameObject _intimacyRoot;
		[SerializeField]
		private IntimacyTurnover _intimacy;
		[SerializeField]
		private GameObject _mask;

		protected string _characterId;
		private Action<string> _onCharacterDecide;
		private bool _isEmpty;

		protected override bool isPressChangeColor { get { return false; } }

		public virtual void SetupView(Network.CharacterInfo cInfo, Action<string> onSelect)
		{
			_characterId = cInfo.characterId;
			_onCharacterDecide = onSelect;

			UpdateView(cInfo);
		}

		protected virtual void UpdateView(Network.CharacterInfo cInfo)
		{
			Network.UserCharacterInfo uInfo = DalnomexDataManager.GetUser().GetUserCharacter(cInfo.characterId);
			// Empty means the user has no entry for this character; both the face tint and
			// OnClickPreTask depend on it.
			_isEmpty = (uInfo == null);

			// Intimacyアニメーション
			_intimacy.SetData(uInfo);

			// アイコンの読み込み
			// これだけロード状態管理が必要
			// しかも読み込み処理完了もキャラ毎に色つけないといけないので本気で省エネで作ってる
			string facePath = DalnomexResourceDefine.Image.GetCharacterFace(cInfo.assetId);
			// The tint is applied only after a successful load; on failure the texture is left as
			// it was.
			_faceLoader.LoadAsset(
				facePath,
				(bool isSuccess) => { if (isSuccess != true) return; SetFaceImage(); }
			);
		}

		public void StartAnimation(bool fromFirst)
		{
			_intimacy.StartAnimation(fromFirst);
		}

		public void StopAnimation()
		{
			_intimacy.StopAnimation(true);
		}

		/// <summary>
		/// No user entry: black at 0.3 alpha; otherwise white at full alpha.
		/// </summary>
		private void SetFaceImage()
		{
			if (_isEmpty)
			{
				_faceLoader.texture.color = Color.black;
				_faceLoader.texture.alpha = 0.3f;
			}
			else
			{
				_faceLoader.texture.color = Color.white;
				_faceLoader.texture.alpha = 1f;
			}
		}

		/// <summary>
		/// Only numbers from 1 up to FAVORITE_MENBER_MAX show the badge; any other number leaves
		/// the panel as it already was, without hiding it.
		/// </summary>
		public virtual void SetFavoritePanel(int number)
		{
			if (number > 0 && number <= GameDefine.FAVORITE_MENBER_MAX)
			{
				_favoritePanel.gameObject.SetActive(true);
				_favoriteLabel.text = Localize.Get("favorite.character.number", number);
			}
		}

		public virtual void SetViewMode(CharacterSelectCell.ViewType viewType)
		{
			// The intimacy root is visible only in the INTIMACY view type.
			_intimacyRoot.SetActive(viewType == CharacterSelectCell.ViewType.INTIMACY);
		}

		// タップ時
		protected override void OnClickPreTask()
		{
			if (!_isEmpty && _onCharacterDecide != null) _onCharacterDecide(_characterId);
		}

		public void SetMaskActive(bool active)
		{
			_mask.SetActive(active);
		}

		/// <summary>
		/// Every child UIPanel, the favourite panel included, is shifted by the same depth before
		/// the base class applies it.
		/// </summary>
		public override void AddDepth(int depth)
		{
			UIPanel[] panels = GetComponentsInChildren<UIPanel>();
			foreach (var panel in panels)
			{
				panel.depth += depth;
			}
			base.AddDepth(depth);
		}

		/// <summary>
		/// Explicit interface member that forwards to the inherited SetActiveCollider.
		/// </summary>
		void ICharacterSelectCell.SetActiveCollider(bool active)
		{
			SetActiveCollider(active);
		}
	}
}

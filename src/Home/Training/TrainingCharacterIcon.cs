/*
 * A draggable character icon that remembers the training slot it is registered to. Initialize
 * looks up the character in master data, loads its icon and prepares a hidden thumbnail. Pressing
 * swaps the icon for the thumbnail, and releasing swaps it back and plays a sound. A drop on the
 * same slot snaps the icon back. Any other drop goes to OnDragDropReleaseHandler with the
 * character ID and the target, which may be null.
 */
using System;

using UnityEngine;

using TalsaRa;
using Network;
using TalsaRa.InvokeExtension;

namespace Home.Training
{
	/// <summary>
	/// トレーニングキャラクターアイコン
	/// </summary>
	public class TrainingCharacterIcon : TrainingDragDropBase
	{
		[SerializeField] TextureAssetLoader _iconLoader;
		[SerializeField] private GameObject _icon;
		[SerializeField] private CharacterThumbBase _thmbnail;

		// キャラクターID
		public string CharacterId { get; private set; }
		// ドラッグドロップリリース時イベント
		public Action<string, TrainingDragDropTraining> OnDragDropReleaseHandler;

		/// <summary>
		/// Reads through CurrentTraining, so RegisterTraining must have set a slot first.
		/// </summary>
		public string currentTrainingId { get { return CurrentTraining.TrainingId; } }
		// 登録済みトレーニングドロップ
		public TrainingDragDropTraining CurrentTraining { get; private set; }

		public void Initialize(Transform parent, string characterId)
		{
			CharacterId = characterId;
			var masterData = DalnomexDataManager.GetMaster();
			var characterInfo = masterData.GetCharacterInfo( characterId );
			_iconLoader.LoadAsset( DalnomexResourceDefine.Image.GetCharacterIcon(characterInfo.assetId), null );
			transform.SetParent( parent );
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
			// サムネイルのセットアップ
			_thmbnail.SetupView( characterInfo, null );
			// Raising the thumbnail's panels by 120 keeps the enlarged view drawn above
			// surrounding widgets while it is shown during a press.
			_thmbnail.AddDepth( 120 );
			_thmbnail.gameObject.SetActive( false );
		}

		public void RegisterTraining(TrainingDragDropTraining training)
		{
			CurrentTraining = training;
		}

		protected override void OnPress(bool isPressed)
		{
			base.OnPress(isPressed);
		}

		protected override void OnPress()
		{
			_icon.SetActive( false );
			_thmbnail.gameObject.SetActive( true );
			base.OnPress();
		}

		protected override void OnRelease()
		{
			// 音を鳴らす
			var seName = DalnomexResourceDefine.SE.Common.OK;
			SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, seName);

			_icon.SetActive( true );
			_thmbnail.gameObject.SetActive( false );

			base.OnRelease();
		}

		protected override void DragDropRelease(TrainingDragDropTraining training)
		{
			// Contains is a substring test, so a target ID that contains the current ID counts as
			// the same slot, and the icon returns to where the drag began.
			if ( training != null && training.TrainingId.Contains( currentTrainingId ) )
			{
				ResetPosition();
			}
			else
			{
				OnDragDropReleaseHandler.InvokeSafe( CharacterId, training );
			}
		}

		/// <summary>リリース</summary>
		public void Release()
		{
			// Detaches from the slot before hiding and notifying listeners, so the slot no longer
			// holds this character ID.
			if ( this.CurrentTraining != null )
			{
				CurrentTraining.DetachIcon( CharacterId );
				this.CurrentTraining = null;
			}
			gameObject.SetActive(false);
			OnReleaseHandler.InvokeSafe( this );
		}

		/// <summary>位置リセット</summary>
		public void ResetPosition()
		{
			transform.localPosition = _startPosition;
		}

		public void SetSmall( Vector3 pos ) 
		{
			gameObject.SetActive( true );
			transform.localScale = new Vector3( 0.6f, 0.6f, 0.6f );
			transform.localPosition = pos;
			// Small icons are for display only; turning off the collider stops them from being
			// pressed or dragged.
			mCollider.enabled = false;
		}
	}
}

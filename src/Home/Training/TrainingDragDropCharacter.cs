/*
 * A draggable character thumbnail whose behaviour follows a state: ENABLED when owned and idle,
 * NOTEXISTS or TRAINIG when unusable, ON_SELECTED after Selected, and SELECTED once that selection
 * is released. Pressing shows a selection marker, and dragging raises the depth by 50 and stops
 * the thumbnail animation. A drop with no slot reports an empty training ID at once. A drop on a
 * slot is remembered and reported with the slot's ID by OnRelease while the state is ENABLED.
 */
using System;

using UnityEngine;

using TalsaRa;
using Network;
using DG.Tweening;
using TalsaRa.InvokeExtension;

namespace Home.Training {
	/// <summary>
	/// トレーニングキャラクタードラッグドロップ
	/// </summary>
	[RequireComponent( typeof( UIPanel ) )]
	public class TrainingDragDropCharacter : TrainingDragDropBase 
	{
		public enum CHARACTER_STATE
		{
			ENABLED,
			NOTEXISTS,
			SELECTED,
			TRAINIG,
			ON_SELECTED
		}

		[SerializeField] private CharacterThumbBase _thumbnail;
		[SerializeField] private UIPanel _selectedTag;
		[SerializeField] private IconSelect _selectPref; 

		private IconSelect _select;

		// トレーニングドラッグドロップ開始時のアクション
		public Action<TrainingDragDropCharacter> OnDragDropStartHandler;
		// アイテムドラッグドロップリリース時のアクション
		// 引数リターンタイプ => 1. キャラクターID 2. トレーニングID
		public Action<string,string> OnDragDropReleaseHandler;

		private CHARACTER_STATE _state;

		// ドラッグ先トレーニング
		private TrainingDragDropTraining _targetTraining;

		// キャラクターID
		public string characterId { get; private set; }
	
		public void Initialize(Network.CharacterInfo info, bool isTraining)
		{
			characterId = info.characterId;
			UpdateView(info, isTraining);
		}

		public void UpdateView(Network.CharacterInfo info, bool isTraining)
		{
			_thumbnail.SetupView(info, null);
			// Uses the state from before this call, so a thumbnail refreshed while SELECTED keeps
			// its tag; a new one starts at ENABLED, the enum default.
			_selectedTag.gameObject.SetActive( _state == CHARACTER_STATE.SELECTED );
			// キャラクター
			var hasCharacter = DalnomexDataManager.GetUser().HasCharacter( characterId );
			// Ownership is checked before training, so a character that is not owned stays
			// NOTEXISTS even if it is also listed as training.
			if ( !hasCharacter )
			{
				_state = CHARACTER_STATE.NOTEXISTS;
				interactable = false;
				return;
			}
			// トレーニング中
			if ( isTraining )
			{
				_state = CHARACTER_STATE.TRAINIG;
				interactable = false;
				return;
			}
			// 待機中
			_thumbnail.StartAnimation(true);
			// Only owned, idle characters reach here; they get vertical drag restriction, and
			// Released puts them in ENABLED.
			this.restriction = UIDragDropItem.Restriction.Vertical;
			Released();
		}

		public void SetScrollvew( UIScrollView scrollView )
		{
			// The UIDragScrollView is looked up on first use and pointed at the given scroll view.
			if (mDragScrollView == null) mDragScrollView = GetComponent<UIDragScrollView>();
			mDragScrollView.scrollView = scrollView;
		}

		public void SetParent( Transform parent )
		{
			transform.SetParent( parent );
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
		}

		/// <summary>プレス時</summary>
		protected override void OnPress(bool isPressed)
		{
			base.OnPress(isPressed);
		}

		protected override void OnPress()
		{
			// Only ENABLED notifies press listeners, while every state gets the selection marker.
			switch( _state )
			{
				case CHARACTER_STATE.ENABLED:
					OnPressHandler.InvokeSafe( this );
					CreateSelect();
					break;
				default:
					CreateSelect();
					break;
			}
		}

		/// <summary>リリース時</summary>
		protected override void OnRelease()
		{
			switch( _state )
			{
				case CHARACTER_STATE.ENABLED:
					{
						OnReleaseHandler.InvokeSafe( this );
						DestroySelect();
						// 登録先があれば
						if ( this._targetTraining != null )
						{
							// -50 undoes the +50 from DragDropStart and returns the thumbnail to
							// its resting depth.
							AddDepth( -50 );
							var trainingId = ( this._targetTraining != null ) ? this._targetTraining.TrainingId : string.Empty;
							OnDragDropReleaseHandler.InvokeSafe( characterId, trainingId );
							this._targetTraining = null;
						}
					}
					break;
				case CHARACTER_STATE.ON_SELECTED:
					{
						OnReleaseHandler.InvokeSafe( this );
						DestroySelect();
						// A press and release after Selected moves ON_SELECTED to SELECTED, so
						// later presses no longer notify listeners.
						_state = CHARACTER_STATE.SELECTED;
					}
					break;
				default:
					DestroySelect();
					break;
			}
		}

		/// <summary>ドラッグドロップ開始時</summary>
		protected override void DragDropStart()
		{
			DestroySelect();
			AddDepth( 50 );
			OnDragDropStartHandler.InvokeSafe(this);
			_thumbnail.StopAnimation();
		}

		/// <summary>リリース時</summary>
		protected override void DragDropRelease(TrainingDragDropTraining training)
		{
			_targetTraining = training;
			// 空ならスレッドを戻しておく
			if ( _targetTraining == null )
			{
				_thumbnail.StartAnimation( false );
				AddDepth( -50 ); 
				OnDragDropReleaseHandler.InvokeSafe( characterId, string.Empty );
			}
		}

		/// <summary>
		/// ドラッグ中
		/// </summary>
		/// <param name="delta">デルタ</param>
		protected override void OnDragDropMove( Vector2 delta )
		{
			// Follows the pointer directly by scaling the input position with the lossy scale,
			// rather than adding delta.
			transform.position = new Vector3( InputManager.position.x * transform.lossyScale.x, InputManager.position.y * transform.lossyScale.y, 0 );
		}

		/// <summary>
		/// 選択
		/// </summary>
		public void Selected()
		{
			_state = CHARACTER_STATE.ON_SELECTED;
			_thumbnail.StartAnimation( false );
			interactable = false;
			_selectedTag.gameObject.SetActive( true );
		}

		/// <summary>
		/// 解除
		/// </summary>
		public void Released()
		{
			_state = CHARACTER_STATE.ENABLED;
			interactable = true;
			_selectedTag.gameObject.SetActive( false );
		}

		private void DestroySelect()
		{
			if ( _select != null )
			{
				Destroy( _select.gameObject );
				_select = null;
			}
		}

		private void CreateSelect()
		{
			if ( _select == null )
			{
				_select = Instantiate( _selectPref );
				_select.transform.SetParent( transform, false );
				_select.SetSize( IconSelect.SIZE.S );
			}

		}

		/// <summary>マスク</summary>
		public void SetMaskActive(bool active)
		{
			_thumbnail.SetMaskActive(active);
			// Unmasking re-enables input only in ENABLED, so selected, training or unowned
			// characters stay inert.
			if ( active )
			{
				interactable = false;
			}
			else if ( _state == CHARACTER_STATE.ENABLED )
			{
				interactable = true;
			}
		}
	}
}

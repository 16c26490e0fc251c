/*
 * Drives a gaze-select icon whose alpha, scale and fill circle follow the externally set isFocused
 * and focusTime. When focus has been held for MOVE_START_TIME, onAction fires once per focus.
 * OnEnable sets the starting scale and runs a coroutine that fades the icon to its inactive alpha
 * and enables focus handling. LateUpdate first re-places CAMERA_FRONT icons, then applies the
 * focused or unfocused state. Pairs of flags make each alpha and scale change happen only on the
 * first frame after a transition.
 */
namespace Home.Mypage
{
	using DG.Tweening;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Assertions;
	using UnityEngine.UI;

	public class MypageVRIcon : MonoBehaviour
	{
		public enum IconType
		{
			MOVE,
			CHANGE,
			BACK,
			CAMERA,
		}

		public enum ArrangementType
		{
			NONE,
			GROUND,
			CAMERA_FRONT,
		}

		private const float ACTIVE_TIME = 0f;    //アクティブになるまでの表示開始時間
		private const float MOVE_START_TIME = 2f;   //移動の開始までに必要な時間
		private const float FIRST_ALPHA = 0.2f; //初期のアルファ値
		private const float INACTIVE_ALPHA = 0.6f; //非アクティブ状態時のアルファ値
		private const float ACTIVE_SIZE = 0.003f; //アクティブ時のサイズ
		private const float INACTIVE_SIZE = 0.001f; //非アクティブ時のサイズ
		private const float CAMERA_FRONT_SIZE = 0.001f; //カメラ正面固定時のサイズ
		private const float CAMERA_FRONT_DISTANCE = 0.5f; //カメラ正面固定時の距離
		private const float CAMERA_FRONT_VIEW_DISTANCE = 1f; //カメラ正面固定時に表示する視野距離
		private const float GROUND_DISTANCE = 0.1f; //卓上固定時に表示する距離


		[SerializeField]
		private ArrangementType _arrangementType; //配置タイプ
		[SerializeField]
		private RectTransform _rectTransform;
		[SerializeField]
		private Image _circleSprite; //選択中の円形表示
		[SerializeField]
		private List<Image> _sprites; //アルファ値を一緒に変化させるスプライト
		public IconType type; //アイコン種別

		/// <summary>
		/// These two flags are always set opposite to each other by _SetActiveAlpha and
		/// _SetInactiveAlpha, so each scale tween starts only once per focus change.
		/// </summary>
		private bool _setActiveAlpha; //アクティブ時のアルファ値を設定したフラグ
		private bool _setInactiveParam; //非アクティブ時のパラメータを設定したフラグ
		private bool _finishedAction; //アクションを実施済みのフラグ
		private bool _active; //アクティブフラグ
		/// <summary>
		/// Set by _MoveCameraFront when the camera pitch is 60 degrees or more. While it is set, an
		/// unfocused CAMERA_FRONT icon keeps its current position, alpha and scale.
		/// </summary>
		private bool _cameraFrontNear; //カメラのX軸が規定値以下にいるフラグ

		public GameEnum.MypagePlaceType placeType { get; set; }
		public bool isFocused { get; set; }
		/// <summary>
		/// This class never advances focusTime. It only zeroes it and clamps it at MOVE_START_TIME.
		/// </summary>
		public float focusTime{ get; set; }
		public int index{ get; set; }

		public System.Action<MypageVRIcon> onAction { get; set; }

		private void Start ()
		{
			focusTime = 0;
			_circleSprite.fillAmount = 0;
		}

		void OnEnable ()
		{
			if ( _rectTransform != null )
			{
				// GROUND icons start visible at the inactive size, while the others start at zero
				// scale until focus grows them.
				if ( _arrangementType == ArrangementType.GROUND )
				{
					_rectTransform.localScale = Vector3.one * INACTIVE_SIZE;
				}
				else
				{
					_rectTransform.localScale = Vector3.zero;
				}
			}
			StartCoroutine( StandByActive() );
		}

		IEnumerator StandByActive ()
		{
			// While this is false, LateUpdate keeps focusTime at zero, so no focus is counted
			// until the coroutine finishes.
			_active = false;
			_SetFirstAlpha();
			yield return new WaitForSeconds( ACTIVE_TIME );
			_SetInactiveAlpha();
			_active = true;
		}

		void LateUpdate ()
		{
			if ( _arrangementType == ArrangementType.CAMERA_FRONT )
			{
				_MoveCameraFront();
			}

			if ( _active == false )
			{
				focusTime = 0;
				return;
			}

			if ( isFocused == true )
			{
				// For example, focusTime 1 gives a half-filled circle and 2 gives a full one.
				_circleSprite.fillAmount = focusTime / MOVE_START_TIME;
				if ( _setActiveAlpha == false )
				{
					_SetActiveAlpha();
					//アイコンサイズの変更
					if ( _rectTransform != null )
					{
						// Only MOVE grows to 0.003. Every other type tweens to 0.001, which makes
						// an icon that started at zero scale appear.
						if ( type == IconType.MOVE )
						{
							_rectTransform.DOScale( Vector3.one * ACTIVE_SIZE, 0.5f ).SetTarget( _rectTransform );
						}
						else
						{
							_rectTransform.DOScale( Vector3.one * INACTIVE_SIZE, 0.5f ).SetTarget( _rectTransform );
						}
					}
				}

				//移動開始時間の取得
				if ( focusTime >= MOVE_START_TIME )
				{
					// Clamping at 2 keeps the fill at 1. _finishedAction stops onAction from
					// firing again until focus is lost.
					focusTime = MOVE_START_TIME;
					if ( _finishedAction == false && onAction != null )
					{
						onAction( this );
						_finishedAction = true;
					}
				}
			}
			else
			{
				// Clearing this here lets the next focus fire onAction again.
				_finishedAction = false;
				//フォーカスが外れたタイミングで1度だけ
				if ( focusTime > 0 )
				{
					focusTime = 0;
					_circleSprite.fillAmount = 0;
				}

				if ( _arrangementType == ArrangementType.CAMERA_FRONT && _cameraFrontNear == true )
				{
					return;
				}

				if ( _setInactiveParam == false )
				{
					_SetInactiveAlpha();
					//アイコンサイズの変更
					if ( _rectTransform != null )
					{
						// Stops any running scale tween on the RectTransform without completing
						// it, so the shrink does not compete with a grow.
						DOTween.Kill( _rectTransform, false );
						if ( type == IconType.MOVE )
						{
							_rectTransform.DOScale( Vector3.one * INACTIVE_SIZE, 0.5f ).SetTarget( _rectTransform );
						}
						else if ( type == IconType.CHANGE )
						{
							// BACK and CAMERA icons keep their current scale when they lose focus.
							_rectTransform.DOScale( Vector3.zero, 0.5f ).SetTarget( _rectTransform );
						}
					}
				}
			}
		}

		private void _MoveCameraFront ()
		{
			var cameraAngle = GameCameraController.Instance.GetActiveCameraTransform();
			// DeltaAngle maps the x angle into -180..180. For example, 350 becomes -10 and passes,
			// while 70 fails.
			if ( Mathf.DeltaAngle( 0f, cameraAngle.localEulerAngles.x ) < 60 )
			{
				// カメラの位置取得
				var cameraPos = GameCameraController.Instance.basePosition;
				// Copies z into y and zeroes z for both vectors. For example, forward
				// (0.6,-0.2,0.8) becomes (0.6,0.8,0), so the icon sits 0.5 units from cameraPos
				// along that direction.
				cameraPos.y = cameraPos.z;
				cameraPos.z = 0;
				var forward = GameCameraController.Instance.GetActiveCameraTransform().TransformDirection( Vector3.forward );
				forward.y = forward.z;
				forward.z = 0;

				var distance = cameraPos + forward.normalized * CAMERA_FRONT_DISTANCE;
				transform.localPosition = distance;
				_cameraFrontNear = false;
			}
			else
			{
				_cameraFrontNear = true;
			}
		}

		//アルファ値をまとめて変える
		private void _SetActiveAlpha ()
		{
			if ( _sprites != null )
			{
				for ( int i = 0; i < _sprites.Count; i++ )
				{
					var sprite = _sprites[i];
					var color = sprite.color;
					color.a = 1;
					sprite.color = color;
				}
			}
			_setInactiveParam = false;
			_setActiveAlpha = true;
		}

		private void _SetInactiveAlpha ()
		{
			if ( _sprites != null )
			{
				for ( int i = 0; i < _sprites.Count; i++ )
				{
					var sprite = _sprites[i];
					var color = sprite.color;
					color.a = INACTIVE_ALPHA;
					sprite.color = color;
				}
			}
			_setInactiveParam = true;
			_setActiveAlpha = false;
		}

		private void _SetFirstAlpha ()
		{
			if ( _sprites != null )
			{
				for ( int i = 0; i < _sprites.Count; i++ )
				{
					var sprite = _sprites[i];
					var color = sprite.color;
					color.a = FIRST_ALPHA;
					sprite.color = color;
				}
			}
		}

		///** カメラの位置に追従する
		public void SetGroundPosition ( Vector3 cameraPosition )
		{
			var forward = GameCameraController.Instance.GetActiveCameraTransform().TransformDirection( Vector3.forward );
			forward.y = forward.z;
			forward.z = 0;

			// Applies the same forward projection with 0.1 as the distance. The passed-in
			// cameraPosition is used unchanged.
			var distance = cameraPosition + forward.normalized * GROUND_DISTANCE;
			transform.localPosition = distance;
		}

		///** 位置を取得
		public Vector3 GetPosition ()
		{
			// Returns the world position, not the local one.
			return _rectTransform.position;
		}
	}
}

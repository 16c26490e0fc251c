/*
 * Plays a bouncing arrow animation each time the object is enabled, then hides the object when the
 * animation ends. Every frame it also places the object a fixed distance ahead of the active
 * camera. Awake records the arrow's starting local position, OnEnable resets the arrow to it and
 * builds the tween sequence, and OnDisable kills that sequence.
 */
namespace Home.Mypage
{
	using DG.Tweening;
	using UnityEngine;

	///** 派生アイコン
	public class MypageVRDerivationIcon : MonoBehaviour
	{
		private const int BOUND_TIMES = 3;                  //跳ね回る回数
		private const float MOVE_LENGTH = 24f;              //往復の移動量
		private const float DERIVATION_ICON_DISTANCE = 5f;

		[SerializeField]
		private GameObject _arrow;

		private Sequence _seq;
		private Vector3 _initPosition;

		private void Awake ()
		{
			this._initPosition = this._arrow.transform.localPosition;
		}

		void OnEnable ()
		{
			_arrow.transform.localPosition = this._initPosition;

			_seq = DOTween.Sequence();
			for ( int i = 0; i < BOUND_TIMES; i++ )
			{
				_seq.Append( _arrow.transform.DOLocalMove( new Vector3( 0, _initPosition.y - MOVE_LENGTH, 0 ), 0.5f ).SetEase( Ease.Linear ) );
				_seq.Append( _arrow.transform.DOLocalMove( new Vector3( 0, _initPosition.y, 0 ), 0.5f ).SetEase( Ease.Linear ) );
			}
			// Three down-and-up cycles of 0.5 s per leg take 3 s in all. Deactivating the object
			// here then runs OnDisable.
			_seq.OnComplete( () => this.gameObject.SetActive( false ) );
			_seq.Play();
		}

		void Update ()
		{
			var cameraPos = GameCameraController.Instance.basePosition;
			var forward = GameCameraController.Instance.GetActiveCameraTransform().TransformDirection( Vector3.forward );
			this.transform.localPosition = cameraPos + forward * DERIVATION_ICON_DISTANCE;
		}

		void OnDisable ()
		{
			if ( _seq != null )
			{
				_seq.Kill();
			}
			_seq = null;
		}
	}
}

/*
 * Builds a two-button panel from a Resources prefab and forwards each button's click to a public
 * Action that the owner assigns. Create attaches the panel under the parent and copies the
 * parent's layer. Awake wires the buttons to the forwarding methods.
 */
using UnityEngine;

namespace Home.Mypage {
	public class MypageVRModeSelectContent : TalsaRa.MonoBehaviourExtend {
		#region 変数
		[SerializeField] private DalnomexButtonBase _mypageVRButton = null;
		[SerializeField] private DalnomexButtonBase _vrKaraokeButton = null;
        #endregion

        #region アクション
        public System.Action onMypageVRButtonClick;
        public System.Action onVrKaraokeButtonClick;
        #endregion

        #region 作成・初期化
		static public MypageVRModeSelectContent Create(GameObject parent)
        {
			var prefab = Instantiate(Resources.Load("Prefabs/Window/VRModeSelectContent")) as GameObject;
			var instance = prefab.GetComponent<MypageVRModeSelectContent>();
			instance.MoveParentWithLocalTransform(parent);
			instance.SetLayer(parent.layer);
			return instance;
        }

        void Awake() {
			_mypageVRButton.onClick = OnMypageVRButtonClick;
            _vrKaraokeButton.onClick = OnVrKaraokeButtonClick;
        }
		#endregion

		/// <summary>
		/// The null check makes a click do nothing while no handler is assigned. The karaoke
		/// handler below follows the same rule.
		/// </summary>
		void OnMypageVRButtonClick() {
			if( onMypageVRButtonClick != null ) {
				onMypageVRButtonClick();
			}
		}

        void OnVrKaraokeButtonClick() {
            if(onVrKaraokeButtonClick != null ) {
                onVrKaraokeButtonClick();
            }
        }
	}
}

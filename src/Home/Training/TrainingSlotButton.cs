/*
 * Draws one training slot as a button whose base sprite, icon, label and character face follow the
 * slot's training state. Initialize stores the status and click callback, sets the visuals once
 * through UIUpdate, and restarts a coroutine that rewrites the remaining-time label at the end of
 * each frame. A click passes the slot's frame id and current state to the callback given to
 * Initialize.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using TalsaRa;
using Network;
using Spine.Unity;
using DG.Tweening;
using DG.Tweening.Core;
using InvokeExtension = TalsaRa.InvokeExtension;

namespace Home.Training
{
    /// <summary>
    /// トレーニングスロットのボタン.
    /// </summary>
    [RequireComponent(typeof(DalnomexButtonBase))]
    public class TrainingSlotButton : MonoBehaviourExtend
    {
        [SerializeField]
        private UISprite _base;
        [SerializeField]
        private UISprite _icon;
        [SerializeField]
        private UILabel _label;
        [SerializeField]
        private UILabel _remainingTimeLabel;
        [SerializeField]
        private UITexture _characterFace;
        [SerializeField]
        private TextureAssetLoader _loader;
        [SerializeField]
        private SkeletonAnimation _finishAnimPreb;
        [SerializeField]
        private UIPanel _animPanel;

        /// <summary>
        /// The finish effect instance, created once by PlayFinishAnimation and reused after that.
        /// </summary>
        private SkeletonAnimation _finishAnimIns;

        public TrainingStatus Status { get; private set; }

        private static readonly string BASE_B_NAME = "btn_b_text";
        private static readonly string BASE_G_NAME = "btn_g_text";
        private static readonly string ICON_LOCK = "ico_lock";
        private static readonly string ICON_ADD = "ico_add";

        /// <summary>
        /// The update coroutine fires this once the slot is complete, then clears it.
        /// </summary>
        private System.Action _finisheCallback;
        private System.Action<string, TrainingDefine.TrainingStateType> OnClickCallback;

        private DalnomexButtonBase _button;

        private Coroutine _updateCoroutine;

        void Start()
        {

        }

        public TrainingSlotButton Initialize(TrainingStatus status, System.Action<string, TrainingDefine.TrainingStateType> onClick)
        {
            if (status == null)
            {
                // A null status returns null and leaves the earlier status, callback and coroutine
                // in place.
                return null;
            }
            Status = status;
            OnClickCallback = onClick;

            _button = GetComponent<DalnomexButtonBase>();
            // The click handler is assigned, not added, so repeated Initialize calls do not stack
            // handlers.
            _button.onClick = OnClickEvent;

            _finisheCallback = null;

            // Training and completed slots load the face by the master data's asset id; other
            // slots hide the face.
            if (status.isTraining || status.isComplete)
            {
                Network.CharacterInfo master = DalnomexDataManager.GetMaster().GetCharacterInfo(status.CharacterId);
                _loader.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(master.assetId));
                _characterFace.gameObject.SetActive(true);
            }
            else
            {
                _characterFace.gameObject.SetActive(false);
                if (_finishAnimIns != null)
                {
                    Destroy(_finishAnimIns);
                }
            }
            UIUpdate();
            // Each Initialize restarts the never-ending update coroutine, stopping the
            // previous one first.
            if (_updateCoroutine != null)
            {
                StopCoroutine(_updateCoroutine);
            }
            _updateCoroutine = StartCoroutine(UpdateRemaindTimeCoroutine());
            return this;
        }

        public void OnHomeEnableComplete()
        {
        }

        private void PlayFinishAnimation()
        {
            if (_finishAnimIns == null)
            {
                // The effect is built only when missing, parented to the animation panel at zero
                // scale. Each call then tweens its scale up to 100 over 0.1 seconds and shows it.
                _finishAnimIns = Instantiate(_finishAnimPreb);
                _finishAnimIns.transform.SetParent(_animPanel.transform);
                _finishAnimIns.transform.localScale = Vector3.zero;
                _finishAnimIns.AnimationName = "finish";
                _finishAnimIns.transform.localPosition = new Vector3(0, 15, 0);
            }
            DOTween.To(
                () => _finishAnimIns.transform.localScale,
                (v) => _finishAnimIns.transform.localScale = v,
                new Vector3(100, 100, 100),
                0.1f);
            _finishAnimIns.gameObject.SetActive(true);
        }

        public void OnTrainingDisplayDisable()
        {
            if (_finishAnimIns != null) {
                // Only hides the finish effect; the instance is kept for the next
                // PlayFinishAnimation.
                _finishAnimIns.gameObject.SetActive(false);
            }
        }

        private void OnClickEvent()
        {
            InvokeExtension.InvocationHelper.InvokeSafe(OnClickCallback, Status.frameId, Status.State);
        }

        private void UIUpdate()
        {
            SetBaseSprite(Status.State);
            SetLabel(Status.State);
            SetIcon();

            // Registered slots also load the face by character id, and the texture is applied only
            // when the load succeeds.
            if (Status.isRegistered)
            {
                SetCharacterFace(Status.CharacterId);
            }
        }

        private void SetBaseSprite(TrainingDefine.TrainingStateType type)
        {
            string spriteName = string.Empty;
            // Only LOCK uses BASE_G_NAME; every other state, listed or not, uses BASE_B_NAME.
            switch (type)
            {
                case TrainingDefine.TrainingStateType.LOCK:
                    spriteName = BASE_G_NAME;
                    break;
                case TrainingDefine.TrainingStateType.NONE:
                case TrainingDefine.TrainingStateType.TRAINING:
                case TrainingDefine.TrainingStateType.COMPLETE:
                default:
                    spriteName = BASE_B_NAME;
                    break;
            }
            _base.spriteName = spriteName;
        }

        private void SetIcon()
        {
            // LOCK shows the lock icon and NONE the add icon; every other state clears the icon.
            switch (Status.State)
            {
                case TrainingDefine.TrainingStateType.LOCK:
                    _icon.spriteName = ICON_LOCK;
                    break;
                case TrainingDefine.TrainingStateType.NONE:
                    _icon.spriteName = ICON_ADD;
                    break;
                default:
                    _icon.spriteName = string.Empty;
                    break;
            }
        }

        private void SetLabel(TrainingDefine.TrainingStateType type)
        {
            string text = string.Empty;
            switch (type)
            {
                case TrainingDefine.TrainingStateType.LOCK:
                    // Locked slots show the unlock condition with the release level. Training,
                    // complete and unknown states show the remaining time.
                    text = Localize.Get("training.release_condition", Status.ReleaseLevel);
                    break;
                case TrainingDefine.TrainingStateType.NONE:
                    text = Localize.Get("training.select");
                    break;
                case TrainingDefine.TrainingStateType.TRAINING:
                    text = GetRemaindTime();
                    break;
                case TrainingDefine.TrainingStateType.COMPLETE:
                default:
                    text = GetRemaindTime();
                    break;
            }
            _label.text = text;
        }

        private void SetCharacterFace(string characterId)
        {
            AssetLoader loader = WeakAddComponent<AssetLoader>(this);
            string assetPath = DalnomexResourceDefine.Image.GetCharacterFace(characterId);
            loader.LoadMainAsset<Texture2D>(assetPath, (bool isSuccess, Texture2D texture) =>
            {
                if (isSuccess == false)
                {
                    return;
                }
                _characterFace.mainTexture = texture;
            });
        }

        public string GetRemaindTime()
        {
            // The remaining time is turned into a date from the Unix epoch and printed with a
            // format pattern taken from localization.
            return TimeUtility.ConvertUnixToUTC(Status.GetRemainingTime()).ToString(Localization.Get("training.timeleft"));
        }

        public IEnumerator UpdateRemaindTimeCoroutine()
        {
            while (true)
            {
                // Runs for the life of the component and refreshes the label only for registered
                // slots.
                if (Status != null && Status.isRegistered)
                {
                    _remainingTimeLabel.text = GetRemaindTime();
                    if (Status.isComplete)
                    {
                        InvokeExtension.InvocationHelper.InvokeSafe(_finisheCallback);
                        // Removing a delegate from itself leaves null, so the callback fires once
                        // even though isComplete stays true on later frames.
                        _finisheCallback -= _finisheCallback;
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }
}

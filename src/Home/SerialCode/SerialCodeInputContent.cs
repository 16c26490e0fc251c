/*
 * Provides the input content of a serial-code window for one campaign: it filters typed
 * characters, reports through CheckOK whether the field is non-empty, and submits the code to the
 * server. Create must set the campaign info before Start runs, since Start reads its name. A
 * submit runs as a coroutine guarded by _isBusy, and a successful registration opens a popup whose
 * OK button raises OnSuccess.
 */
using Network;
using UnityEngine;
using TalsaRa.InvokeExtension;

namespace Home.SerialCode
{
    public class SerialCodeInputContent : TalsaRa.MonoBehaviourExtend
    {
        static private readonly string _PREFAB_PATH = "Prefabs/Window/SerialCode/SerialCodeInputContent";

        /// <summary>
        /// Raised with false for an empty field and true otherwise, both on each edit and on each
        /// submit.
        /// </summary>
        public event System.Action<bool> CheckOK;
        public System.Action OnSuccess { get; set; }

        [SerializeField] UILabel _message1;

        [SerializeField] UIInput _idInput;

        // ロック
        private bool _isBusy = false;

        /// <summary>
        /// Set only by Create; Start and the success popup read its name, so it must be non-null.
        /// </summary>
        private SerialCampaignInfo _info = null;

        public static SerialCodeInputContent Create(GameObject parent, SerialCampaignInfo campaignInfo)
        {
            SerialCodeInputContent obj = Instantiate(Resources.Load<SerialCodeInputContent>(_PREFAB_PATH));
            // The new content is placed under parent and given its layer so it renders with the
            // window that hosts it.
            obj.AddChildWithLocalTransform(obj.gameObject, parent);
            obj.SetLayer(parent.layer);
        
            obj._info = campaignInfo;

            return obj;
        }

        void Start()
        {
            _message1.text = Localize.Get("serial.input_window.message1", _info.name);

            _idInput.onValidate = (string text, int charIndex, char addedChar) =>
            {
                return Utility.InputValidate(text, charIndex, addedChar);
            };

            _idInput.onChange.Add(new EventDelegate(() =>
            {
                if (string.IsNullOrEmpty(_idInput.value))
                {
                    CheckOK.InvokeSafe(false);
                }
                else
                {
                    CheckOK.InvokeSafe(true);
                }
            }));
        }

        // 送信
        public void OnSubmit()
        {
            if (_isBusy)
            {
                return;
            }

            _isBusy = true;
            
            // The busy flag is already set here, so this path clears it again before returning and
            // later submits are not blocked at the busy check.
            if (string.IsNullOrEmpty(_idInput.value))
            {
                CheckOK.InvokeSafe(false);
                _isBusy = false;
                return;
            }

            CheckOK.InvokeSafe(true);
            
            // 送信
            StartCoroutine(_SubmitInvitationCode(_idInput.value));
        }

        // 招待コード送信
        private System.Collections.IEnumerator _SubmitInvitationCode(string serialCode)
        {
            // The validation callback treats a null response as failure and any non-null one as
            // success.
            SerialRegisterConnection connection = new SerialRegisterConnection(_info, serialCode, (dto) =>
            {
                if (dto == null)
                {
                    return false;
                }

                return true;
            });

            yield return connection;

            // On failure no popup is shown here and the field keeps its value, so the user can
            // submit again.
            if (connection.IsSuccess)
            {
                _CreateSuccessPopup();
            }

            // The lock is released whether or not the registration succeeded.
            _isBusy = false;
        }
        
        // 成功時の表示
        private void _CreateSuccessPopup()
        {
            DalnomexCommonWindowBase window = DalnomexCommonWindowBase.CreateCommonWindow(TalsaRa.ScreenManager.GetUIRootObject());

            window
                .SetTitle(Localize.Get("serial.result_window.success.title"))
                .SetMessage(Localize.Get("serial.result_window.success.message", _info.name))
                .SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_S)
                .AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK,() =>
                {
                    window.Close();
                    OnSuccess.InvokeSafe();
                })
                .Open();
        }
    }
}

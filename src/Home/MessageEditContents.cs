/*
 * Provides the input body of the message edit window. It fills the input with the current message.
 * On OK it sends the text to the server in a coroutine and reports SUCCESS or ERROR through the
 * single listener set by AddOnFinishedListner. The owning window wires both that listener and its
 * OK button to this object.
 */
namespace Home
{
    using System.Collections;
    using UnityEngine;
    using Network;
    using Dalnomex.Api;
    using TalsaRa;
    using System;
    
    public class MessageEditContents : MonoBehaviourExtend {
	    
	    [SerializeField] private UIInput _messageEditInput;
	    [SerializeField] private UILabel _notice1Lbl;
	    [SerializeField] private UILabel _notice2Lbl;

	    private Action<MessageEditWindow.MessageChangedInfo> _onFinished;

	    // 生成
	    private static readonly string _PREFAB_PATH      = "Prefabs/Window/MessageEdit/MessageEditContents";

	    private void Awake()
	    {
		    _notice1Lbl.text = Localize.Get("profile.message_edit_window.notice1");
		    _notice2Lbl.text = Localize.Get("profile.message_edit_window.notice2");
		    _messageEditInput.onValidate = global::Utility.InputValidate;
	    }

		public static MessageEditContents Create(GameObject parent)
		{
			MessageEditContents contents = Instantiate(Resources.Load<MessageEditContents>(_PREFAB_PATH));
            contents.AddChildWithLocalTransform(contents.gameObject, parent);
			contents.SetLayer(parent.layer);

			return contents;
		}

		public void UpdateBeforeEditMessage(string beforeEditMessage)
		{
			// A null or empty current message is replaced by the localized default text, so the
			// input starts non-empty.
			if (string.IsNullOrEmpty(beforeEditMessage))
			{
				_messageEditInput.value = Localize.Get("profile.default.message");
			}
			else
			{
			    _messageEditInput.value = beforeEditMessage;
			}
		}

		public void AddOnFinishedListner(Action<MessageEditWindow.MessageChangedInfo> onFinished)
		{
        	_onFinished = onFinished;
		}

		public void AddOnOKHandler()
		{
			OnSubmit();
		}

		private void OnSubmit()
		{
			// An empty input sends nothing and calls no listener, so the window stays open.
			if (string.IsNullOrEmpty(_messageEditInput.value))
			{
				return;
			}

			StartCoroutine(this.UpdateMessageChange(_messageEditInput.value));
		}
		
		private IEnumerator UpdateMessageChange(string changedMessage)
		{
			Debug.Log("changedMessage : " + changedMessage);
			// The response handler checks only the first response object; the second is ignored.
			var connection = new UserChangeMessageConnection(changedMessage, (dto1, dto2) => _ValidationAndUpdateInfo(dto1));
			yield return connection;

			// The listener is called once whichever way the request ends, with the text that was
			// sent; any failure reports ERROR.
			if (connection.IsSuccess)
			{
			    if (_onFinished != null)
			    {
                   _onFinished(new MessageEditWindow.MessageChangedInfo(changedMessage, MessageEditWindow.ResultType.SUCCESS));
			    }
			}
			else
			{
				if (_onFinished != null)
				{
				    _onFinished(new MessageEditWindow.MessageChangedInfo(changedMessage, MessageEditWindow.ResultType.ERROR));
				}
			}
		}
		
		/// <summary>
		/// 現状は単純にsuccessを返すだけ
		/// </summary>
		/// <param name="dto"></param>
		/// <returns></returns>
		private bool _ValidationAndUpdateInfo(UserChangeMessageResponseDto dto)
		{
			// Returns true only for a non-null response whose success flag is set.
			if (dto != null && dto.success)
			{
    			return true;
			}

			return false;
		}
    }
}

/*
 * Builds the message edit dialog as a common window holding a MessageEditContents body, with OK
 * wired to the body's submit and Cancel wired to Close. The body's result comes back through
 * OnFinished, which passes it to the caller's callback and then closes the window. The Cancel
 * button closes without any callback. Create sets everything up and Open shows it.
 */
namespace Home
{
    using System;
    using UnityEngine;
    using Dalnomex.Api;
    using TalsaRa;
    
    public class MessageEditWindow : MonoBehaviourExtend {
		
	    private DalnomexCommonWindowBase           _window;
	    private MessageEditContents             _contents;

	    private Action<MessageChangedInfo>       _onFinished;

	    // 生成
	    private static readonly string _PREFAB_PATH      = "Prefabs/Window/MessageEdit/MessageEditWindow";

	    public static MessageEditWindow Create(GameObject parent, string beforeEditMessage, Action<MessageChangedInfo> onFinished = null)
		{
			MessageEditWindow nameChangeWindow = Instantiate(Resources.Load<MessageEditWindow>(_PREFAB_PATH));
			nameChangeWindow._onFinished = onFinished;
			nameChangeWindow._window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			
			nameChangeWindow._contents = MessageEditContents.Create(nameChangeWindow._window.baseSprite.gameObject);
			// Routing the body's result through OnFinished means every server result also closes
			// the window.
			nameChangeWindow._contents.AddOnFinishedListner(nameChangeWindow.OnFinished);
			nameChangeWindow._contents.UpdateBeforeEditMessage(beforeEditMessage);

			nameChangeWindow._window
				.SetTitle(Localize.Get("profile.message_edit_window.title"))
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetContentsAnchor(nameChangeWindow._contents.gameObject)
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, nameChangeWindow._contents.AddOnOKHandler)
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, ()=> nameChangeWindow.Close());

			return nameChangeWindow;
		}
		        
        /// <summary>
        /// Both SUCCESS and ERROR close the window after the callback, and the callback may be
        /// null.
        /// </summary>
        private void OnFinished(MessageChangedInfo changedInfo)
        {
            if (_onFinished != null)
            {
                _onFinished(changedInfo);
            }
            
            this.Close();
        }

		
		public void Open()
		{
			if (_window != null)
			{
				_window.Open();
			}
		}

		/// <summary>
		/// Does nothing before the common window exists; otherwise the object holding this
		/// component is destroyed from the common window's close callback rather than directly
		/// here.
		/// </summary>
		public void Close()
		{
			if (_window != null)
			{
				_window.Close();
				_window.OnCloseAction = () =>
				{
					if (gameObject != null)
					{
						Destroy(gameObject);
					}
				};
			}
		}
		
		// 変更後の邸宅メッセージ情報クラス
		public class MessageChangedInfo
		{
		    public MessageChangedInfo(string changedMessage, ResultType resultType) 
		    {
		        this.changedMessage = changedMessage;
		        this.resultType = resultType;
		    }
		    
			public string changedMessage { get; private set; }
			public ResultType resultType { get; private set; } 
		}
		
		// 決定後処理の種別
		public enum ResultType
		{
		    SUCCESS,
		    CANCEL,
		    ERROR,
		}
    }
}

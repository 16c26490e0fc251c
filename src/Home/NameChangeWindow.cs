/*
 * Builds the name change dialog as a common window holding a NameChangeContents body, with OK
 * wired to the body's submit and Cancel wired to Close. Every result from the body, including
 * CANCEL for an empty name, goes through OnFinished to the caller's callback and then closes the
 * window. The Cancel button closes without any callback.
 */
namespace Home
{
    using System;
    using UnityEngine;
    using Dalnomex.Api;
    using TalsaRa;
    
    public class NameChangeWindow : MonoBehaviourExtend {
		
	    private DalnomexCommonWindowBase           _window;
	    private NameChangeContents             _contents;

	    private Action<NameChangedInfo>       _onFinished;

	    // 生成
	    private static readonly string _PREFAB_PATH      = "Prefabs/Window/NameChange/NameChangeWindow";

	    public static NameChangeWindow Create(GameObject parent, string beforeEditName, Action<NameChangedInfo> onFinished = null)
		{
			NameChangeWindow nameChangeWindow = Instantiate(Resources.Load<NameChangeWindow>(_PREFAB_PATH));
			nameChangeWindow._onFinished = onFinished;
			nameChangeWindow._window = DalnomexCommonWindowBase.CreateCommonWindow(parent);
			
			nameChangeWindow._contents = NameChangeContents.Create(nameChangeWindow._window.baseSprite.gameObject);
			// Routing the body through OnFinished means any reported result also closes the
			// window.
			nameChangeWindow._contents.AddOnFinishedListner(nameChangeWindow.OnFinished);
			nameChangeWindow._contents.UpdateBeforeEditName(beforeEditName);

			nameChangeWindow._window
				.SetTitle(Localize.Get("profile.input_change_window.title"))
				.SetWindowSize(DalnomexCommonWindowBase.WindowSize.SIZE_M)
				.SetContentsAnchor(nameChangeWindow._contents.gameObject)
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_OK, nameChangeWindow._contents.AddOnOKHandler)
				.AddButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, ()=> nameChangeWindow.Close());


			return nameChangeWindow;
		}
		        
        /// <summary>
        /// The caller's callback is optional and runs before the window closes.
        /// </summary>
        private void OnFinished(NameChangedInfo changedInfo)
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
		/// component is destroyed from the common window's close callback.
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
		
		// 変更後の名前情報クラス
		public class NameChangedInfo
		{
		    public NameChangedInfo(string changedName, ResultType resultType) 
		    {
		        this.changedName = changedName;
		        this.resultType = resultType;
		    }

		    public string changedName { get; private set; } 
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

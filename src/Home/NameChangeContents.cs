/*
 * Provides the input body of the name change window and shows the current name. On OK it either
 * reports CANCEL for an empty input, or sends the name to the server in a coroutine and reports
 * SUCCESS or ERROR. The result goes to the single listener set by AddOnFinishedListner, which the
 * owning window wires up.
 */
namespace Home
{
    using System.Collections;
    using UnityEngine;
    using Network;
    using Dalnomex.Api;
    using TalsaRa;
    using System;
    
    public class NameChangeContents : MonoBehaviourExtend {
		
	    [SerializeField] private UIInput _nameInput; 
		    
	    private Action<NameChangeWindow.NameChangedInfo> _onFinished;

	    // 生成
	    private static readonly string _PREFAB_PATH      = "Prefabs/Window/NameChange/NameChangeContents";

	    private void Start()
	    {
		    // The input validator is attached in Start, which runs after Create has returned.
		    _nameInput.onValidate = global::Utility.InputValidate;
	    }

	    public static NameChangeContents Create(GameObject parent)
		{
			NameChangeContents contents = Instantiate(Resources.Load<NameChangeContents>(_PREFAB_PATH));
            contents.AddChildWithLocalTransform(contents.gameObject, parent);
			contents.SetLayer(parent.layer);

			return contents;
		}

		public void UpdateBeforeEditName(string beforeEditName)
		{
			_nameInput.value = beforeEditName;
		}

		public void AddOnFinishedListner(Action<NameChangeWindow.NameChangedInfo> onFinished)
		{
        	_onFinished = onFinished;
		}

		public void AddOnOKHandler()
		{
			OnSubmit();
		}

		private void OnSubmit()
		{
			// An empty name is reported as CANCEL with an empty string, which makes the owning
			// window close without sending a request.
			if (string.IsNullOrEmpty(_nameInput.value))
			{
                if (_onFinished != null)
                {
                    _onFinished(new NameChangeWindow.NameChangedInfo(string.Empty, NameChangeWindow.ResultType.CANCEL));
                }
                
				return;
			}
			
			StartCoroutine(this.UpdateNameChange(_nameInput.value));
		}
		
		private IEnumerator UpdateNameChange(string changedName)
		{
			Debug.Log("changedName : " + changedName);
			// Only the first response object reaches the check; the second is ignored.
			var connection = new UserChangeNameConnection(changedName, (dto1, dto2) => _Validation(dto1));
			yield return connection;

			// The listener is called once whichever way the request ends, with the name that was
			// sent.
			if (connection.IsSuccess)
			{
			    if (_onFinished != null)
			    {
                    _onFinished(new NameChangeWindow.NameChangedInfo(changedName, NameChangeWindow.ResultType.SUCCESS));
			    }
			}
			else
			{
				if (_onFinished != null)
				{
				    _onFinished(new NameChangeWindow.NameChangedInfo(changedName, NameChangeWindow.ResultType.ERROR));
				}
			}
		}
		
		/// <summary>
		/// 現状は単純にsuccessを返すだけ
		/// </summary>
		/// <param name="dto"></param>
		/// <returns></returns>
		private bool _Validation(UserChangeNameResponseDto dto)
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

/*
 * Friend search by ID. It shows the player's own invitation ID and reports through CheckOK whether
 * the ID field is non-empty. On search it runs a FriendSearchConnection coroutine, and a
 * successful search passes the resulting friend info to the callback given to OnClickSearch.
 */
using System;
using System.Collections;
using TalsaRa;
using TalsaRa.InvokeExtension;
using Network;
using UnityEngine;

namespace Home.Friend
{
	public class IdSearchContents : ContentsBase
	{
		[SerializeField]
		private UIInput _idInput;
		[SerializeField]
		private UILabel _myIDVal;

		private IFriendInfo _friendSearchInfo;

		//true:検索可能contents false:検索不可能content
		public event Action<bool> CheckOK;
		private Action<IFriendInfo> _changeToFriendSearchResultDisplay;
		
		private void Start()
		{
			_myIDVal.text = Localize.Get("friend.id_search_window.my_id", DalnomexDataManager.GetUser().invitationId);
			// Typed characters go through Utility.InputValidate and are upper-cased before
			// entering the field.
			_idInput.onValidate = delegate (string text, int charIndex, char addedChar)
			{
				if (string.IsNullOrEmpty(_idInput.value))
				{
					CheckOK.InvokeSafe(false);
				}
				else
				{
					CheckOK.InvokeSafe(true);
				}
				return Char.ToUpper(Utility.InputValidate(text, charIndex, addedChar));
			};
			// The change handler repeats the emptiness check on the field's current value, so
			// CheckOK is re-evaluated after each value change.
			_idInput.onChange.Add(new EventDelegate(delegate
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

		public void OnClickSearch(Action<IFriendInfo> ChangeToFriendSearchResultDisplay)
		{
			// The callback is stored before the empty check, so it is replaced even when no search
			// starts.
			_changeToFriendSearchResultDisplay = ChangeToFriendSearchResultDisplay;
			if (string.IsNullOrEmpty(_idInput.value))
			{
				return;
			}
			StartCoroutine(_FriendSearchAPI(_idInput.value));
		}

		private IEnumerator _FriendSearchAPI(string searchID)
		{
			if (string.IsNullOrEmpty(searchID))
			{
				Debug.LogError("Need searchID!");
				yield break;
			}
			FriendSearchConnection connection = new FriendSearchConnection(searchID, delegate(Dalnomex.Api.FriendSearchResponseDto dto)
			{
				// A null response returns false and leaves _friendSearchInfo as it was.
				if (dto == null)
				{
					return false;
				}
				_friendSearchInfo = new FriendInfo(dto);
				return true;
			});
			yield return connection;
			// The stored callback runs only when the connection reports success.
			if (connection.IsSuccess)
			{
				_changeToFriendSearchResultDisplay(_friendSearchInfo);
			}
		}
	}
}

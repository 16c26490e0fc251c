/*
 * Shows one character's name, team emblem, intimacy level and intimacy gauge, filled from master
 * and user data, and slides that panel in or out from the bottom. SetCharacterInfo leaves the
 * widget at alpha 0, so OpenAnimation must follow it for the panel to become visible again;
 * CloseAnimation fades it back out.
 */
using UnityEngine;
using System.Collections;
using Network;
using DG.Tweening;

namespace Home.Character
{
	public class BalloonInfo : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField]
		private UILabel			_charaName;
		[SerializeField]
		private UISprite		_emblemImage;
		[SerializeField]
		private UILabel			_intimacyLevel;
		[SerializeField]
		private UIProgressBar	_intimacyGauge;

		private UIWidget _widget;
		private string	 _characterId;

		Vector3			ballonPos;

		void Awake()
		{
			_widget			= TalsaRa.MonoBehaviourExtend.WeakAddComponent<UIWidget>(gameObject);
			_characterId	= null;
			// The open position is fixed once in Awake from the screen half height; for example, a
			// half height of 540 gives y = 540 - 237 = 303.
			ballonPos = new Vector3(0,TalsaRa.ScreenManager.ScreenHalfSize.y - 237, 0f);
		}

		public void SetCharacterInfo(string charaId, bool isInit = false)
		{
			_characterId = charaId;
			var cInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(_characterId);
			if( cInfo == null )
			{
				Debug.LogError("characterMaster not found." + charaId);
				return;
			}
			// Hidden here so the fade-in in OpenAnimation starts from transparent.
			_widget.alpha = 0f;
			_emblemImage.spriteName = DalnomexResourceDefine.Image.GetTeamIcon( cInfo.team );

			UserCharacterInfo uChar = DalnomexDataManager.GetUser().GetUserCharacter(_characterId);
			// A character the user does not own shows a placeholder name, level 0 and an empty
			// gauge, while the emblem still comes from the master team.
			if(uChar == null)
			{
				_charaName.text     = Localize.Get( "charalist.member.noname" );
				_intimacyLevel.text = Localize.Get( "storymap.intimacy_level", 0 );
				_intimacyGauge.value= 0;
			}
			else
			{
				_charaName.text     = cInfo.name.ja;
				_intimacyLevel.text = Localize.Get( "storymap.intimacy_level", uChar.intimacy.level );
				_intimacyGauge.value= uChar.intimacy.progress;
			}
		}

		public IEnumerator OpenAnimation()
		{
			// Each opening starts from the position computed in Awake, whatever position the
			// previous slide-out left behind.
			_widget.transform.localPosition = ballonPos;
			var seq = DalnomexCommonAnimation.CommonTransition.FadeSlideIn(_widget, DalnomexCommonAnimation.SlideDirection.BOTTOM);
			yield return seq.Play().WaitForCompletion();
		}

		public IEnumerator CloseAnimation()
		{
			var seq = DalnomexCommonAnimation.CommonTransition.FadeSlideOut(_widget, DalnomexCommonAnimation.SlideDirection.BOTTOM);
			yield return seq.Play().WaitForCompletion();
		}
	}
}

/*
 * This home display lists the characters. On enable it picks the starting character from the
 * incoming parameter, falling back to the user's system voice character. It builds the scroll list
 * behind a loading screen, then reveals it with animations. The list's callbacks drive the info
 * balloon, which closes on scroll start and is refilled and reopened on scroll end, and they also
 * drive navigation to the character detail, the story map or a new character story. Input is gated
 * by _isActionEnabled, which is turned off on each navigation and while a reward popup is open.
 * After a character story ends, the display switches back to itself carrying the rewards, and the
 * tutorial close callback shows them.
 */
using UnityEngine;
using System.Collections;
using TalsaRa;
using Network;
using Loading;
using DG.Tweening;
using Home.Gacha;

namespace Home.Character
{
	public class CharacterListDisplay : HomeDisplayBase
	{
        /// <summary>
        /// Gap kept between the right arrow and the screen edge.
        /// </summary>
        const float ARROW_MARGIN = 20f;
		[SerializeField]
		CharacterInfScrl	_characterList;

		[SerializeField]
		DalnomexButtonBase 		_moveLeftButton;
		[SerializeField]
		DalnomexButtonBase 		_moveRightButton;

		[SerializeField]
		BalloonInfo			_charaInfo;

		[SerializeField]
		ArrowAnimation		_arrowAnim;

		private	string		_selectedCharacterId;

		UIPanel				_basePanel;

        bool                _isActionEnabled = false;
        Dalnomex.Api.RewardDto  _rewards = null;

        public override void OnStart ()
        {
            SetActive(false);

            RegisterScene(HomeSceneManager.DisplayState.CHARACTER_LIST);

            _characterList.OnCellClick = _OnClickCharacterCell;
            _characterList.OnReadBtnClick = _OnClickNewStoryButton;
            _characterList.OnScrollStarted = _OnListScrollStarted;
            _characterList.OnScrollFinished = _OnListScrollFinished;
            // The end of the intro animation is treated like a scroll end, so the balloon first
            // opens for the starting character.
            _characterList.OnStartAnimationFinished = _OnListScrollFinished;

            _moveLeftButton.onClick = _characterList.MoveLeftOnce;
            _moveRightButton.onClick = _characterList.MoveRightOnce;

            _basePanel = MonoBehaviourExtend.WeakAddComponent<UIPanel>(gameObject);

            // X position of the right arrow; for example, a half width of 640 and a 100-wide
            // button give 640 - 50 - 20 = 570.
            float arrowPos = ScreenHalfSize.x - _moveRightButton.widget.width / 2 - ARROW_MARGIN;
            _arrowAnim.SetStartPosition( arrowPos );
        }

        protected override IEnumerator OnHomeEnableStartCoroutine()
        {
            SceneLoadingManager.Show();

            manager.ui.background.Set3DStageActive(false);
            manager.ui.background.Set3DTextureActive(false);
            // The panel stays transparent while the cells are built; OnHomeEnableComplete sets it
            // to 1.
            _basePanel.alpha = 0f;

            // This must run before the balloon and the list are filled, because both read
            // _selectedCharacterId.
            _GetInitialDisplayParams();

            // Fills the balloon but leaves it at alpha 0; it opens when the list's intro animation
            // ends.
            _charaInfo.SetCharacterInfo(_selectedCharacterId, true);
            yield return StartCoroutine(_characterList.CreateCharacterCells(_selectedCharacterId));

            SceneLoadingManager.Hide();
        }

        protected override void OnHomeEnableComplete()
        {
            _arrowAnim.StartAnimation();
            _basePanel.alpha = 1f;
            _characterList.StartAnimation();
            manager.popupTutorialController.Show(PopupTutorialType.CHARACTER_LIST
                , () => 
                {
                    //  キャラが初回解放されてるパターンは報酬ないので、データが無い場合はスルーする
                    if(_rewards != null && RewardHelper.HasRewards(_rewards))
                    {
                        // Input stays off until the popup's OK button is pressed. That button also
                        // clears _rewards so the same rewards are not shown again.
                        SetEnableInputAction(false);

                        var popup = BattleResultRewardWindow.Create(
                            gameObject
                            , BattleResultRewardWindow.BattleResultRewardType.STORY_CLEAR, _rewards);
           	            popup.AddButton(DalnomexCommonWindowBase.ButtonType.SINGLE_OK
           	                , () => 
                            {
                                popup.Close();
                                SetEnableInputAction(true);
                                _rewards = null;
                            });
                        popup.Open();
                    }

                });

            DalnomexAndroidBackKey.CreateKeyBindObjectHome(gameObject, manager, 90);
        }

        protected override void OnHomeDisableComplete()
        {
            _arrowAnim.KillAnimation();
            // Drops the cells and the character data so the next enable rebuilds them from the
            // master list.
            _characterList.ClearCharacterCells();
        }

        public override void SetEnableInputAction(bool enable)
        {
            _isActionEnabled = enable;
        }

		protected void _OnClickCharacterCell(string charaId)
		{
            // The tap is ignored while input is off. The first accepted tap disables input, so a
            // second tap cannot start another transition.
            if(!_isActionEnabled)
                return;

            SetEnableInputAction(false);
			// キャラクター詳細に遷移

            _selectedCharacterId = charaId;
            _ChangeDisplay(HomeSceneManager.DisplayState.CHARACTER);
        }

        void _OnClickNewStoryButton(string charaId)
        {
            if(!_isActionEnabled)
                return;

            SetEnableInputAction(false);
            _selectedCharacterId = charaId;
            // Cells raise this only for owned characters, so a user record is expected here.
            var uChar = DalnomexDataManager.GetUser().GetUserCharacter(charaId);
            // A new character first has its story fetched and played; otherwise the story map
            // opens.
            if(uChar.isNew)
                StartCoroutine(_NewCharacterStory());
            else
                _ChangeDisplay(HomeSceneManager.DisplayState.STORY_MAP);
        }

        void _OnListScrollStarted()
        {
            // Closes the balloon as soon as the list starts moving, without waiting for the
            // animation.
            StartCoroutine(_charaInfo.CloseAnimation());
        }

        void _OnListScrollFinished(string charaId)
        {
            // While input is off, the balloon is neither refilled nor reopened.
            if(!_isActionEnabled)
                return;
            _charaInfo.SetCharacterInfo(charaId, false);
            StartCoroutine(_charaInfo.OpenAnimation());
        }

		void _ChangeDisplay(HomeSceneManager.DisplayState type)
		{
			// Only STORY_MAP and CHARACTER are handled; other states do nothing.
			switch(type)
			{
			case HomeSceneManager.DisplayState.STORY_MAP:
                var storyMapParm = new Storymap.StoryMapDisplayParameter();
                storyMapParm.SelectedCharacterId = _selectedCharacterId;
                manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_MAP
                    , storyMapParm, null, false);
				break;
			case HomeSceneManager.DisplayState.CHARACTER:
                var charaParm = new CharacterDisplayParameter();
                charaParm.SelectedCharacterId = _selectedCharacterId;
				manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER
                    , charaParm, null, false);
				break;
			}
		}


        private IEnumerator _NewCharacterStory()
        {
            UserStoriesInfo storyStatus = null;
            // The callback returns false for a missing response or an empty chara list and true
            // otherwise, keeping the parsed status for the story parameters below.
            var connection = new CharacterStoryConnection(_selectedCharacterId
                , (dto) => {
                    if (dto == null)
                    {
                        return false;
                    }
                    storyStatus = new UserStoriesInfo(dto);
                    if (storyStatus.chara.Count <= 0)
                    {
                        return false;
                    }

                    return true;
                });
                // コネクションセットアップ
            yield return connection;

            // 失敗時の処理
            if (!(connection.IsSuccess) == true)
            {
                // Any failure sends the user back to the title scene.
                DalnomexErrorUtility.ReturnToTitleScene(null);
                yield break;
            }

            // 成功して、新しいストーリーが有る場合
            var story = new ScriptDisplayParameter();
            // When the script ends, OnStoryEnd reopens this list on the same character.
            story.OnScriptEndWithRewards = OnStoryEnd;
            story.Type = GameEnum.StoryType.CHARACTER;
            story.CharacterId = _selectedCharacterId;
            story.StoryDataId = storyStatus.newCharaStoryId;
            story.IsVR = true;

            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.STORY_VIEW, story);
        }

        protected void OnStoryEnd(bool isSuccess, Dalnomex.Api.RewardDto rewards)
        {
            // 現在のinfoをそのまま入れる。
            var parm = new CharacterDisplayParameter();
            parm.SelectedCharacterId = _selectedCharacterId;
            parm.Rewards = rewards;

            // Switching to this same display reruns the enable path, where
            // _GetInitialDisplayParams picks up the character and the rewards.
            manager.SwitchDisplayBlack(HomeSceneManager.DisplayState.CHARACTER_LIST, parm);
        }

        void _GetInitialDisplayParams()
        {
            // Default starting character, used when no parameter names one.
            _selectedCharacterId = DalnomexDataManager.GetUser().GetSystemVoiceCharacter();
            _rewards = null;
            // A parameter of any other type keeps the default character with no rewards.
            if(Parameter.parameter is CharacterDisplayParameter == false)
                return;
            var parm = Parameter.parameter as CharacterDisplayParameter;
            // An empty id keeps the default character, but Rewards are still taken from the
            // parameter.
            if(string.IsNullOrEmpty(parm.SelectedCharacterId) == false)
                _selectedCharacterId = parm.SelectedCharacterId;
            _rewards = parm.Rewards;
        }
    }
}

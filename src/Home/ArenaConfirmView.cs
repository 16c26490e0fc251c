/*
 * Runs the arena confirm screen, which shows one of the player's decks beside a rival's four-slot
 * lineup, lets the player page through decks with arrow buttons, and plays a staged reveal
 * animation. Awake wires the arrows and builds thumbnail controllers and texture loaders once.
 * ViewInit zeroes alphas, SetView stores the decks and fills both sides, and PlayOpenAnimation
 * fades everything in. The flag _isPlayedOpenAnimation is set only when that reveal completes, and
 * it gates both deck paging and the gain-up icon. Two deck panels and two name labels take turns:
 * the hidden one is filled and slid in while the visible one slides out, and an index flips to
 * track which is in front.
 */
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using Network;
using System.Linq;
using System.Collections.Generic;
using GameEnum;

namespace Home
{
    /// <summary>
    /// Holds two alternating user-deck panels, each with four face and icon slots, plus the rival's
    /// four slots, the leader skill area and the confirm and edit buttons.
    /// </summary>
    public class ArenaConfirmView : MonoBehaviourExtend
    {
        [SerializeField] DalnomexButtonBase _confirmButton;
        [SerializeField] DalnomexButtonBase _editButton;
        /// <summary>
        /// Two labels used in turn by PlayDeckNameAnimation, selected by _currentDeckLabelIndex.
        /// </summary>
        [SerializeField] UILabel[] _deckNameLabel;
        [SerializeField] DalnomexButtonBase _rightArrow;
        [SerializeField] DalnomexButtonBase _leftArrow;
        /// <summary>
        /// Two panels indexed by _currentDeckObjectIndex; index 0 pairs with the _firstUserDeck
        /// arrays and index 1 with the _secondUserDeck arrays.
        /// </summary>
        [SerializeField] UIWidget[] _deckObject;
        [SerializeField] UIWidget _userDeck;
        [SerializeField] UIWidget _enemyDeck;
        [SerializeField] ArenaBPObject _arenaBP;
        [SerializeField] DalnomexUICarousel _caroucel;
        /// <summary>
        /// The rival slot arrays are read for indices 0 to 3 by fixed loops, so each needs at least
        /// four entries.
        /// </summary>
        [SerializeField] UIWidget[] _rivalDeckIcons;
        [SerializeField] UITexture[] _rivalDeckFaces;

        [SerializeField] UIWidget[] _firstUserDeckIcons;
        [SerializeField] UITexture[] _firstUserDeckFaces;
        [SerializeField] UIWidget[] _secondUserDeckIcons;
        [SerializeField] UITexture[] _secondUserDeckFaces;
        [SerializeField] UITexture _leaderSkillFaceTexture;
        [SerializeField] GameObject _leaderSkillIcon;
        [SerializeField] UILabel _leaderSkillNameLabel;
        [SerializeField] UILabel _leaderSkillDescLabel;
        [SerializeField] UISprite _leaderSkillNameBaseSprite;
        [SerializeField] UILabel _rivalNameLabel;
        [SerializeField] UIWidget _charaBaseWidget;
        [SerializeField] UIWidget _leaderSkillWidget;
        [SerializeField] UIWidget _buttonWidget;
        [SerializeField] UIWidget _userDeckNameWidget;
        [SerializeField] UIWidget _rivalNameWidget;
        [SerializeField] UIWidget _pagerWidget;
        [SerializeField] UIWidget _leaderNameWidget;
        [SerializeField] UIWidget _crossWidget;
        [SerializeField] UIWidget _vsWidget;
        [SerializeField] UIWidget _gainUpIcon;

        /// <summary>
        /// Index (0 or 1) of the panel currently in front; PlayChangeDeckAnimation flips it on
        /// every deck change.
        /// </summary>
        private int _currentDeckObjectIndex = 0;
        private int _currentDeckLabelIndex = 0;
        /// <summary>
        /// Last valid deck index, userDecks.Count - 1, used to wrap paging around at both ends.
        /// </summary>
        private int _deckMaxIndex = 0;
        /// <summary>
        /// Sum of main and sub card levels in the shown deck, recomputed by SetUserDeck together
        /// with the card count below.
        /// </summary>
        private int _currentDeckTotalLevel = 0;
        private int _currentDeckCardCount = 0;
        /// <summary>
        /// Rival's total level, taken from rivalInfo.sum only when the rival deck holds exactly
        /// DECK_MAX_COUNT cards, otherwise 0.
        /// </summary>
        private int _enemyDeckTotalLevel = 0;
        /// <summary>
        /// Non-null while a deck change animation runs; the Move methods ignore input until its
        /// OnComplete clears it.
        /// </summary>
        Sequence _deckSeq = null;
        Sequence _arrowSeq = null;
        Sequence _gainUpSeq = null;

        private Dictionary<DeckType, Network.UserDeckInfo> _userDeckList;

        List<DalnomexThumbnailController> _rivalDeckIconControler = null;
        List<TextureAssetLoader> _rivalDeckFaceTextureLoader = null;

        List<List<DalnomexThumbnailController>> _userDeckIconController = null;
        List<List<TextureAssetLoader>> _userDeckFaceTextureLoader = null;

        TextureAssetLoader _leaderSkillFaceTextureLoader = null;
        DalnomexThumbnailController _leaderSkillIconController = null;

        /// <summary>
        /// Threshold compared with the rival total: the deck's total level minus a margin per card,
        /// floored at 1. With a margin of 5, a deck of 16 cards totalling 200 gives 200 - 80 = 120,
        /// while a deck totalling 50 gives -30 and is raised to 1.
        /// </summary>
        int GainUpTotalLevelBorder
        {
            get { return Mathf.Max(_currentDeckTotalLevel - _currentDeckCardCount * GameDefine.GAIN_UP_LEVEL_MARGIN, 1); }
        }

        /// <summary>
        /// Deck index cast from DeckType; the Move methods update it only after starting their
        /// animations.
        /// </summary>
        public int CurrentDeckIndex { get; private set; }
        public int CurrentBP { get { return _arenaBP.BPCount; } }

        const float DECK_ANIM_DURATION = 0.4f;

        const int ICON_SIZE = 107;
        const int ICON_DEPTH = 12;
        const int LS_ICON_SIZE = 52;
        const int FACE_SIZE = 270;

        /// <summary>
        /// Total card count (main cards plus their subs) a rival deck must reach for its sum to be
        /// used.
        /// </summary>
        const int DECK_MAX_COUNT = 16;

        /// <summary>
        /// Stays false until CharacterOpenAnimation's sequence completes; SetView resets it, so
        /// paging and the gain-up icon stay inactive until the reveal replays.
        /// </summary>
        bool _isPlayedOpenAnimation = false;

        const float CHARA_OPEN_DURATION = 0.8f;
        const float WIDGET_OPEN_DURATION = 0.6f;

        const float FADE_IN_TIME = 0.6f;
        const float FADE_OUT_TIME = 1.2f;

        private System.Action<UserCardInfo> _onIconLongPress = null;

        /// <summary>
        /// The right arrow raises the deck index through MoveUserDeckLeft and the left arrow lowers
        /// it through MoveUserDeckRight; the method names follow the direction the panel slides.
        /// </summary>
        void Awake()
        {
            _rightArrow.onClick = MoveUserDeckLeft;
            _leftArrow.onClick = MoveUserDeckRight;
            _arenaBP.TimeEnable = true;
            // Must run before SetView, because SetRivalDeck and SetUserDeck index the lists it
            // builds.
            LoaderInit();
        }

        /// <summary>
        /// Sets every revealed element to zero alpha so CharacterOpenAnimation can fade them in
        /// from nothing; only the front panel's four slots are touched.
        /// </summary>
        public void ViewInit()
        {
            _charaBaseWidget.alpha = 0;
            _userDeckNameWidget.alpha = 0;
            _rivalNameWidget.alpha = 0;
            _pagerWidget.alpha = 0;
            _leaderSkillWidget.alpha = 0;
            _buttonWidget.alpha = 0;
            _leaderNameWidget.alpha = 0;
            _crossWidget.alpha = 0;
            _vsWidget.alpha = 0;
            _gainUpIcon.alpha = 0;
            var faces = _currentDeckObjectIndex == 0 ? _firstUserDeckFaces : _secondUserDeckFaces;
            var icons = _currentDeckObjectIndex == 0 ? _firstUserDeckIcons : _secondUserDeckIcons;
            for (int i = 0; i < 4; i++)
            {
                faces[i].alpha = 0;
                icons[i].alpha = 0;
                _rivalDeckFaces[i].alpha = 0;
                _rivalDeckIcons[i].alpha = 0;
            }
        }

        /// <summary>
        /// Resets the view for a new rival and selection. _userDeckList is assigned before
        /// SetUserDeck reads it. The deck type's integer value doubles as the carousel position and
        /// the displayed team number (index + 1), so DeckType values are expected to line up with
        /// positions 0 to Count-1.
        /// </summary>
        public void SetView(Network.UserAllDecksInfo info, Network.ArenaRivalInfo rivalInfo, DeckType deckType, System.Action<Network.UserCardInfo> onIconLongPress, System.Action<TalsaRa.InputManager.Direction> onFlick)
        {
            CurrentDeckIndex = (int)deckType;

            _deckMaxIndex = info.userDecks.Count - 1;
            _caroucel.Init(info.userDecks.Count, CurrentDeckIndex);
            _onIconLongPress = onIconLongPress;

            PlayDeckNameAnimation(string.Format(Localization.Get("arena.team"), CurrentDeckIndex + 1), 1);
            // Clearing the flag here makes SetUserDeck fill the front panel rather than the hidden
            // one, and makes SetGainUpIcon return early until the reveal finishes.
            _isPlayedOpenAnimation = false;

            _userDeckList = info.userDecks;

            SetRivalDeck(rivalInfo);
            SetUserDeck(CurrentDeckIndex);

            // KillArrowAnim is the only place this arrow sequence is stopped.
            _arrowSeq = DalnomexCommonAnimation.ArrowAnim(_leftArrow.transform, _rightArrow.transform, -1);
            _arrowSeq.Play();
        }

        /// <summary>
        /// Each block checks for null first, so repeated calls create no duplicate controllers or
        /// components. Thumbnails use SIZE_L scaled to ICON_SIZE (LS_ICON_SIZE for the leader
        /// skill) at ICON_DEPTH, and face loaders are added as components on the UITexture objects.
        /// </summary>
        void LoaderInit()
        {
            if (_rivalDeckIconControler == null)
            {
                _rivalDeckIconControler = new List<DalnomexThumbnailController>();
                foreach (var deck in _rivalDeckIcons)
                {
                    var controller = DalnomexThumbnailController.Create(deck.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
                    controller.SetSize(ICON_SIZE);
                    controller.SetDepth(ICON_DEPTH);
                    _rivalDeckIconControler.Add(controller);
                }
            }

            if (_rivalDeckFaceTextureLoader == null)
            {
                _rivalDeckFaceTextureLoader = new List<TextureAssetLoader>();
                foreach (var face in _rivalDeckFaces)
                {
                    var loader = face.gameObject.AddComponent<TextureAssetLoader>();
                    loader.tweenEnable = false;
                    _rivalDeckFaceTextureLoader.Add(loader);
                }
            }

            if (_userDeckIconController == null)
            {
                _userDeckIconController = new List<List<DalnomexThumbnailController>>();
                var firstDeckIcons = new List<DalnomexThumbnailController>();
                foreach (var icon in _firstUserDeckIcons)
                {
                    var controller = DalnomexThumbnailController.Create(icon.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
                    controller.SetSize(ICON_SIZE);
                    controller.SetDepth(ICON_DEPTH);
                    firstDeckIcons.Add(controller);
                }

                var secondDeckIcons = new List<DalnomexThumbnailController>();
                foreach (var icon in _secondUserDeckIcons)
                {
                    var controller = DalnomexThumbnailController.Create(icon.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
                    controller.SetSize(ICON_SIZE);
                    controller.SetDepth(ICON_DEPTH);
                    secondDeckIcons.Add(controller);
                }
                // Adding the first list before the second keeps the outer list's index equal to
                // _currentDeckObjectIndex.
                _userDeckIconController.Add(firstDeckIcons);
                _userDeckIconController.Add(secondDeckIcons);
            }

            if (_userDeckFaceTextureLoader == null)
            {
                _userDeckFaceTextureLoader = new List<List<TextureAssetLoader>>();
                var firstDeckFaces = new List<TextureAssetLoader>();
                foreach (var icon in _firstUserDeckFaces)
                {
                    var loader = icon.gameObject.AddComponent<TextureAssetLoader>();
                    loader.tweenEnable = false;
                    firstDeckFaces.Add(loader);
                }

                var secondDeckFaces = new List<TextureAssetLoader>();
                foreach (var icon in _secondUserDeckFaces)
                {
                    var loader = icon.gameObject.AddComponent<TextureAssetLoader>();
                    secondDeckFaces.Add(loader);
                }
                _userDeckFaceTextureLoader.Add(firstDeckFaces);
                _userDeckFaceTextureLoader.Add(secondDeckFaces);
            }

            if (_leaderSkillFaceTextureLoader == null)
            {
                _leaderSkillFaceTextureLoader = _leaderSkillFaceTexture.gameObject.AddComponent<TextureAssetLoader>();
            }

            if (_leaderSkillIconController == null)
            {
                _leaderSkillIconController = DalnomexThumbnailController.Create(_leaderSkillIcon, DalnomexThumbnailController.ThumbSize.SIZE_L);
                _leaderSkillIconController.SetSize(LS_ICON_SIZE);
                _leaderSkillIconController.SetDepth(ICON_DEPTH);
            }
            return;
        }

        /// <summary>
        /// Fills the rival name, icons and faces, then works out whether the rival deck is full
        /// enough for its level sum to count.
        /// </summary>
        void SetRivalDeck(Network.ArenaRivalInfo rivalInfo)
        {
            _rivalNameLabel.text = rivalInfo.name;

            //enemy deck
            for (int i = 0; i < rivalInfo.cards.Count; i++)
            {
                var masterCardData = DalnomexDataManager.GetMaster().GetCardInfo(rivalInfo.cards[i].main.cardId);
                // The for-loop variable is shared across iterations, so the lambda captures this
                // per-iteration copy; otherwise every long press would read the final value of i.
                var index = i;
                _rivalDeckIconControler[i].gameObject.SetActive(true);
                _rivalDeckIconControler[i].UpdateCard(rivalInfo.cards[i].main);
                _rivalDeckIconControler[i].button.longPressThresholdTime = GameDefine.CARD_LONG_PRESS_TIME;
                _rivalDeckIconControler[i].button.onLongPress = () => { _onIconLongPress(rivalInfo.cards[index].main); };
                string faceResource = DalnomexResourceDefine.Image.GetCharacterFace(masterCardData.character.assetId);
                _rivalDeckFaceTextureLoader[i].LoadAsset(faceResource);
            }

            // Slots past the rival's card count get their icon hidden and an empty face loaded.
            if (rivalInfo.cards.Count < 4)
            {
                for (int i = rivalInfo.cards.Count; i < 4; i++)
                {
                    _rivalDeckIconControler[i].gameObject.SetActive(false);
                    string faceResource = DalnomexResourceDefine.Image.GetEmptyCharacterFace();
                    _rivalDeckFaceTextureLoader[i].LoadAsset(faceResource);
                }
            }

            // Each entry counts its main card plus its subs. Four mains with three subs each give
            // 16, equal to DECK_MAX_COUNT, so rivalInfo.sum is used; four mains with two subs each
            // give 12, so the total becomes 0.
            int deckCardCount = 0;
            for (int i = 0; i < rivalInfo.cards.Count; i++)
            {
                deckCardCount += rivalInfo.cards[i].sub.Count + 1;
            }
            _enemyDeckTotalLevel = deckCardCount == DECK_MAX_COUNT ? rivalInfo.sum : 0;
        }

        /// <summary>
        /// Shows or hides the gain-up icon by comparing GainUpTotalLevelBorder with the rival
        /// total, and does nothing before the reveal has finished.
        /// </summary>
        void SetGainUpIcon()
        {
            if (_isPlayedOpenAnimation == false)
            {
                return;
            }
            // Kills any running fade so a new fade-in and an old fade-out do not drive the same
            // alpha.
            if (_gainUpSeq != null)
            {
                _gainUpSeq.Kill(false);
            }
            // The alpha checks start a fade only from a fully hidden or fully shown icon. Example:
            // border 120 against a rival total of 150 fades the icon in. When the rival total is
            // 0, the border of at least 1 exceeds it, so the icon fades out. The first branch is
            // tested first.
            if (GainUpTotalLevelBorder <= _enemyDeckTotalLevel && _gainUpIcon.alpha == 0)
            {
                _gainUpSeq = DOTween.Sequence();
                _gainUpSeq.Append(DalnomexCommonAnimation.CommonTransition.FadeIn(_gainUpIcon));
                _gainUpSeq.Play();
            }
            else if(GainUpTotalLevelBorder >= _enemyDeckTotalLevel && _gainUpIcon.alpha == 1)
            {
                _gainUpSeq = DOTween.Sequence();
                _gainUpSeq.Append(DalnomexCommonAnimation.CommonTransition.FadeOut(_gainUpIcon));
                _gainUpSeq.Play();
            }
        }

        /// <summary>
        /// An index not defined in DeckType falls back to DECK1. If no deck is stored under that
        /// key, the method logs an error and returns with the view unchanged.
        /// </summary>
        void SetUserDeck(int deckIndex)
        {
            var deckType = DeckType.DECK1;
            if (System.Enum.IsDefined(typeof(DeckType), deckIndex))
            {
                deckType = (DeckType)deckIndex;
            }
            Network.UserDeckInfo userDeck = null;

            _userDeckList.TryGetValue(deckType, out userDeck);

            if (userDeck == null)
            {
                Debug.LogError("Deck Not Found");
                return;
            }

            //先に描画してアニメーションを再生することで、描画が遅くなる状況を避ける
            var idx = _currentDeckObjectIndex;
            if (_isPlayedOpenAnimation)
            {
                idx = _currentDeckObjectIndex == 0 ? 1 : 0;
            }

            var iconController = _userDeckIconController[idx];
            var faceController = _userDeckFaceTextureLoader[idx];
            for (int i = 0; i < userDeck.cards.Count; i++)
            {
                var masterCardData = DalnomexDataManager.GetMaster().GetCardInfo(userDeck.cards[i].main.cardId);
                var index = i;
                iconController[i].gameObject.SetActive(true);
                iconController[i].UpdateCard(userDeck.cards[i].main);
                // Reuses the per-iteration index copy so each long press reports its own slot's
                // main card.
                iconController[i].button.onLongPress = () => { _onIconLongPress(userDeck.cards[index].main); };

                string faceResource = DalnomexResourceDefine.Image.GetCharacterFace(masterCardData.character.assetId);

                faceController[i].LoadAsset(faceResource);

                // The first card acts as leader: its leader skill, or the "none" texts when it has
                // no skill, plus its character icon fill the leader area. In the "none" case only
                // the two labels are set.
                if (i == 0)
                {
                    if (string.IsNullOrEmpty(masterCardData.skills.leader))
                    {
                        _leaderSkillNameLabel.text = Localize.Get("arena.leaderskill.name.non");
                        _leaderSkillDescLabel.text = Localize.Get("arena.leaderskill.description.non");
                    }
                    else
                    {
                        var lsInfo = DalnomexDataManager.GetMaster().GetSkillInfo(masterCardData.skills.leader);
                        _leaderSkillNameBaseSprite.color = GameDefine.ATTRIBUTE_COLOR[masterCardData.attribute];
                        _leaderSkillNameLabel.text = lsInfo.name;
                        _leaderSkillDescLabel.text = lsInfo.description;
                        _leaderSkillIconController.UpdateSkill(lsInfo, 0);
                    }
                    string leaderIconResource = DalnomexResourceDefine.Image.GetCharacterIcon(masterCardData.character.assetId);
                    _leaderSkillFaceTextureLoader.LoadAsset(leaderIconResource);
                }
            }

            if (userDeck.cards.Count < 4)
            {
                for (int i = userDeck.cards.Count; i < 4; i++)
                {
                    // Slot 0 reaches this loop only when the deck is empty, so the leader labels
                    // get the "none" texts here.
                    if (i == 0)
                    {
                        _leaderSkillNameLabel.text = Localize.Get("arena.leaderskill.name.non");
                        _leaderSkillDescLabel.text = Localize.Get("arena.leaderskill.description.non");
                    }
                    iconController[i].gameObject.SetActive(false);
                    string faceResource = DalnomexResourceDefine.Image.GetEmptyCharacterFace();
                    faceController[i].LoadAsset(faceResource);
                }
            }
            // An empty deck makes the confirm button unclickable by turning off its collider and
            // dims it to half alpha.
            if (userDeck.cards.Count == 0)
            {
                _confirmButton.enabledCollider = false;
                _confirmButton.widget.alpha = 0.5f;
            }
            else
            {
                _confirmButton.enabledCollider = true;
                _confirmButton.widget.alpha = 1;
            }

            // Example: two mains at level 10, each with one sub at level 5, give a total level of
            // 30 and a card count of 4.
            _currentDeckTotalLevel = 0;
            _currentDeckCardCount = 0;
            for (int i = 0; i < userDeck.cards.Count; i++)
            {
                _currentDeckTotalLevel += userDeck.cards[i].main.level;
                _currentDeckCardCount++;
                for (int j = 0; j < userDeck.cards[i].sub.Count; j++)
                {
                    _currentDeckTotalLevel += userDeck.cards[i].sub[j].level;
                    _currentDeckCardCount++;
                }
            }

            // Re-evaluated on every deck change, because the border depends on the deck just
            // loaded.
            SetGainUpIcon();
        }

        public void SetConfirmButton(System.Action action)
        {
            _confirmButton.onClick = action;
        }

        public void SetEditButton(System.Action action)
        {
            _editButton.onClick = action;
        }

        /// <summary>
        /// Places the edit button at a world position with z forced to 0.
        /// </summary>
        public void SetRightButtonPosition(Vector2 pos)
        {
            _editButton.transform.position = new Vector3(pos.x, pos.y, 0);
        }

        public void SetActiveConfirmButton(bool active)
        {
            if (active)
            {
                _confirmButton.Enabled();
            }
            else
            {
                _confirmButton.Disable();
            }

        }

        /// <summary>
        /// Lowers the deck index, wrapping from 0 to the last deck (with 3 decks, 0 goes to 2).
        /// Input is ignored while a change animation runs or before the reveal has finished.
        /// </summary>
        public void MoveUserDeckRight()
        {
            if (_deckSeq != null || _isPlayedOpenAnimation == false) { return; }
            var nextDeckIndex = CurrentDeckIndex == 0 ? _deckMaxIndex : CurrentDeckIndex - 1;
            SetUserDeck(nextDeckIndex);
            _caroucel.MoveIndex(nextDeckIndex);
            PlayDeckNameAnimation(string.Format(Localization.Get("arena.team"), nextDeckIndex + 1), 1);
            PlayChangeDeckAnimation(-1);
            CurrentDeckIndex = nextDeckIndex;
        }

        /// <summary>
        /// Raises the deck index, wrapping from the last deck to 0 (with 3 decks, 2 goes to 0). It
        /// uses the same guard and the same call order as MoveUserDeckRight.
        /// </summary>
        public void MoveUserDeckLeft()
        {
            if (_deckSeq != null || _isPlayedOpenAnimation == false) { return; }
            var nextDeckIndex = CurrentDeckIndex == _deckMaxIndex ? 0 : CurrentDeckIndex + 1;
            SetUserDeck(nextDeckIndex);
            _caroucel.MoveIndex(nextDeckIndex);
            PlayDeckNameAnimation(string.Format(Localization.Get("arena.team"), nextDeckIndex + 1), -1);
            PlayChangeDeckAnimation(1);
            CurrentDeckIndex = nextDeckIndex;
        }

        public void PlayOpenAnimation()
        {
            CharacterOpenAnimation();
        }

        public void KillArrowAnim()
        {
            if (_arrowSeq != null)
            {
                _arrowSeq.Kill(false);
            }
        }

        /// <summary>
        /// A direction below zero starts the incoming panel 130 units left and slides the outgoing
        /// one 130 right; any other value mirrors this. Both moves and fades take
        /// DECK_ANIM_DURATION with OutQuart easing.
        /// </summary>
        void PlayChangeDeckAnimation(int direction)
        {
            var next = _currentDeckObjectIndex == 0 ? 1 : 0;

            var current = _deckObject[_currentDeckObjectIndex];
            var nextDeck = _deckObject[next];
            Vector3 currentPos = current.transform.localPosition;
            nextDeck.alpha = 0;
            nextDeck.gameObject.SetActive(true);
            float initialDx = direction < 0 ? -130 : 130;// 左->右 右->左
            float currentDx = direction < 0 ? 130 : -130;// 左->右 右->左
            nextDeck.transform.localPosition = new Vector3(currentPos.x + initialDx, currentPos.y, currentPos.z);

            // The tweens are started from a callback, so the interval is what keeps the sequence
            // alive until they end. Only then does OnComplete hide the old panel and clear
            // _deckSeq to allow the next page turn.
            _deckSeq = DOTween.Sequence().AppendCallback(
                () =>
                {
                    current.transform.DOLocalMoveX(currentPos.x + currentDx, DECK_ANIM_DURATION).SetEase(Ease.OutQuart);
                    DOTween.To(() => { return current.alpha; }, (a) => { current.alpha = a; }, 0, DECK_ANIM_DURATION).SetEase(Ease.OutQuart);

                    nextDeck.transform.DOLocalMoveX(currentPos.x, DECK_ANIM_DURATION).SetEase(Ease.OutQuart);
                    DOTween.To(() => { return nextDeck.alpha; }, (a) => { nextDeck.alpha = a; }, 1, DECK_ANIM_DURATION).SetEase(Ease.OutQuart);
                }).AppendInterval(DECK_ANIM_DURATION).
                    OnComplete(() => { 
                        current.gameObject.SetActive(false);
                        _deckSeq = null;
                        });
            _deckSeq.Play();
            // Flipped at once rather than on completion, so from here the index names the incoming
            // panel.
            _currentDeckObjectIndex = next;
        }

        /// <summary>
        /// Places the spare label initialDx to one side and moves both labels by +initialDx.
        /// Example with direction 1 and the current label at x 0: the next label starts at -174,
        /// then the current label moves to 174 and the next one to 0. No sequence is kept here;
        /// callers rely on the _deckSeq guard.
        /// </summary>
        void PlayDeckNameAnimation(string nextName, int direction)
        {
            var next = _currentDeckLabelIndex == 0 ? 1 : 0;
            var current = _deckNameLabel[_currentDeckLabelIndex];
            var nextDeckLabel = _deckNameLabel[next];
            nextDeckLabel.text = nextName;

            float initialDx = direction < 0 ? -174 : 174;
            nextDeckLabel.transform.localPosition = new Vector3(current.transform.localPosition.x - initialDx, current.transform.localPosition.y, current.transform.localPosition.z);
            var currentPos = current.transform.localPosition.x;
            var nextPos = nextDeckLabel.transform.localPosition.x;

            current.transform.DOLocalMoveX(currentPos + initialDx, DECK_ANIM_DURATION).SetEase(Ease.InOutCubic);
            nextDeckLabel.transform.DOLocalMoveX(nextPos + initialDx, DECK_ANIM_DURATION).SetEase(Ease.InOutCubic);
            
            _currentDeckLabelIndex = next;
        }

        /// <summary>
        /// The base fades in over 0.3 s (CHARA_OPEN_DURATION - 0.5). Each of the four slots then
        /// starts 0.1 s after the previous one, with user faces and icons entering from the left
        /// and rival ones from the right. The remaining widgets follow, then a 0.4 s wait, then the
        /// VS effect, then the cross. Callback-started tweens are not part of seq, so seq does not
        /// wait for them to finish.
        /// </summary>
        void CharacterOpenAnimation()
        {
            var userFaces = _currentDeckObjectIndex == 0 ? _firstUserDeckFaces : _secondUserDeckFaces;
            var userIcons = _currentDeckObjectIndex == 0 ? _firstUserDeckIcons : _secondUserDeckIcons;
            Sequence seq = DOTween.Sequence();
            seq.Append(DOTween.To(() => { return _charaBaseWidget.alpha; }, (a) => { _charaBaseWidget.alpha = a; }, 1, CHARA_OPEN_DURATION - 0.5f));
            for (int i = 0; i < 4; i++)
            {
                int index = i;
                seq.AppendCallback(() =>
                 {
                     DOTween.To(() => { return userFaces[index].alpha; }, (a) => { userFaces[index].alpha = a; }, 1, CHARA_OPEN_DURATION);
                     // Each element is pushed off by a fixed offset (300 for faces, 70 for icons)
                     // and tweened back to the position read here, so that position must be the
                     // resting one when the reveal starts.
                     Vector3 userFace = userFaces[index].transform.localPosition;
                     userFaces[index].transform.localPosition = new Vector3(userFace.x - 300, userFace.y, userFace.z);
                     userFaces[index].transform.DOLocalMoveX(userFace.x, CHARA_OPEN_DURATION).SetEase(Ease.OutCubic);

                     DOTween.To(() => { return userIcons[index].alpha; }, (a) => { userIcons[index].alpha = a; }, 1, CHARA_OPEN_DURATION);
                     Vector3 userIcon = userIcons[index].transform.localPosition;
                     userIcons[index].transform.localPosition = new Vector3(userIcon.x - 70, userIcon.y, userIcon.z);
                     userIcons[index].transform.DOLocalMoveX(userIcon.x, CHARA_OPEN_DURATION).SetEase(Ease.OutCubic);

                     DOTween.To(() => { return _rivalDeckFaces[index].alpha; }, (a) => { _rivalDeckFaces[index].alpha = a; }, 1, CHARA_OPEN_DURATION);
                     Vector3 enemyFace = _rivalDeckFaces[index].transform.localPosition;
                     _rivalDeckFaces[index].transform.localPosition = new Vector3(enemyFace.x + 300, enemyFace.y, enemyFace.z);
                     _rivalDeckFaces[index].transform.DOLocalMoveX(enemyFace.x, CHARA_OPEN_DURATION).SetEase(Ease.OutCubic);

                     DOTween.To(() => { return _rivalDeckIcons[index].alpha; }, (a) => { _rivalDeckIcons[index].alpha = a; }, 1, CHARA_OPEN_DURATION);
                     Vector3 enemyIcon = _rivalDeckIcons[index].transform.localPosition;
                     _rivalDeckIcons[index].transform.localPosition = new Vector3(enemyIcon.x + 70, enemyIcon.y, enemyIcon.z);
                     _rivalDeckIcons[index].transform.DOLocalMoveX(enemyIcon.x, CHARA_OPEN_DURATION).SetEase(Ease.OutCubic);
                 }).
                   AppendInterval(.1f);
            }
            seq.AppendCallback(() =>
                {
                    DOTween.To(() => { return _userDeckNameWidget.alpha; }, (a) => { _userDeckNameWidget.alpha = a; }, 1, WIDGET_OPEN_DURATION).SetEase(Ease.InOutQuad);
                    DOTween.To(() => { return _rivalNameWidget.alpha; }, (a) => { _rivalNameWidget.alpha = a; }, 1, WIDGET_OPEN_DURATION).SetEase(Ease.InOutQuad);
                    DOTween.To(() => { return _pagerWidget.alpha; }, (a) => { _pagerWidget.alpha = a; }, 1, WIDGET_OPEN_DURATION).SetEase(Ease.InOutQuad);

                    DOTween.To(() => { return _leaderSkillWidget.alpha; }, (a) => { _leaderSkillWidget.alpha = a; }, 1, WIDGET_OPEN_DURATION).SetEase(Ease.InOutQuad);
                    DOTween.To(() => { return _buttonWidget.alpha; }, (a) => { _buttonWidget.alpha = a; }, 1, WIDGET_OPEN_DURATION).SetEase(Ease.InOutQuad);
                    DOTween.To(() => { return _leaderNameWidget.alpha; }, (a) => { _leaderNameWidget.alpha = a; }, 1, WIDGET_OPEN_DURATION).SetEase(Ease.InOutQuad);
                })
                .AppendInterval(DECK_ANIM_DURATION ).
                    AppendCallback(() =>
                    {
                        VSAnimation().Play();
                    }).
                Append(DOTween.To(() => { return _crossWidget.alpha; }, (a) => { _crossWidget.alpha = a; }, 1, CHARA_OPEN_DURATION).SetEase(Ease.InOutQuad));
            // Opening the gate here enables paging, and the immediate SetGainUpIcon call shows or
            // hides the icon for the deck already on screen.
            seq.OnComplete(() =>
            {
                _isPlayedOpenAnimation = true;
                SetGainUpIcon();
            });
            seq.Play();
        }

        /// <summary>
        /// Starts the VS widget at nine times its scale and shrinks it back over FADE_IN_TIME while
        /// fading it in. After 0.5 s, two clones under it grow to 1.6 and 2.8 times the original
        /// scale while fading from 0.6 to 0 over FADE_OUT_TIME, and the sequence then holds 2 s
        /// before cleanup.
        /// </summary>
        Sequence VSAnimation()
        {
            var initialScale = _vsWidget.transform.localScale;
            _vsWidget.transform.localScale *= 9;
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                _vsWidget.transform.DOScale(initialScale, FADE_IN_TIME).SetEase(Ease.OutExpo);
                // The getter returns a constant 0, so the fade always restarts from transparent
                // whatever the current alpha is.
                DOTween.To(() => { return 0; }, (x) => { _vsWidget.alpha = x; }, 1, FADE_IN_TIME).SetEase(Ease.OutExpo);
            });
            seq.AppendInterval(0.5f);
            // The clones are created when this method runs, not when the sequence plays, so they
            // copy the widget while it is still at nine times scale.
            UIWidget effectWidget = GameObject.Instantiate(_vsWidget);
            UIWidget effectWidget2 = GameObject.Instantiate(_vsWidget);
            effectWidget.alpha = 0;
            effectWidget2.alpha = 0;
            effectWidget.transform.localScale = Vector3.one * FADE_OUT_TIME;
            effectWidget2.transform.localScale= Vector3.one * FADE_OUT_TIME;
            // Depths one and two above the VS widget draw the ring clones over it.
            effectWidget.depth = _vsWidget.depth + 1;
            effectWidget2.depth = _vsWidget.depth + 2;
            AddChildWithLocalTransform(effectWidget.gameObject, _vsWidget.gameObject);
            AddChildWithLocalTransform(effectWidget2.gameObject, _vsWidget.gameObject);
            seq.
                AppendCallback(() =>
            {
                effectWidget.transform.DOScale(initialScale * 1.6f, FADE_OUT_TIME).SetEase(Ease.Linear);
                DOTween.To(() => { return 0.6f; }, (x) => { effectWidget.alpha = x; }, 0, FADE_OUT_TIME).SetEase(Ease.Linear);
                effectWidget2.transform.DOScale(initialScale * 2.8f, FADE_OUT_TIME).SetEase(Ease.Linear);
                DOTween.To(() => { return 0.6f; }, (x) => { effectWidget2.alpha = x; }, 0, FADE_OUT_TIME).SetEase(Ease.Linear);
            });
            seq.AppendInterval(2.0f);
            seq.OnComplete(() =>
            {
                // Destroying the clones on completion keeps repeated reveals from piling up copies
                // under the VS widget.
                Destroy(effectWidget.gameObject);
                Destroy(effectWidget2.gameObject);
            });
            return seq;
        }
    }
}

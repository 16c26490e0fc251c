/*
 * Drives a carousel of door visuals, each showing one entry from the enabled challenge list, and
 * keeps a character list and popup in step with it. Create instantiates one door per
 * DOOR_DISPLAY_POSITION slot and loads the background. Setup binds the three visible doors around
 * currentCenterPosition, and StartTask lays them out. Flick slides all four doors one slot,
 * advances the center index with wraparound, then rotates the instances among the dictionary keys
 * so the keys again match on-screen positions. Create has to be called before Setup, StartTask or
 * Flick, all of which read _doorMap.
 */
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Home.EndContent
{
    public class EndContentTopUI : MonoBehaviourExtend
    {
        public enum BG_DISPLAY_POSITION
        {
            FRONT = 0,  // 正面
            SIDE,       // 側面
        }

        /// <summary>
        /// Each value gets its own door instance in _Create. Flick moves instances between these
        /// keys, and RESERVED is the off-screen door that is placed and slid in at the start of
        /// each flick.
        /// </summary>
        public enum DOOR_DISPLAY_POSITION
        {
            LEFT = 0,   // Lポジション
            CENTER,     // Mポジション
            RIGHT,      // Rポジション
            RESERVED,   // 予備(Lの左にくる)
        }

        [SerializeField]
        private GameObject _container;
        [SerializeField]
        private CharacterListController _characterList;
        [SerializeField]
        private EndContentCharacterPopup _characterPopup;

        // BG
        [SerializeField]
        private TextureAssetLoader _bg;

        // EndContentTopDoor 
        [SerializeField]
        private EndContentTopDoor _doorPrefab;

        [SerializeField]
        private UIWidget _arrows;

        // バインド済みEndContentTopDoor
        private Dictionary<DOOR_DISPLAY_POSITION, EndContentTopDoor> _doorMap = new Dictionary<DOOR_DISPLAY_POSITION, EndContentTopDoor>();

        /// <summary>
        /// Set when loading starts, not when it ends, so a second Create call during loading just
        /// runs its callback at once. While this is false, _Setup does nothing but call back.
        /// </summary>
        private bool _isCreated = false;

        /// <summary>
        /// Holds the running flick animation so EndTask can finish and discard it; each Flick
        /// replaces it.
        /// </summary>
        private Sequence _tweenSequence;
        private Sequence _containerSequence;

        /// <summary>
        /// Local y used for every door in StartTask and for the reserved door at the start of
        /// Flick.
        /// </summary>
        private readonly float DOOR_Y_POSITION = -70f;

        // arrowsのGameObject
        public GameObject arrows { get { return _arrows.gameObject; } }

        // 各Door取得用プロパティ
        public EndContentTopDoor leftDoor { get { return _doorMap[DOOR_DISPLAY_POSITION.LEFT]; } }
        /// <summary>
        /// These throw KeyNotFoundException until _Create has filled _doorMap, and after a Flick
        /// they return whichever instance now occupies that slot.
        /// </summary>
        public EndContentTopDoor centerDoor { get { return _doorMap[DOOR_DISPLAY_POSITION.CENTER]; } }
        public EndContentTopDoor rightDoor { get { return _doorMap[DOOR_DISPLAY_POSITION.RIGHT]; } }
        public EndContentTopDoor reservedDoor { get { return _doorMap[DOOR_DISPLAY_POSITION.RESERVED]; } }
        public CharacterListController characterListController { get { return _characterList; } }

        // 中央に配置されているポジション番号(ユーザーが現在選択しているポジション)
        public int currentCenterPosition { get; private set; }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="callback"></param>
        public void Create(Action callback)
        {
            // Repeat calls skip loading and only run the callback.
            if (_isCreated)
            {
                InvocationHelper.InvokeSafe(callback);
                return;
            }

            _isCreated = true;
            StartCoroutine(_Create(callback));
        }

        /// <summary>
        /// 各ビジュアル要素のバインド
        /// </summary>
        /// <param name="callback"></param>
        private IEnumerator _Create(Action callback)
        {
            // Counts pending asynchronous loads; only the background is counted, since
            // instantiating the doors finishes synchronously in the loop below.
            int totalTasks = 0;
            int completeTasks = 0;

            totalTasks++;
            _bg.LoadAsset("img_bg_ui-ec-top-01", (s) => { completeTasks++; });

            // トップ画面ビジュアルを用意
            foreach (DOOR_DISPLAY_POSITION doorPos in Enum.GetValues(typeof(DOOR_DISPLAY_POSITION)))
            {
                // One door instance per enum value, four in all, each parented under _container.
                _doorMap[doorPos] = Instantiate(_doorPrefab);
                AddChildWithLocalTransform(_doorMap[doorPos].gameObject, _container);
            }

            yield return new WaitUntil(() => (totalTasks == completeTasks));

            InvocationHelper.InvokeSafe(callback);
        }

        /// <summary>
        /// トップ画面初期設定
        /// </summary>
        /// <param name="centerPosition">中央に配置する、管理画面内で並んでいるポジション</param>
        /// <param name="callback"></param>
        public void Setup(int centerPosition, Action callback)
        {
            StartCoroutine(_Setup(centerPosition, callback));
        }

        private IEnumerator _Setup(int centerPosition, Action callback)
        {
            if (!_isCreated)
            {
                InvocationHelper.InvokeSafe(callback);
                yield break;
            }

            // Three for the left, center and right doors; the reserved door is set up later, in
            // Flick, just before it slides in.
            int totalTasks = 3;
            int completeTasks = 0;

            currentCenterPosition = centerPosition;

            // Restores the default scale and position, undoing any zoom left by ZoomContainer.
            _container.transform.localScale = Vector3.one;
            _container.transform.localPosition = Vector3.zero;

            // Offsets -1, 0 and 1 from centerPosition pick each door's challenge entry through
            // GetDoorCharacter.
            leftDoor.Setup(GetDoorCharacter(-1), () => { completeTasks++; });
            centerDoor.Setup(GetDoorCharacter(0), () => { completeTasks++; });
            rightDoor.Setup(GetDoorCharacter(1), () => { completeTasks++; });

            yield return new WaitUntil(() => (totalTasks == completeTasks));

            SetDoorCollider();

            // The callback runs before the character list and popup below are initialized.
            InvocationHelper.InvokeSafe(callback);

            _characterList.Initialize(currentCenterPosition);
            _characterPopup.Setup(GetDoorCharacter(0));
            _characterPopup.Enable();
        }

        /// <summary>
        /// フリックして画面を切り替える
        /// </summary>
        /// <param name="direction">方向</param>
        /// <param name="callback"></param>
        public IEnumerator Flick(InputManager.Direction direction, Action callback)
        {
            // Other directions leave the doors and index untouched and only call back.
            if (direction != InputManager.Direction.LEFT && direction != InputManager.Direction.RIGHT)
            {
                InvocationHelper.InvokeSafe(callback);
                yield break;
            }

            // Hides the popup and turns off every door collider so no door can be opened while the
            // doors move.
            _characterPopup.Disable(false);
            SetDoorCollider(true);

            _tweenSequence = DOTween.Sequence();

            // doorPos is half the screen width and is the spacing between slots: with a half width
            // of 640, slots sit at -640, 0 and 640, and the reserved door starts at 1280 or -1280.
            float doorPos = ScreenManager.ScreenHalfSize.x;
            // The reserved door enters from the side opposite the swipe. A LEFT flick puts it two
            // slots to the right with the entry two ahead of the current center, which becomes the
            // right neighbour once the center advances by one.
            reservedDoor.transform.localPosition = new Vector3((direction == InputManager.Direction.LEFT ? doorPos * 2 : -doorPos * 2), DOOR_Y_POSITION);
            reservedDoor.Setup(GetDoorCharacter((direction == InputManager.Direction.LEFT) ? 2 : -2));

            // 移動方向によってドアの場所を決める
            _tweenSequence.Join(leftDoor.transform.DOLocalMoveX((direction == InputManager.Direction.LEFT) ? -doorPos * 2 : 0, DalnomexCommonAnimation.LONG_DURATION).SetEase(DalnomexCommonAnimation.MOVE_EASE));
            _tweenSequence.Join(centerDoor.transform.DOLocalMoveX((direction == InputManager.Direction.LEFT) ? -doorPos : doorPos, DalnomexCommonAnimation.LONG_DURATION).SetEase(DalnomexCommonAnimation.MOVE_EASE));
            _tweenSequence.Join(rightDoor.transform.DOLocalMoveX((direction == InputManager.Direction.LEFT) ? 0 : doorPos * 2, DalnomexCommonAnimation.LONG_DURATION).SetEase(DalnomexCommonAnimation.MOVE_EASE));
            _tweenSequence.Join(reservedDoor.transform.DOLocalMoveX((direction == InputManager.Direction.LEFT) ? doorPos : -doorPos, DalnomexCommonAnimation.LONG_DURATION).SetEase(DalnomexCommonAnimation.MOVE_EASE));
            _tweenSequence.Join(DOTween.To(delegate () { return _arrows.alpha; }, delegate (float a) { _arrows.alpha = a; }, 0f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE));

            // 表示される中央キャラクターのポジションを変える
            // ポジション数が変わる可能性を見てリミットを設けておく
            int ecCount = EndContentHelper.GetEnableChallengeECCount();
            // LEFT moves to the next entry and RIGHT to the previous one, and one wrap is enough
            // for a step of one. With 5 entries, 4 then LEFT gives 5, which wraps to 0; 0 then
            // RIGHT gives -1, which wraps to 4.
            currentCenterPosition += (direction == InputManager.Direction.LEFT) ? 1 : -1;
            if (currentCenterPosition < 0)
            {
                currentCenterPosition += ecCount;
            }
            else if (currentCenterPosition >= ecCount)
            {
                currentCenterPosition -= ecCount;
            }

            // The character list animates in its own coroutine and is not awaited here.
            StartCoroutine(_characterList.Flick(direction, currentCenterPosition, DalnomexCommonAnimation.LONG_DURATION));

            SoundManager.PlaySE(DalnomexResourceDefine.SE.Common.GROUP_NAME, DalnomexResourceDefine.SE.Common.SWIPE);

            yield return _tweenSequence.Play().WaitForCompletion();

            EndContentTopDoor tmpDoor = null;

            // Rotating the instances makes the dictionary keys match the doors' new screen
            // positions, and the door that left the screen becomes the reserved one.
            if (direction == InputManager.Direction.LEFT)
            {
                tmpDoor = _doorMap[DOOR_DISPLAY_POSITION.LEFT];
                _doorMap[DOOR_DISPLAY_POSITION.LEFT] = _doorMap[DOOR_DISPLAY_POSITION.CENTER];
                _doorMap[DOOR_DISPLAY_POSITION.CENTER] = _doorMap[DOOR_DISPLAY_POSITION.RIGHT];
                _doorMap[DOOR_DISPLAY_POSITION.RIGHT] = _doorMap[DOOR_DISPLAY_POSITION.RESERVED];
                _doorMap[DOOR_DISPLAY_POSITION.RESERVED] = tmpDoor;
            }
            else if (direction == InputManager.Direction.RIGHT)
            {
                tmpDoor = _doorMap[DOOR_DISPLAY_POSITION.RIGHT];
                _doorMap[DOOR_DISPLAY_POSITION.RIGHT] = _doorMap[DOOR_DISPLAY_POSITION.CENTER];
                _doorMap[DOOR_DISPLAY_POSITION.CENTER] = _doorMap[DOOR_DISPLAY_POSITION.LEFT];
                _doorMap[DOOR_DISPLAY_POSITION.LEFT] = _doorMap[DOOR_DISPLAY_POSITION.RESERVED];
                _doorMap[DOOR_DISPLAY_POSITION.RESERVED] = tmpDoor;
            }

            // Makes only the new center door tappable again.
            SetDoorCollider();

            // Fades the arrows back in without waiting, so the callback below can run before they
            // are fully visible.
            DOTween.To(delegate () { return _arrows.alpha; }, delegate (float a) { _arrows.alpha = a; }, 1f, DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE);

            _characterPopup.Setup(GetDoorCharacter(0));
            _characterPopup.Enable();

            InvocationHelper.InvokeSafe(callback);
        }

        /// <summary>
        /// クエスト画面に移動したときなどに、画面を全体表示させる
        /// </summary>
        public void ZoomContainer()
        {
            // Scales the container up to 10 times while moving it up 300 units, both with the same
            // duration and InQuint ease.
            _containerSequence = DOTween.Sequence();

            _containerSequence.Join(_container.transform.DOScale(10, DalnomexCommonAnimation.LONG_DURATION).SetEase(Ease.InQuint));
            _containerSequence.Join(_container.transform.DOLocalMoveY(300, DalnomexCommonAnimation.LONG_DURATION).SetEase(Ease.InQuint));

            _containerSequence.Play();
        }

        /// <summary>
        /// クエスト画面から戻ったときなどに、ズーム状態を戻す
        /// </summary>
        public void ResetContainer()
        {
            // Killing stops the zoom where it is; scale and position are set back to their
            // defaults in _Setup.
            if (_containerSequence != null)
            {
                _containerSequence.Kill();
                _containerSequence = null;
            }
        }

        /// <summary>
        /// 扉の表示位置の初期化のみを行う
        /// </summary>
        public void StartTask()
        {
            centerDoor.transform.localPosition = new Vector3(0, DOOR_Y_POSITION);
            // Left and right doors sit one half-screen width from center; the reserved door waits
            // three half-widths to the right, beyond the right door.
            leftDoor.transform.localPosition = new Vector3(-ScreenManager.ScreenHalfSize.x, DOOR_Y_POSITION);
            rightDoor.transform.localPosition = new Vector3(ScreenManager.ScreenHalfSize.x, DOOR_Y_POSITION);
            reservedDoor.transform.localPosition = new Vector3(ScreenManager.ScreenHalfSize.x * 3, DOOR_Y_POSITION);
        }

        /// <summary>
        /// 扉を閉じる
        /// </summary>
        public void CloseDoor()
        {
            leftDoor.CloseDoor();
            centerDoor.CloseDoor();
            rightDoor.CloseDoor();
            reservedDoor.CloseDoor();
        }

        public void EndTask()
        {
            if (_tweenSequence != null)
            {
                // Complete moves the flick tweens to their end positions before Kill discards
                // them, so the doors are not left midway.
                _tweenSequence.Complete();
                _tweenSequence.Kill();
                _tweenSequence = null;
            }
        }

        #region コライダ制御関連

        /// <summary>
        /// タップによる開ける処理が行われてしまうのを防ぐ
        /// </summary>
        /// <param name="allDisable">中央の扉も無効にするか (アニメーション再生中などは true にしておく)</param>
        private void SetDoorCollider(bool allDisable = false)
        {
            // Left, right and reserved doors always lose their colliders. Only the center door can
            // stay enabled, and allDisable turns it off too.
            EndContentTopDoor[] disableDoor =
            {
                leftDoor,
                reservedDoor,
                rightDoor,
            };

            foreach (var d in disableDoor)
            {
                d.btnCollider = false;
            }

            centerDoor.btnCollider = !allDisable;
        }

        #endregion // コライダ制御関連

        #region 画面説明ポップアップ関連

        public void CharacterPopupEnable()
        {
            _characterPopup.Enable();
        }

        public void CharacterPopupDisable(bool fadeOnly = false)
        {
            _characterPopup.Disable(fadeOnly);
        }

        #endregion // 画面説明ポップアップ関連


        #region 表示ビジュアル要素関連

        /// <summary>
        /// pos is an offset from the current center, limited to -2..2. It wraps around the
        /// challenge list, for example center 0 and pos -1 with 5 entries gives index 4.
        /// </summary>
        private Network.EndContentTopDetailInfo GetDoorCharacter(int pos)
        {
            // Out-of-range offsets are clamped, so an offset of 3 returns the same entry as 2.
            pos = Mathf.Clamp(pos, -2, 2);
            // 取得したポジションが最大絶対値よりも大きい場合、並び順を加工する
            int ecCount = EndContentHelper.GetEnableChallengeECCount();

            int realIndex = currentCenterPosition + pos;
            // The index is wrapped with a modulo so it stays in range for any list length.
            if (realIndex < 0)
            {
                // The outer modulo also covers offsets larger than the list. With one entry,
                // center 0 and pos -2: -2 % 1 is 0, plus 1 is 1, and modulo 1 gives index 0.
                realIndex = ((realIndex % ecCount) + ecCount) % ecCount;
            }
            else if (realIndex >= ecCount)
            {
                // For example, center 4, pos 2 and 5 entries give 6 % 5 = 1.
                realIndex = realIndex % ecCount;
            }

            var list = EndContentHelper.GetEnableChallengeEC();
            return list[realIndex];
        }

        #endregion

    }
}

/*
 * Shows the HP change of one battle character as a number that pops up over that character and
 * then fades away. Start caches the widget, records the label's resting position and hides the
 * object, so it must run before Show uses the cached widget. Show fades the whole widget in over
 * 0.2s, calls ShowDamage with the HP delta, holds for 1s, fades out, and then clears the target
 * and deactivates itself. While a target is set, Update keeps the widget over the character each
 * frame.
 */
using UnityEngine;
using DG.Tweening;
using TalsaRa;

namespace Game
{
    [RequireComponent(typeof(UIWidget))]
    public class BattleUICharacterDamage : MonoBehaviourExtend
    {
        [SerializeField] private UILabel _damageLabel;
        public UIFont damageFont;
        public UIFont healFont;
        private BattleCharacterInfo _targetCharacterInfo;
        private Sequence _sequence;
        private Vector3 _damageNumInitPos;
        private UIWidget _widget;

        void Start()
        {
            _damageNumInitPos = _damageLabel.transform.localPosition;
            _widget = GetComponent<UIWidget>();
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (_targetCharacterInfo != null)
            {
                // The position is recomputed every frame so the number follows the character, and
                // z is flattened to 0.
                Vector3 pos = BattleDefine.GetCharacter2DPosition(_targetCharacterInfo.index, _targetCharacterInfo.isUser, true, _targetCharacterInfo.isBigBossChild);
                transform.position = new Vector3(pos.x, pos.y, 0f);
            }
        }

        public void Show(BattleCharacterInfo info)
        {
            _targetCharacterInfo = info;
            _widget.alpha = 0f;

            DOTween.Sequence()
                .Append(DOTween.To(() => _widget.alpha, val => _widget.alpha = val, 1f, 0.2f))
                .AppendCallback(() => ShowDamage(info.currentHp - info.prevHp))
                .AppendInterval(1f)
                .Append(DOTween.To(() => _widget.alpha, val => _widget.alpha = val, 0f, 0.2f))
                .OnComplete(
                    () =>
                    {
                        _targetCharacterInfo = null;
                        gameObject.SetActive(false);
                    }
                )
            .Play();
        }

        void ShowGage(BattleCharacterInfo info)
        {
        }

        private void ShowDamage(int number)
        {
            _damageLabel.text = number.ToString();

            // Zero or negative deltas use damageFont and positive ones use healFont, so -30 is
            // drawn as damage and 20 as a heal.
            if (number <= 0)
                _damageLabel.bitmapFont = damageFont;
            else
                _damageLabel.bitmapFont = healFont;

            // Killing the running pop lets a new number restart the effect instead of competing
            // over scale and alpha.
            if (_sequence != null)
                _sequence.Kill();

            // Each pop starts from the same state: scale 1.3, hidden label, and the recorded
            // resting position.
            transform.localScale = Vector3.one * 1.3f;
            _damageLabel.alpha = 0f;
            _damageLabel.transform.localPosition = _damageNumInitPos;

            // The widget shrinks from 1.3 to 1 while the label fades in over 0.05s, holds 0.5s,
            // then rises 15 units relative while fading out.
            _sequence = DOTween.Sequence()
                .Append(transform.DOScale(Vector3.one, 0.05f))
                .Join(DOTween.To(() => _damageLabel.alpha, val => _damageLabel.alpha = val, 1f, 0.05f))
                .AppendInterval(0.5f)
                .Append(_damageLabel.transform.DOLocalMoveY(15f, 0.1f).SetRelative())
                .Join(DOTween.To(() => _damageLabel.alpha, val => _damageLabel.alpha = val, 0f, 0.05f))
            .Play();
        }
    }
}

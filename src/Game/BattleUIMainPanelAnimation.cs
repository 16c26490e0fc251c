/*
 * Tween choreography for the main panel: turn cut-ins for allies and enemies, and the cross-fade
 * between the skill group and the target group. Timings are counted in frames of a 12-per-second
 * timeline, so 4 / _SAMPLS is about 0.333 s. Each entry point first forces the groups, move
 * anchors and selected-skill panel into a fixed start state, so the calls can come in any order
 * and still look right. ShowTargetGroup and ShowSkillGroup mirror each other: the leaving group
 * fades out and slides 30 units while the other arrives, and the leaving group is deactivated when
 * the sequence ends.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace Game
{
    public class BattleUIMainPanelAnimation : MonoBehaviour
    {
        /// <summary>
        /// SKILL_DELAY is how long the skill group and footer line wait on an ally turn before
        /// fading in; SKILL_DULATION is that fade's length in seconds.
        /// </summary>
        static readonly float SKILL_DELAY = 0.2f;
        static readonly float SKILL_DULATION = 0.466f;

        [SerializeField]
        BattleUISkillGroup _skillGroup;

        [SerializeField]
        UIWidget _skillGroupMoveAnchor;

        [SerializeField]
        BattleUITargetGroup _targetGroup;

        [SerializeField]
        UIWidget _targetGroupMoveAnchor;

        [SerializeField]
        BattleUITurnCutin _turnCutin;

        [SerializeField]
        BattleUICharaTexturePanel _characterTexturePanel;

        [SerializeField]
        UISprite _bg;

        [SerializeField]
        BattleUISelectedSkillInfoPanel _selectedSkillInfo;

        [SerializeField]
        BattleUIMainPanel _mainPanel;

        [SerializeField]
        UISprite _footerLine;

        /// <summary>
        /// Frames per second of the timeline. Dividing a frame count by it gives seconds, e.g. 15f
        /// / 12 = 1.25 s.
        /// </summary>
        static readonly float _SAMPLS = 12f;

        /// <summary>
        /// The cut-in is initialised here, before any turn method can play it.
        /// </summary>
        public void Awake()
        {
            _turnCutin.Initialize();
        }

        /// <summary>
        /// Only the cut-in is awaited; the alpha fades are started and left to run. The background
        /// reaches full alpha after 4 frames (about 0.333 s), while the skill group and footer
        /// start at 0.2 s and are fully visible at 0.666 s.
        /// </summary>
        public IEnumerator ShowAllyTurn(BattleCharacterInfo character)
        {
            _bg.alpha = 0.0f;
            _footerLine.alpha = 0.0f;

            _skillGroup.alpha = 0.0f;
            _skillGroup.gameObject.SetActive(true);
            _skillGroupMoveAnchor.transform.localPosition = Vector3.zero;

            _targetGroup.gameObject.SetActive(false);
            _targetGroupMoveAnchor.transform.localPosition = Vector3.zero;

            _selectedSkillInfo.HideImmediate();

            DOTween.To(()=> _bg.alpha, alpha => _bg.alpha = alpha, 1.0f, 4 / _SAMPLS).SetEase(Ease.Linear);

            DOTween.To(() => _skillGroup.alpha, val => _skillGroup.alpha = val, 1.0f, SKILL_DULATION)
                .SetEase(Ease.Linear)
                .SetDelay(SKILL_DELAY);

            DOTween.To(() => _footerLine.alpha, val => _footerLine.alpha = val, 1.0f, SKILL_DULATION)
                .SetEase(Ease.Linear)
                .SetDelay(SKILL_DELAY);

            var allyTexture = _characterTexturePanel.AllyTexture;

            // The ally texture is hidden while the cut-in plays the same texture at the same
            // position, then shown again, so the character is not drawn twice.
            allyTexture.SetVisibility(false);
            _turnCutin.ApplyCyber2D(character.modelPartsInfo.shaderType);
            yield return StartCoroutine(_turnCutin.Play(character, allyTexture.MainTexture, allyTexture.transform.localPosition));
            _turnCutin.Hide();
            allyTexture.SetVisibility(true);
        }

        /// <summary>
        /// Applies instantly, with no cut-in, the state that ShowAllyTurn reaches once its tweens
        /// finish.
        /// </summary>
        public void ShowAllyTurnFirst()
        {
            _bg.alpha = 1.0f;
            _footerLine.alpha = 1.0f;

            _skillGroup.alpha = 1.0f;
            _skillGroup.gameObject.SetActive(true);
            _skillGroupMoveAnchor.transform.localPosition = Vector3.zero;

            _targetGroup.gameObject.SetActive(false);
            _targetGroupMoveAnchor.transform.localPosition = Vector3.zero;

            _selectedSkillInfo.HideImmediate();

            var allyTexture = _characterTexturePanel.AllyTexture;

            allyTexture.SetVisibility(true);
        }

        public IEnumerator ShowEnemyTurn(BattleCharacterInfo character, int skillIndex)
        {
            _bg.alpha = 0.0f;

            _skillGroup.gameObject.SetActive(false);
            _skillGroupMoveAnchor.transform.localPosition = Vector3.zero;

            _targetGroup.gameObject.SetActive(false);
            _targetGroupMoveAnchor.transform.localPosition = Vector3.zero;

            _selectedSkillInfo.HideImmediate();

            DOTween.To(() => _bg.alpha, alpha => _bg.alpha = alpha, 1.0f, 4 / _SAMPLS).SetEase(Ease.Linear);

            // The fade-out starts at frame 15 (1.25 s), long after the 0.333 s fade-in has ended,
            // so the two tweens never drive the background alpha at the same time. It is fully
            // transparent at about 1.583 s.
            DOTween.To(() => _bg.alpha, alpha => _bg.alpha = alpha, 0.0f, 4 / _SAMPLS)
                .SetEase(Ease.Linear)
                .SetDelay(15f / _SAMPLS);

            var enemyTexture = _characterTexturePanel.EnemyTexture;

            var pos = enemyTexture.transform.localPosition;
            // The cut-in gets the enemy texture's position mirrored on X, e.g. a local x of 200
            // becomes -200.
            pos.x = -pos.x;

            enemyTexture.SetVisibility(false);
            _turnCutin.ApplyCyber2D(character.modelPartsInfo.shaderType);
            yield return StartCoroutine(_turnCutin.Play(character.GetSkillName(skillIndex), character.isUser, enemyTexture.MainTexture, pos));
            _turnCutin.Hide();
            enemyTexture.SetVisibility(true);
        }


        /// <summary>
        /// Starts with the skill group visible at rest and the target group hidden 30 units below.
        /// From frame 1 (about 0.083 s), over 3 frames (0.25 s), the skill group fades out while
        /// rising to 30 and the target group fades in while rising to 0. The whole sequence ends at
        /// about 0.333 s.
        /// </summary>
        public YieldInstruction ShowTargetGroup()
        {
            _skillGroupMoveAnchor.transform.localPosition = Vector3.zero;
            _targetGroupMoveAnchor.transform.localPosition = new Vector3(0, -30, 0);

            _skillGroup.alpha = 1.0f;
            _targetGroup.alpha = 0.0f;

            _skillGroup.gameObject.SetActive(true);
            _targetGroup.gameObject.SetActive(false);

            _selectedSkillInfo.HideImmediate();

            // Completes any tweens targeted at the skill group before the new sequence takes over
            // its alpha and position.
            _skillGroup.DOKill(true);

            var sa = DOTween.Sequence().SetTargetAndReleaseAction(_targetGroup);

            sa.InsertCallback(1.0f / _SAMPLS, _selectedSkillInfo.Show);
            sa.InsertCallback(1.0f / _SAMPLS, () => _targetGroup.gameObject.SetActive(true));
            sa.Insert(1.0f / _SAMPLS,
                DOTween.To(() => _skillGroup.alpha, alpha => _skillGroup.alpha = alpha, 0.0f, 3.0f / _SAMPLS).SetEase(Ease.InOutCirc));

            sa.Insert(1.0f / _SAMPLS,
                DOTween.To(() => _targetGroup.alpha, alpha => _targetGroup.alpha = alpha, 1.0f, 3.0f / _SAMPLS).SetEase(Ease.InOutCirc));

            sa.Insert(1.0f / _SAMPLS,
                _skillGroupMoveAnchor.transform.DOLocalMoveY(30, 3.0f / _SAMPLS));

            sa.Insert(1.0f / _SAMPLS,
                _targetGroupMoveAnchor.transform.DOLocalMoveY(0, 3.0f / _SAMPLS));

            // AppendCallback runs after the last inserted tween, so the skill group is deactivated
            // only once it is fully faded.
            sa.AppendCallback(() => _skillGroup.gameObject.SetActive(false));

            sa.Play();
            return sa.WaitForCompletion();
        }

        /// <summary>
        /// Mirror of ShowTargetGroup: the skill group drops from 30 to 0 and fades in while the
        /// target group sinks to -30 and fades out. The selected-skill panel stays hidden.
        /// </summary>
        public YieldInstruction ShowSkillGroup()
        {
            _skillGroupMoveAnchor.transform.localPosition = new Vector3(0, 30, 0);
            _targetGroupMoveAnchor.transform.localPosition = Vector3.zero;

            _skillGroup.alpha = 0.0f;
            _targetGroup.alpha = 1.0f;

            _skillGroup.gameObject.SetActive(false);
            _targetGroup.gameObject.SetActive(true);

            _selectedSkillInfo.HideImmediate();

            _targetGroup.DOKill(true);

            var sa = DOTween.Sequence().SetTargetAndReleaseAction(_skillGroup);

            sa.InsertCallback(1.0f / _SAMPLS, () => _skillGroup.gameObject.SetActive(true));
            sa.Insert(1.0f / _SAMPLS,
                DOTween.To(() => _skillGroup.alpha, alpha => _skillGroup.alpha = alpha, 1.0f, 3.0f / _SAMPLS).SetEase(Ease.InOutCirc));

            sa.Insert(1.0f / _SAMPLS,
                DOTween.To(() => _targetGroup.alpha, alpha => _targetGroup.alpha = alpha, 0.0f, 3.0f / _SAMPLS).SetEase(Ease.InOutCirc));

            sa.Insert(1.0f / _SAMPLS,
                _skillGroupMoveAnchor.transform.DOLocalMoveY(0, 3.0f / _SAMPLS));

            sa.Insert(1.0f / _SAMPLS,
                _targetGroupMoveAnchor.transform.DOLocalMoveY(-30, 3.0f / _SAMPLS));

            sa.AppendCallback(() => _targetGroup.gameObject.SetActive(false));

            sa.Play();
            return sa.WaitForCompletion();
        }
    }
}

/*
 * Runs the user's part of a battle turn. When a character comes up, it either opens the skill and
 * target panels or, under auto mode, commits the AI choice directly. The _skillEnable flag gates
 * the UI callbacks between opening the panels and committing a command through SelectUserCommand,
 * which clears the flag, resets model colours and hides the panel. Picking or resetting a skill
 * tints enemy models grey when that skill can't target them.
 */
using System.Collections.Generic;

using UnityEngine;

using DG.Tweening;

using TalsaRa;
using TalsaRa.InvokeExtension;

namespace Game
{
	public class BattleUserPlayer : BattlePlayerBase
	{
		//ユーザーの行動選択遅延値
		float _autoStartTime = float.MinValue;

		//スキルパネル
		private BattleUISkillGroup _uiSkill;

		//メインパネル
		private BattleUIMainPanel _mainPanel;

        //スキル選択が有効か
		private bool _skillEnable;


		#region monobehavior method
		/// <summary>
		/// With auto mode on while the panel is open, the pick is made here once _autoStartTime has
		/// passed. SelectUserCommand clears _skillEnable, so this fires once per opened panel.
		/// _autoStartTime starts at float.MinValue and is set only on the first turn, so on other
		/// turns this check passes at once.
		/// </summary>
		private void Update()
		{
            if(_skillEnable && BattleManager.Instance.isAuto && _autoStartTime < Time.unscaledTime)
            {
                _battleInfo.executeInfo.userPlayingInfo.AutoAttack();
                SelectUserCommand(aiResult.skillIndex, aiResult.targetIndex);
            }
		}
		#endregion

		#region functional method
		public override void OnInitialize()
		{
			_uiSkill = BattleUIManager.Instance.GetCharacterPanel().GetSkillPanel();
			_mainPanel = BattleUIManager.Instance.GetMainPanel();

			//メインパネルを初期化
			_mainPanel.Initialize ();
			_mainPanel.GetSkillGroup ().Initialize (OnSkillSelect, OnResetSkill);
			_mainPanel.GetTargetGroup ().Initialize (OnCharacterSelect);
			_mainPanel.GetTargetGroup ().gameObject.SetActive (false);
		}

		public override void OnStartWave(BattleWave wave)
		{
			this._targetingOverrider = wave.AutoTargeting;
		}

		public override void RegisterUIInput(BattleWave wave)
		{
			var panel = wave.GetCharacterPanel();
			panel.UnRegisterPress(OnCharacterSelect);
			panel.RegisterPress(OnCharacterSelect);
			panel.UnRegisterSubPress(OnCharacterSelectOnSubButton);
			panel.RegisterSubPress(OnCharacterSelectOnSubButton);
		}

		/// <summary>
		/// The first turn always opens the panel, even under auto, and sets a one-second unscaled
		/// delay: a character selected at time 10.0 is auto-picked by Update no earlier than 11.0.
		/// On later turns, auto mode commits straight through SelectCommand, skipping the UI and
		/// the colour reset.
		/// </summary>
		protected override void OnSelect(BattleCharacterInfo character)
		{
			bool isFirstTurn = (_battleInfo != null) && (_battleInfo.executeInfo != null) && (_battleInfo.executeInfo.turnCount == 0);
			if (isFirstTurn)
			{
				//開始ウエイを有効にセット
				_autoStartTime = Time.unscaledTime + 1.0f;
			}

			//オート時の遅延判定
			if (BattleManager.Instance.isAuto && !isFirstTurn)
			{
				//オート選択のみ実行
				_battleInfo.executeInfo.userPlayingInfo.AutoAttack ();
				SelectCommand (aiResult.skillIndex, aiResult.targetIndex);
			}
			else
			{
				_mainPanel.GetSkillGroup().UpdateButton (character.skills);
				_mainPanel.HideHeader ();
				_mainPanel.PlayAlly (character);
				_skillEnable = true;

			}
		}

		/// <summary>
		/// Candidates come from enemy or ally group 0, according to the skill's target group. All
		/// allies fade to white over 0.2 seconds; each enemy fades to white or to half grey
		/// depending on whether this skill may target it.
		/// </summary>
		void OnSkillSelect(BattleCharacterSkillInfo skill)
		{
			if (!_skillEnable)
			{
				return; // Sometimes they callback even after turn finished.
			}

			List<BattleCharacterInfo> targets = null;
			if (skill.target == GameEnum.BattleTargetGroup.ENEMY)
			{
				targets = this._battleInfo.executeInfo.GetEnemyCharacter(0);
			}
			else
			{
				targets = this._battleInfo.executeInfo.GetAllyCharacter(0);
			}
			_mainPanel.SwitchTarget(targets, skill);
			BattleUIManager.Instance.GetCharacterPanel ().SetActiveMode (skill);

			var allies = this._battleInfo.executeInfo.GetAllyCharacter(0);
			foreach (var target in allies)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(target);
                DoCharacterWhite(model);
            }

            var enemies = this._battleInfo.executeInfo.GetEnemyCharacter(0);
			foreach (var target in enemies)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(target);
                
                if (AttachEffectManager.CanSelectSkillTarget(target, skill))
                {
					DoCharacterWhite(model);
                }
                else
                {
					DoCharacterBlack(model);
                }
			}
		}

		/// <summary>
		/// Shows only characters that are not dead, then reapplies the tint for the skill still
		/// selected in the skill panel.
		/// </summary>
		public void OnResetSkill()
		{
            var skill = _uiSkill.selectedSkill;
            BattleUIManager.Instance.GetCharacterPanel ().SetActiveMode (skill);
			BattleUIManager.Instance.GetCharacterPanel ().SetVisibility (true, (BattleCharacterInfo c) => {return !c.isDie;}, false);

			var allies = this._battleInfo.executeInfo.GetAllyCharacter(0);
			foreach (var target in allies)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(target);
                DoCharacterWhite(model);
            }

            var enemies = this._battleInfo.executeInfo.GetEnemyCharacter(0);
			foreach (var target in enemies)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(target);

                if (AttachEffectManager.CanSelectSkillTarget(target, skill))
				{
					DoCharacterWhite(model);
                }
                else
                {
					DoCharacterBlack(model);
                }
			}
		}

		private void DoCharacterBlack(CharacterModelController character)
		{
			DOTween.To(() => character.color,
						( val ) => character.color = val,
						new Color(0.5f, 0.5f, 0.5f, 1.0f),
						0.2f);
		}

		private void DoCharacterWhite(CharacterModelController character)
		{
			DOTween.To(() => character.color,
						( val ) => character.color = val,
						new Color(1f, 1f, 1f, 1.0f),
						0.2f);
		}

		/// <summary>
		/// Ignored unless the panel is open and the selected skill can be used; the committed skill
		/// index is the panel's current selection.
		/// </summary>
		void OnCharacterSelect(BattleCharacterInfo target)
		{
			if (!_skillEnable)
			{
				return;
			}
            if(!_uiSkill.selectedSkill.canUseSkill)
            {
                return;
            }
			SelectUserCommand(_uiSkill.selectedIndex, target.index);
		}

		/// <summary>
		/// Not gated by _skillEnable, so the targeting override can change outside command
		/// selection.
		/// </summary>
		void OnCharacterSelectOnSubButton(BattleCharacterInfo target)
		{
			_targetingOverrider.OnSelectTargeting(target);
			BattleUIManager.Instance.Targeting.UpdateTargeting(this._targetingOverrider);
		}

		/// <summary>
		/// Colours are set directly instead of tweened. _skillEnable is cleared before
		/// SelectCommand so that callbacks arriving afterwards are dropped.
		/// </summary>
		private void SelectUserCommand(int skillIndex, int targetIndex)
		{
			foreach (var character in this._battleInfo.executeInfo.characters)
			{
				var model = BattleCharacterModelManager.Instance.GetModel(character);
				model.addColor = Color.black;
				model.color = Color.white;
			}

			this._skillEnable = false;
			SelectCommand (skillIndex, targetIndex);
			this._mainPanel.Hide ();
		}

		void OnDestroy()
		{
			if(this._uiSkill != null)
			{
				Destroy(_uiSkill.gameObject);
			}
		}
		#endregion
	}
}

/*
 * Builds a test skill from debug UI controls. Start wires the target, effect-target, debuff and
 * execute buttons and creates the skill data once. The button handlers keep the chosen target
 * group, effect target and debuff sign in fields. OnExec converts slider and popup values into an
 * effect, appends it, rewrites the name and description, and invokes the callback set by
 * EndAction. Because the data is created only once, each execution adds one more effect to the
 * same skill.
 */
using Game;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillGroup : MonoBehaviour
{
	#region Member

	[SerializeField]
	DalnomexButtonBase[] _targetButtons;
	[SerializeField]
	DalnomexButtonBase[] _effectTargetButtons;
	[SerializeField]
	DalnomexButtonBase _effectTypeButton;
	[SerializeField]
	UILabel _effectTypeLabel;
	[SerializeField]
	UIScrollBar _valueScrollBar;
	[SerializeField]
	UIScrollBar _turnScrollBar;
	[SerializeField]
	UILabel _turnLabel;
	[SerializeField] 
	UIPopupList _rankPopupList;
	[SerializeField]
	UIScrollBar _probabilityBar;
	[SerializeField]
	UILabel _probabilityLabel;
	[SerializeField]
	DalnomexButtonBase _executeButton;
	[SerializeField]
	DalnomexButtonBase _debuffCheckBox;

	BattleCharacterSkillData _data;

	BattleWave _wave;

	System.Action _onEnd;

	#endregion

	// ターゲット
	GameEnum.BattleTargetGroup _target = GameEnum.BattleTargetGroup.ENEMY;
	// 効果ターゲット
	GameEnum.BattleTargetType _effectTarget = GameEnum.BattleTargetType.ONE;
	// スキルの種類
	string _type = "Attack";

	// デバフ倍率
	int _debuffMul = 1;
	
	#region Property

	#endregion

	public void EndAction(System.Action act)
	{
		_onEnd = act;
	}

	void Start()
	{
		_wave = BattleManager.Instance.GetComponent<BattleWave>();
		_turnScrollBar.onDragFinished += OnTurnValueChanged;

		for (int i = 0; i < _targetButtons.Length; i++)
		{
			// for 文つかうとクロージャに正しく値が渡ってくれないようだから、 迂回して proxy を用意しよう
			int index = i;
			_targetButtons[i].onClick = () => { TargetGroupAction(index); };
		}

		for (int i = 0; i < _effectTargetButtons.Length; i++)
		{
			int index = i;
			_effectTargetButtons[i].onClick = (() => { EffectTargetGroupAction(index); });
		}

		_debuffCheckBox.onClick = () =>
		{
			// Toggles between 1 and -1. The sign multiplies the effect value in OnExec, and the
			// sprite shows the current state.
			_debuffMul *= -1;
			_debuffCheckBox.GetComponent<UISprite>().spriteName = (_debuffMul >= 0) ? "btn_sub_g" : "btn_sub_b";
		};

		_executeButton.onClick = OnExec;
		_effectTypeLabel.text = Game.AttachEffect.AttachEffectType.ATK.ToString();

		CreateCharacterSkillData();
	}

	public void OnExec()
	{
		// 効果データ作成
		var effectData = new Game.BattleCharacterSkillEffectData();

		effectData.type			 = _effectTypeLabel.text;
		effectData.target        = _effectTarget;
		// Casts truncate: a slider at 0.456 gives 45, or -45 with debuff on. A turn slider at 0.37
		// gives 3.
		effectData.value         = (int)(_valueScrollBar.value * 100) * _debuffMul;
		effectData.rank          = StringToEffectRank(_rankPopupList.value);
		effectData.turn          = (int)(_turnScrollBar.value * 10);
		effectData.probability   = (int)(_probabilityBar.value * 100);
		effectData.isMainGroup   = true;

		// Target is overwritten on each execution, but earlier effects stay in the list.
		_data.target = _target;
		_data.effects.Add(effectData);

		// スキルデータ 
		_data.name = "Test : " + _effectTypeLabel.text;
		StringBuilder sb = new StringBuilder();
		sb.Append("[Target:" + _target.ToString() + "]");
		sb.Append("[EffectTarget:" + _effectTarget.ToString() + "]");
		sb.Append("[Value:" + effectData.value.ToString() + "]");
		sb.Append("[Turn:" + effectData.turn.ToString() + "]");
		sb.Append("[Probability:").Append(effectData.probability).Append("]");
		_data.description = sb.ToString();

		TalsaRa.InvokeExtension.InvocationHelper.InvokeSafe(_onEnd);
	}

	void CreateCharacterSkillData()
	{
		_data = new BattleCharacterSkillData();

		_data.skillId			= "DebugSkill___";
		_data.name				= string.Empty;
		_data.description		= string.Empty;
		_data.type				= GameEnum.BattleSkillType.ACTIVE;
		_data.target			= _target;
		_data.coolDown			= 1;
		_data.resourceId		= "mot_bat_miy_attack-01_in";
		_data.iconResourceId	= "ico_skill_kari_01";

		_data.effects			= new List<BattleCharacterSkillEffectData>();
	}

	void TargetGroupAction(int index)
	{
		// Button index i stands for the enum member whose value is i + 1. Clicking the already
		// selected button does nothing.
		if ((int)_target - 1 == index)
		{
			return;
		}

		// Sprites are swapped before the enum lookup. If no member matches index + 1, the
		// highlight moves but _target stays unchanged.
		_targetButtons[index].GetComponent<UISprite>().spriteName = "btn_sub_b";
		_targetButtons[(int)_target - 1].GetComponent<UISprite>().spriteName = "btn_sub_g";

		foreach (GameEnum.BattleTargetGroup value in System.Enum.GetValues(typeof(GameEnum.BattleTargetGroup)))
		{
			if (index == (int)value - 1)
			{
				_target = value;
			}
		}

		Debug.Log("Target : " + _target.ToString());
	}

	void EffectTargetGroupAction(int index)
	{
		// Uses the same one-based mapping as the target buttons.
		if ((int)_effectTarget - 1 == index)
		{
			return;

		}

		_effectTargetButtons[index].GetComponent<UISprite>().spriteName = "btn_sub_b";
		_effectTargetButtons[(int)_effectTarget - 1].GetComponent<UISprite>().spriteName = "btn_sub_g";

		foreach (GameEnum.BattleTargetType value in System.Enum.GetValues(typeof(GameEnum.BattleTargetType)))
		{
			if (index == (int)value - 1)
			{
				_effectTarget = value;
			}
		}

		Debug.Log("EffectTarget : " + _effectTarget.ToString());
	}

	public void OnSubmitTypeInput()
	{
		_type = UIInput.current.value;
		Debug.Log("Type : " + _type);
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	void OnTurnValueChanged()
	{
		// Shows the raw product, e.g. 3.7, while OnExec truncates it to 3. It updates only when a
		// drag finishes.
		_turnLabel.text = string.Empty + _turnScrollBar.value * 10;
	}

	int StringToEffectRank(string str)
	{
		// The prefix check ignores case, but the number is read from the original string. "up_2"
		// gives 2, "DOWN_3" gives -3, "UP_x" gives 1, "DOWN_x" gives -1, and any other text gives
		// 1.
		if (str.ToUpper().StartsWith("UP_"))
		{
			int rank = 1;
			// 数値が不正なとき
			if (!int.TryParse(str.Substring("UP_".Length), out rank)) 
			{
				return 1;
			}

			return rank;
		}
		else if (str.ToUpper().StartsWith("DOWN_"))
		{
			int rank = 1;

			// 数値が不正なとき
			if (!int.TryParse(str.Substring("DOWN_".Length), out rank))
			{
				return -1;
			}

			// down1はランク1下がるだから負に直してあげよう
			return rank * -1;
		}  
		else
		{
			return 1;
		}
	}
}

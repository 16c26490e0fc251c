/*
 * Shows a battle character's name, total health, attack and defense, and main speed, dexterity and
 * evasion in labels. The buff label lists every attached effect. Start caches the BattleWave
 * component from BattleManager.
 */
using Game;
using System.Linq;
using System.Text;
using UnityEngine;

public class StatusGroup : MonoBehaviour
{
	#region definition
	#endregion

	#region Member

	[SerializeField]
	UILabel _name;
	[SerializeField]
	UILabel _hp;
	[SerializeField]
	UILabel _str;
	[SerializeField]
	UILabel _def;
	[SerializeField]
	UILabel _spd;
	[SerializeField]
	UILabel _dex;
	[SerializeField]
	UILabel _eva;
	[SerializeField]
	UILabel _buff;

	BattleWave _wave;

	#endregion
	#region Property
	#endregion

	void Start()
	{
		_wave = BattleManager.Instance.GetComponent<BattleWave>();
	}

	void SetCharacterInfo(BattleCharacterInfo info)
	{
		_name.text = info.name;
		_hp.text = info.totalHealth.ToString();
		_str.text = info.totalAttack.ToString();
		_def.text = info.totalDefense.ToString();
		_spd.text = info.mainSpeed.ToString();
		_dex.text = info.mainDexterity.ToString();
		_eva.text = info.mainEvasion.ToString();

		StringBuilder sb = new StringBuilder();
		foreach (Game.AttachEffect.AttachEffectBase effect in info.attachEffects)
		{
			// Type.ToString gives the namespace-qualified type name, so each effect appears as a
			// bracketed full type name. With no effects, the label is empty.
			sb.Append("[" + effect.GetType().ToString() + "]");
		}
		_buff.text = sb.ToString();
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}

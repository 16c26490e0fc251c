/*
 * Holds the labels and arena icon rows of a recovery confirmation window and writes values into
 * them through write-only properties. Create picks the arena or stamina prefab by shop type,
 * attaches it to the parent and records the type, which later selects the localized texts. Each
 * property setter skips a field left unassigned.
 */
using UnityEngine;
using TalsaRa;

/// <summary>コンテンツ内容</summary>
public class RecoverContent : MonoBehaviourExtend
{
	/// <summary>回復前のスタミナ</summary>
	[SerializeField]
	private UILabel _labelEnergyBefore;
	/// <summary>回復後のスタミナ</summary>
	[SerializeField]
	private UILabel _labelEnergyAfter;
	/// <summary>保持クオーツの消費前</summary>
	[SerializeField]
	private UILabel _labelQuartzBefore;
	/// <summary>保持クオーツの消費後</summary>
	[SerializeField]
	private UILabel _labelQuartzAfter;
	/// <summary>説明文</summary>
	[SerializeField]
	private UILabel _labelNoti;
	/// <summary>警告文</summary>
	[SerializeField]
	private UILabel _labelMessage;
	/// <summary>アリーナ挑戦可能状態（回復前）</summary>
	[SerializeField]
	private ArenaEnergyBox _arenaEnergyBefore;
	/// <summary>アリーナ挑戦可能状態（回復後）</summary>
	[SerializeField]
	private ArenaEnergyBox _arenaEnergyAfter;

	/// <summary>
	/// Until SetShopType runs this holds the enum's default value, which selects the energy texts
	/// unless that default is RECOVER_ARENA.
	/// </summary>
	GameEnum.ShopType _type;

	/// <summary>回復前のスタミナ</summary>
	public string EnergyBefore {
		set {
			if (this._labelEnergyBefore != null) {
				this._labelEnergyBefore.text = value;
			}
		}
	}
	
	/// <summary>回復後のスタミナ</summary>
	public string EnergyAfter {
		set {
			if (this._labelEnergyAfter != null) {
				this._labelEnergyAfter.text = value;
			}
		}
	}

	/// <summary>アリーナ挑戦可能状態（回復前）</summary>
	public int ArenaEnergyBefore {
		set {
			if (this._arenaEnergyBefore != null) {
				this._arenaEnergyBefore.SetArenaEnergy(value);
			}
		}
	}

	/// <summary>アリーナ挑戦可能状態（回復後）</summary>
	public int ArenaEnergyAfter {
		set {
			if (this._arenaEnergyAfter != null) {
				this._arenaEnergyAfter.SetArenaEnergy(value);
			}
		}
	}
	
	/// <summary>保持クオーツの消費前</summary>
	public string QuartzBefore {
		set {
			if (this._labelQuartzBefore != null) {
				this._labelQuartzBefore.text = value;
			}
		}
	}
	
	/// <summary>保持クオーツの消費後</summary>
	public string QuartzAfter {
		set {
			if (this._labelQuartzAfter != null) {
				this._labelQuartzAfter.text = value;
			}
		}
	}

	/// <summary>価格変更</summary>
	public int PriceMessage {
		// The price is inserted into the arena or energy notice text chosen by _type, so the type
		// must be set first.
		set {
			if (_labelNoti != null)
			{
				if (_type == GameEnum.ShopType.RECOVER_ARENA)
				{
					_labelNoti.text = Localize.Get("shop.recover_arena.message1", value);
				}
				else
				{
					_labelNoti.text = Localize.Get("shop.recover_energy.message1", value);
				}
			}
		}
	}

	/// <summary>生成</summary>
	public static RecoverContent Create(GameObject parent, GameEnum.ShopType type) {
		//コンテンツ内容を生成
		string prefabPath = type == GameEnum.ShopType.RECOVER_ARENA ? "Prefabs/Window/RecoverArena/RecoverArenaContent" : "Prefabs/Window/RecoverStamina/RecoverContent";
		RecoverContent instance = Instantiate(Resources.Load<RecoverContent>(prefabPath));
				
		//親に追加
		instance.MoveParentWithLocalTransform(parent);
		instance.SetLayer(parent.layer);
		// Setting the type inside Create means properties set on the returned instance already see
		// it.
		instance.SetShopType(type);
		return instance;
	}
	
	/// <summary>タイプ設定</summary>
	public void SetShopType(GameEnum.ShopType type) {
		_type = type;
	}
	
	/// <summary>クオーツ警告設定</summary>
	public void SetQuartzMessage(bool isEnough = true) {
		// An enough balance shows the type's normal notice; a shortage shows the shortage text and
		// paints the after-balance label in the danger colour.
		if(isEnough) {
			if (_type == GameEnum.ShopType.RECOVER_ARENA)
			{
				_labelMessage.text = Localize.Get("shop.recover_arena.message2");
			}
			else
			{
				_labelMessage.text = Localize.Get("shop.recover_energy.message2");
			}
		} else {
			_labelMessage.text = Localize.Get("gacha_top.quartz_shortage.message");
			DalnomexLabelColor.UpdateLabelColor(_labelQuartzAfter, DalnomexLabelColor.ColorType.DANGER_PINK1_NUM, false);
		}
	}
}

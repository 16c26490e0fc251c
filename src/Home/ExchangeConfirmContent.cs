/*
 * Lays out the body of an exchange confirmation for one of several exchange types. SetInfo shows
 * the exchanged item and turns on the cost group matching the type. It then hands the cost rows to
 * SetMaterial, SetItem or SetPoint. Each cost is the per-exchange quantity multiplied by
 * dto.count, shown next to the stock held.
 */
using UnityEngine;

namespace Home
{
	public class ExchangeConfirmContent : TalsaRa.MonoBehaviourExtend 
	{
		[SerializeField] private ExchangeItemObject _itemObject;

		[SerializeField] private ExchangeMaterialConfirmObject[] _materialObjects;
		[SerializeField] private GameObject _materialGroup;

		[SerializeField] private GameObject _exchangeItemGroup;
		[SerializeField] private GameObject _pointGroup;

		[SerializeField] private ExchangeLunaConfirmObject _pointObject;
		[SerializeField] private ExchangeItemConfirmObject _exchangeItemObject;

		[SerializeField] private UISprite _lunaIconSprite;
		[SerializeField] private UISprite _coinIconSprite;

		public static ExchangeConfirmContent Create(GameObject parent)
		{
			// Load returns an Object, so the instance is cast to GameObject and the component is
			// fetched from it.
			var obj = Instantiate(Resources.Load("Prefabs/Window/ExchangeConfirmContent")) as GameObject;
			var cont = obj.GetComponent<ExchangeConfirmContent>();
			cont.MoveParentWithLocalTransform(parent);
			cont.SetLayer(parent.layer);
			return cont;
		}
		
		public void SetInfo(Network.ExchangeListInfo info, ExchangeItemObjectDto dto, GameEnum.ExchangeType exchangeType)
		{
			_itemObject.Setup(dto);

			// At most one of the three cost groups is active; a type other than EVENT, ITEM, LUNA
			// or SELL_POINT leaves all three hidden.
			_materialGroup.SetActive(exchangeType == GameEnum.ExchangeType.EVENT);
			_exchangeItemGroup.SetActive(exchangeType == GameEnum.ExchangeType.ITEM);
			_pointGroup.SetActive(exchangeType == GameEnum.ExchangeType.LUNA || exchangeType == GameEnum.ExchangeType.SELL_POINT);

			//コインorルナの場合
			if (exchangeType == GameEnum.ExchangeType.LUNA || exchangeType == GameEnum.ExchangeType.SELL_POINT)
			{
				// Luna and coin costs share the point group and differ only in which icon sprite
				// is enabled.
				_lunaIconSprite.enabled = exchangeType == GameEnum.ExchangeType.LUNA;
				_coinIconSprite.enabled = exchangeType == GameEnum.ExchangeType.SELL_POINT;

				_itemObject.SetLocalPositionY(59.6f);
				SetPoint(info, dto);
			}
			else if (exchangeType == GameEnum.ExchangeType.EVENT)
			{
				// The event layout places the item at a different height from the other layouts.
				_itemObject.SetLocalPositionY(106.1f);
				SetMaterial(info, dto);
			}
			else
			{
				// Any type that is neither a point type nor EVENT goes through the item path.
				_itemObject.SetLocalPositionY(59.6f);
				SetItem(info, dto);
			}
		}

		private void SetMaterial(Network.ExchangeListInfo info, ExchangeItemObjectDto dto)
		{
			// The slot count is fixed by the prefab: surplus slots are hidden, and materials
			// beyond the slot count are not shown.
			for (int i = 0; i < _materialObjects.Length; i++)
			{
				if (i < info.materials.Count)
				{
					var material = DalnomexDataManager.GetMaster().GetMaterialInfo(info.materials[i].exchangeMaterialId);
					// A material missing from master data hides its slot.
					if (material != null)
					{
						_materialObjects[i].SetActive(true);
						// Required amount example: 3 per exchange with a count of 4 gives 12.
						_materialObjects[i].Setup(material.name, material.exchangeMaterialId, info.materials[i].stock, info.materials[i].quantity * dto.count);	
					}
					else _materialObjects[i].SetActive(false);
				}
				else 
				{
					_materialObjects[i].SetActive(false);
				}
			}
		}

		private void SetItem(Network.ExchangeListInfo info, ExchangeItemObjectDto dto)
		{
			// Item and point costs read only the first material entry.
			var amount = info.materials[0].quantity * dto.count;
			_exchangeItemObject.SetNum(info.materials[0].stock, amount);
			_exchangeItemObject.SetIcon(info.materials[0].itemId);
		}

		private void SetPoint(Network.ExchangeListInfo info, ExchangeItemObjectDto dto)
		{
			var amount = info.materials[0].quantity * dto.count;
			_pointObject.SetNum(info.materials[0].stock, amount);
		}
	}
}

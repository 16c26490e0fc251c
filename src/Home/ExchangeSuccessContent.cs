/*
 * Body of the exchange-success window. It shows the received item, picks either card-specific or
 * general success wording, and can expand a notice area.
 */
using UnityEngine;

namespace Home
{
	public class ExchangeSuccessContent : TalsaRa.MonoBehaviourExtend 
	{
		[SerializeField] private ExchangeItemObject _itemObject;
		[SerializeField] private UILabel _notiLabel;
		[SerializeField] private UIWidget _notiWidget;
		[SerializeField] private UILabel _successTextLabel;

		public static ExchangeSuccessContent Create(GameObject parent)
		{
			var obj = Instantiate(Resources.Load("Prefabs/Window/ExchangeSuccessContent")) as GameObject;
			var cont = obj.GetComponent<ExchangeSuccessContent>();
			cont.MoveParentWithLocalTransform(parent);
			cont.SetLayer(parent.layer);
			return cont;
		}

		public void SetInfo(ExchangeItemObjectDto dto)
		{
			_itemObject.Setup(dto);

			// A reward whose normal part contains a card gets the card wording; any other reward
			// gets the general text.
			if (dto.reward.normal.card != null)
			{
				_successTextLabel.text = Localize.Get("exchange.window.success.card.text");
			}
			else
			{
				_successTextLabel.text = Localize.Get("exchange.window.success.text");
			}
		}

		public void SetNotiActive(bool active)
		{
			_notiLabel.enabled = active;
			// The notice widget is 70 high when its label is shown and 14 when hidden.
			_notiWidget.height = active ? 70 : 14;
		}
	}
}

/*
 * Character list for the favorite picker: cells use the intimacy view plus a favorite number
 * panel, and a decided character id is forwarded to _onDecideChara when it is set.
 */
using Network;
using TalsaRa;
using UnityEngine;

namespace Home
{
	public class FavoriteCharacterSelectContent : CharacterSelectContent
	{
		protected T CreateCharacterCell<T>(Network.CharacterInfo cInfo, int number) where T : MonoBehaviourExtend, ICharacterSelectCell
		{
			T newCell = base.CreateCharacterCell<T>(cInfo, CharacterSelectCell.ViewType.INTIMACY);
			newCell.SetFavoritePanel(number);
			return newCell;
		}

		void OnButtonDecide(string charaId)
		{
			if (_onDecideChara != null)
			{
				_onDecideChara(charaId);
			}
		}
	}
}

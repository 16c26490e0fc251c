/*
 * Fills the description label with the text of the character whose id is passed in, read from
 * master data.
 */
using UnityEngine;

namespace Home.Character
{
	/// <summary>
	/// キャラクタートップのメニュービュー. キャラクターの紹介文を表示する.
	/// </summary>
	public class MenuView : CharacterViewBase
	{
		[SerializeField]
		private UILabel _description;

		public void SetCharacterInfo(string charaId)
		{
			var cinfo = DalnomexDataManager.GetMaster().GetCharacterInfo(charaId);
			_description.text = cinfo.description;
		}
	}
}

/*
 * Fills the character header. Names, team emblem and face texture come from master data; the
 * intimacy gauge and level come from the user's record for the same character id.
 */
using UnityEngine;
using TalsaRa;
using Network;

namespace Home.Storymap
{
	public class CharacterInfoView : Home.Character.CharacterViewBase
	{
		[SerializeField]
		private UISprite _charaEmblem;
		[SerializeField]
		private UILabel _charaNameJa;
		[SerializeField]
		private UILabel _charaNameEn;
		[SerializeField]
		private UILabel _intimacyLevel;
		[SerializeField]
		private UIProgressBar _intimacyGauge;
		[SerializeField]
		private TextureAssetLoader _loader;

		public CharacterInfoView()
		{
		}

		public void SetCharacterInfo(string charaId)
		{
			var cinfo = DalnomexDataManager.GetMaster().GetCharacterInfo(charaId);
			var muser = DalnomexDataManager.GetUser().GetUserCharacter(charaId);

			_charaNameJa.text = cinfo.name.ja;
			_charaNameEn.text = cinfo.name.en;
			_charaEmblem.spriteName = DalnomexResourceDefine.Image.GetTeamIcon(cinfo.team);
			_loader.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(cinfo.assetId));
			_intimacyGauge.value = muser.intimacy.progress;
			// The intimacy level is passed as the format argument of the localized label.
			_intimacyLevel.text = Localize.Get("storymap.intimacy_level", muser.intimacy.level);
		}
	}
}

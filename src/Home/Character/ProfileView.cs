/*
 * Fills one character's profile labels from master data, formatting the birthday and localising
 * blood type and constellation.
 */
using UnityEngine;

namespace Home.Character
{
	/// <summary>
	/// キャラクタートップのプロフィールビュー. CV・年齢・誕生日・身長・血液型・星座を表示する.
	/// </summary>
	public class ProfileView : CharacterViewBase
	{
		[SerializeField]
		private UILabel _cv;

		[SerializeField]
		private UILabel _age;

		[SerializeField]
		private UILabel _birthday;

		[SerializeField]
		private UILabel _height;

		[SerializeField]
		private UILabel _bloodType;

		[SerializeField]
		private UILabel _constellation;

		public void SetCharacterInfo(string charaId)
		{
			var cinfo = DalnomexDataManager.GetMaster().GetCharacterInfo(charaId);
			var profile = cinfo.profile;

			_cv.text = cinfo.cv;
			_age.text = profile.age.ToString();
			// Month and day are passed as format arguments to the localised birthday pattern.
			_birthday.text = Localize.Get("character.profile.birthday", profile.birthday.month, profile.birthday.day);
			_height.text = profile.measurements.height.ToString();
			// Keys are built from the lower-cased enum name, so each blood type and constellation
			// value needs its own localisation entry.
			_bloodType.text = Localize.Get("character.profile.blood_type." + profile.bloodType.ToString().ToLower());
			_constellation.text = Localize.Get("character.profile.constellation." + profile.constellation.ToString().ToLower());
		}
	}
}

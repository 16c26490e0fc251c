/*
 * Builds a panel from a prefab under a given parent, on the parent's layer, and fills its two
 * labels with localized text about generating a device link token. Create calls _Initialize right
 * after instantiation, so the labels already hold text when the caller receives the content.
 */
using TalsaRa;
using UnityEngine;
using Loading;
using Dalnomex;

public class MigrationConfirmDeviceLinkTokenGenerationContent : MonoBehaviourExtend
{
		#region define
		private const string _PREFAB_PATH = 
				"Prefabs/Window/Migration/MigrationConfirmDeviceLinkTokenGenerationContent";
		#endregion

		#region property
		[SerializeField]
		private UILabel _message1Txt;
		[SerializeField]
		private UILabel _message2Txt;
		#endregion

		#region create
		public static MigrationConfirmDeviceLinkTokenGenerationContent Create(GameObject parent)
		{
				var prefab = Resources.Load<MigrationConfirmDeviceLinkTokenGenerationContent>(_PREFAB_PATH);
				var content = Instantiate<MigrationConfirmDeviceLinkTokenGenerationContent>(prefab);
				// The new object's own gameObject is attached as a child of parent with its local
				// transform.
				content.AddChildWithLocalTransform(content.gameObject, parent);
				content.SetLayer(parent.layer);
				content._Initialize();

				return content;
		}
		#endregion

		#region private method
		private void _Initialize()
		{
				_UpdateMessage();
		}

		private void _UpdateMessage()
		{
				_message1Txt.text = Localize.Get("migration.generate_device_link_token.window.message1");
				_message2Txt.text = Localize.Get("migration.generate_device_link_token.window.message2");
		}
		#endregion
}

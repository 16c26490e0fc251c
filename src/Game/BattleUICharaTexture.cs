/*
 * Shows a character's face on a main and a back texture widget, fetched from the battle resource
 * manager singleton; a null info clears both slots and hides them.
 */
using UnityEngine;

#pragma warning disable 0649

namespace Game
{
	public class BattleUICharaTexture : MonoBehaviour
	{
		[SerializeField]
		private UITexture	_main;
		[SerializeField]
		private UITexture	_back;

		public Texture MainTexture { get { return _main.mainTexture; } }

		public void SetVisibility(bool isVisible){
			// A widget is enabled only when visibility is requested and it holds a texture, so an
			// empty slot stays hidden.
			_main.enabled = isVisible && _main.mainTexture != null;
			_back.enabled = isVisible && _back.mainTexture != null;
		}

		public void SetTexture(BattleCharacterInfo info){
			if (info == null) {
				_main.mainTexture = null;
				_back.mainTexture = null;
				SetVisibility (false);
				return;
			}

			Texture2D tex = TalsaRa.MonoBehaviourExtendSingleton<BattleResourceManager>.Instance.GetCharaFace (info);
			// Assigning textures does not enable the widgets; SetVisibility must be called
			// afterwards to show them.
			_main.mainTexture = tex;
			
			_back.mainTexture = tex;
		}
	}
}

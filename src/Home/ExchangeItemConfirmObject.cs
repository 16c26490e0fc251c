/*
 * Confirm object that adds an item icon. SetIcon shows the icon object, attaches a texture loader
 * only on first use and reuses it afterwards, then loads that item's icon.
 */
namespace Home
{
	using UnityEngine;

	public class ExchangeItemConfirmObject : ExchangeLunaConfirmObject
	{
		[SerializeField]
		private GameObject _icon;
        private TextureAssetLoader _iconLoader;

        public void SetIcon(string itemId)
		{
			_icon.SetActive(true);
			if(_iconLoader == null)
			{
                _iconLoader = _icon.AddComponent<TextureAssetLoader>();
			}
            _iconLoader.LoadAsset(DalnomexResourceDefine.Image.GetItemIcon(itemId), null);
		}
	}
}

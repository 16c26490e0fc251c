/*
 * Builds a key item thumbnail in the container with its detail window on, drawn ten depth units
 * above the parent widget and centred in the container.
 */
using UnityEngine;
using Network;

namespace Home.Event
{
    public class EventMaterialPanelKey : MonoBehaviour
    {
        [SerializeField]
        private UIWidget _thumbnailContainer;
        
        public void SetupThumbnail(string keyItemId)
        {
            var depth = this.transform.parent.GetComponent<UIWidget>().depth + 10;
            var thumbnail = DalnomexThumbnailController.Create(_thumbnailContainer.gameObject, 72);
            thumbnail.ActiveDetailWindow(true);
            thumbnail.UpdateKeyItem(keyItemId, true);
            thumbnail.SetDepthWithRoot(depth);
            thumbnail.transform.localPosition = Vector3.zero;
        }
    }
}

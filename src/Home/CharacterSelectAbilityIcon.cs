/*
 * Shows one ability slot in character selection: the ability's thumbnail when an ability is given,
 * or an empty placeholder sprite when none is.
 */
namespace Home
{
    using Network;
    using UnityEngine;

    /// <summary>
    /// キャラ選択用アビリティアイコン
    /// </summary>
    public class CharacterSelectAbilityIcon : MonoBehaviour
    {
        [SerializeField]
        private UISprite _emptySprite;

        private const int ICON_SIZE = 65;

        private const int ICON_DEPTH = 65;

        private DalnomexThumbnailController _abilityIconController;

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="info"></param>
        public void UpdateView(UserAbilityInfo info)
        {
            // The thumbnail controller is created on the first update and reused on later ones.
            // Its collider is turned off, so the icon does not react to taps.
            if (_abilityIconController == null)
            {
                _abilityIconController = DalnomexThumbnailController.Create(gameObject, ICON_SIZE);
                _abilityIconController.SetDepth(ICON_DEPTH);
                _abilityIconController.button.SetActiveCollider(false);
            }

            // When info is null, the thumbnail is hidden and the empty sprite is shown. Otherwise
            // the thumbnail is filled and the empty sprite is hidden.
            if (info != null)
            {
                _emptySprite.enabled = false;
                _abilityIconController.UpdateAbility(info);
                _abilityIconController.gameObject.SetActive(true);
            }
            else
            {
                _emptySprite.enabled = true;
                _abilityIconController.gameObject.SetActive(false);
            }
        }
    }
}

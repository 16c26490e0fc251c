/*
 * Toggle button for one character in the card filter. SetUp reads whether the user owns the
 * character, then shows either the short name and weapon icon, or a dimmed "????" entry. Outside
 * the album, an unowned character is frozen: its collider is off, and SetStatus no longer changes
 * it, so it stays deselected. Create loads the prefab from Resources, instantiates it and runs
 * SetUp.
 */
using UnityEngine;
using System;
using Network;

namespace Home.Card
{
    public class CharacterSortButton : CheckButtonBase
    {
        /// 所持キャラかどうか
        public bool haveCharacter { get; private set; }
    
        [SerializeField] private TextureAssetLoader charaThumb;     // キャラ画像
        [SerializeField] private UILabel            charaName;      // キャラ名
        [SerializeField] private UISprite           weaponIcon;     // 武器アイコン
        [SerializeField] private BoxCollider         _collider; // 当たり判定Collider

        /// 凍結フラグ
        private bool    freezeStatus = false;
        /// 画像の色を変更するカラー
        private readonly Color32 disableColor = new Color32(0, 0, 0, (byte)(255 * 0.3f));

        // アンカー情報
        public UIRect.AnchorPoint leftAnchor { get { return button.leftAnchor; } }
        public UIRect.AnchorPoint rightAnchor { get { return button.rightAnchor; } }
        public UIRect.AnchorPoint topAnchor { get { return button.topAnchor; } }
        public UIRect.AnchorPoint bottomAnchor { get { return button.bottomAnchor; } }

        // セットアップ
        public void SetUp(Network.CharacterInfo character, bool isAlbum)
        {
            haveCharacter = DalnomexDataManager.GetUser().HasCharacter(character.characterId);
            // Uses the localized short name when the key exists, otherwise the character's
            // Japanese name.
            string setString = Localize.GetOrDefault(string.Format("character.short_name.{0}", character.characterId), character.name.ja);

            // 所持している場合
            if(haveCharacter)
            {
                weaponIcon.spriteName = GameEnumExtend.GetIconName(character.weaponType);
            }
            // 持ってない場合
            else
            {
                setString = "????";
                // Set before freezing, since once frozen, SetStatus is ignored and the button
                // would keep whatever state it had.
                SetStatus(false);
                // In the album the collider stays enabled and the button is not frozen.
                _collider.enabled = isAlbum;
                weaponIcon.enabled = false;

                // 画像のカラーを変更
                charaThumb.texture.color = disableColor;

                // 凍結処理
                if(!isAlbum)
                {
                    SetFreeze();
                }
            }

            charaName.text = setString;
            // Places the label's right edge 5 pixels past its printed text width, measured from
            // its left anchor, so the label's width follows the name.
            charaName.rightAnchor.Set(charaName.leftAnchor.relative, charaName.leftAnchor.absolute + charaName.printedSize.x + 5f);
            charaThumb.LoadAsset(DalnomexResourceDefine.Image.GetCharacterIcon(character.assetId), null);
        }

        // ステータスをセットする
        public override void SetStatus(bool active)
        {
            // While frozen, calls are dropped silently, including those from the filter panel's
            // clear and set-all actions.
            if(!freezeStatus)
            {
                base.SetStatus(active);
            }
        }
        
        /// 凍結する
        private void SetFreeze()
        {
            _collider.enabled = false;
            freezeStatus = true;
        }

        // CharacterSortButtonの生成
        public static CharacterSortButton Create(Network.CharacterInfo character, bool isAlbum)
        {
            // Assumes the prefab exists at this Resources path and carries this component.
            GameObject resource = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Parts/Button/CharacterSortButton")) as GameObject;
            CharacterSortButton newObj = resource.GetComponent<CharacterSortButton> ();
            newObj.SetUp(character, isAlbum);
            return newObj;
        }
    }
}

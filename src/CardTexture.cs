/*
 * Displays a full card image with attribute, weapon, frame, story and rarity overlays. Create
 * instantiates the base prefab from Resources, hides the overlays, starts the image load and
 * attaches the card under the parent; when the load reports back, Init fills the overlays from the
 * card data and shows them. UpdateCard repeats the load and Init on an existing instance. Size and
 * depth helpers scale the card against a 640x960 base and offset every child widget's depth.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TalsaRa;


public class CardTexture : MonoBehaviourExtend
{
    public delegate void CompleteAction(bool isSuccess);

    private const int BASE_WIDTH = 640;
    private const int BASE_HEIGHT = 960;

    [SerializeField]
    private UISprite attrIcon;
    [SerializeField]
    private UISprite weponIcon;
    [SerializeField]
    private UISprite frameTop;
    [SerializeField]
    private UISprite frameBottom;
    [SerializeField]
    private UISprite storyIcon;
    [SerializeField]
    private TextureAssetLoader cardTexture;
    [SerializeField]
    private UIWidget _widget;
    [SerializeField]
    private List<UISprite> rarityIcons;

    private bool enableStoryIcon;

    /// <summary>
    /// Sets every overlay, while the getter reports only the attribute icon's alpha.
    /// </summary>
    public float uiAlpha
    {
        set {
            attrIcon.alpha = value;
            weponIcon.alpha = value;
            frameTop.alpha = value;
            frameBottom.alpha = value;
            storyIcon.alpha = value;
            rarityIcons.ForEach(st => st.alpha = value);
        }
        get {
            return attrIcon.alpha;
        }
    }

    public float cardAlpha{
        get{
            return _widget.alpha;
        }
        set{
            _widget.alpha = value;
        }
    }

    public static CardTexture Create(GameObject parent, Network.CardInfo card, CompleteAction callback)
    {
        // A null card loads the unknown-card image, and Init then keeps the overlays hidden.
        var fileName = DalnomexResourceDefine.Image.UNKNOWN_CARD_L;
        if (card != null)
        {
            fileName = DalnomexResourceDefine.Image.GetCardFull(card.cardId);
        }

        // Init runs whether or not the load succeeded; success is only passed on to callback.
        return _Create(parent, fileName, (success, result) =>
            {
                result.Init(card);
                if (callback != null)
                {
                    callback(success);
                }
            });
    }

    public void UpdateCard(Network.CardInfo card, Action completeAction) {
        var fileName = DalnomexResourceDefine.Image.UNKNOWN_CARD_L;
        if (card != null)
        {
            fileName = DalnomexResourceDefine.Image.GetCardFull(card.cardId);
        }

        EnableUI(false);
        cardTexture.tweenEnable = false;
        cardTexture.LoadAsset(fileName, success => {
            Init(card);
            if(completeAction != null) {
                completeAction();
            }
        });
    }

    static CardTexture _Create(GameObject parent, string cardFileName, Action<bool, CardTexture> completeAction)
    {
        var prefab = Resources.Load<GameObject>("Prefabs/CardTextureBase");
        var obj = Instantiate(prefab);
        var card = obj.GetComponent<CardTexture>();
        card.EnableUI(false);
        card.SetLayer(parent.layer);
        card.cardTexture.LoadAsset(cardFileName, (success) =>
            {
                if (completeAction != null)
                {
                    completeAction(success, card);
                }
            });
        card.MoveParentWithLocalTransform(parent);

        return card;
    }

    CardTexture Init(Network.CardInfo cardInfo)
    {
        if (cardInfo == null)
        {
            EnableUI(false);
            return this;
        }

        attrIcon.spriteName = GameEnumExtend.GetIconName(cardInfo.attribute, false);
        weponIcon.spriteName = GameEnumExtend.GetIconName(cardInfo.character.weaponType);
        frameTop.spriteName = GetFrameName(cardInfo, true);
        frameBottom.spriteName = GetFrameName(cardInfo, false);

        // Frame heights are taken from the newly selected atlas sprites.
        frameBottom.height = frameBottom.GetAtlasSprite().height;
        frameTop.height = frameTop.GetAtlasSprite().height;

        storyIcon.gameObject.SetActive(DalnomexDataManager.GetMaster().GetCardStoryInfo(cardInfo) != null);

        // Example: rarity 3 shows icons 0 to 2 and hides the rest.
        for (int i = 0; i < rarityIcons.Count; i++)
        {
            rarityIcons[i].gameObject.SetActive(cardInfo.rarity >= i + 1);
        }

        EnableUI(true);

        return this;
    }

    /// <summary>
    /// Example: rarity 2 top gives "frame_02_", the attribute string and "_t"; rarity 4 bottom
    /// gives "frame_04_b", as the attribute part is only added for rarity 2 or below.
    /// </summary>
    string GetFrameName(Network.CardInfo card, bool top)
    {
        string frameName = string.Format("frame_{0:D2}", card.rarity);

        if (card.rarity <= 2) {
            frameName += "_" + GameEnumExtend.GetAttributeString(card.attribute);
        }

        if (top)
        {
            frameName += "_t";
        }
        else
        {
            frameName += "_b";
        }

        return frameName;
    }

    /// <summary>
    /// Returns this for chaining.
    /// </summary>
    public CardTexture EnableUI(bool enable)
    {
        attrIcon.enabled = enable;
        weponIcon.enabled = enable;
        frameTop.enabled = enable;
        frameBottom.enabled = enable;
        storyIcon.enabled = enable;
        foreach (var star in rarityIcons)
        {
            star.enabled = enable;
        }
        return this;
    }

    public void SetSize(UIWidget widget)
    {
        SetSize(widget.width, widget.height);
    }

    /// <summary>
    /// Example: 320 by 480 gives a scale of 0.5 by 0.5.
    /// </summary>
    public void SetSize(int width, int height)
    {
        var x = width / (float)BASE_WIDTH;
        var y = height / (float)BASE_HEIGHT;
        transform.localScale = new Vector3(x, y, 1f);
    }

    /// <summary>
    /// Adds rather than sets, inactive children included, so calling twice offsets depths twice.
    /// </summary>
    public void SetDepth(int depth)
    {
        foreach (UIWidget w in GetComponentsInChildrenSafe<UIWidget>(true))
        {
            w.depth += depth;
        }
    }
}

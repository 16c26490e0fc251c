/*
 * Builds and fills a card thumbnail widget. Create instantiates the CardThumbBase prefab under a
 * parent. One of the UpdateCard or UpdateCardByAssetName overloads then sets the asset name,
 * rarity frame, attribute and weapon icons, lbIcon, lock icon and the level or number label. The
 * UserCardInfo overload delegates to the phase/level overload, which starts from the plain
 * CardInfo overload and then overrides its label, so later steps win over earlier ones. Detail
 * windows need SetWindowData first, because ShowDetailWindow returns early while no card ID is
 * stored. SetDepth shifts every descendant widget's depth for layering.
 */
using TalsaRa;
using Network;
using UnityEngine;

/// <summary>
/// カードサムネイル Controller
/// </summary>
public class CardThumbController : MonoBehaviourExtend, DalnomexThumbnailController.IThumbnailController
{
    #region 定数

    /// <summary> カードサムネイル用 テクスチャ名 </summary>
    public const string THUMB_CARD_PREFIX = "img_card_";

    #endregion

    #region メンバ

    /// <summary> 属性アイコン </summary>
    [SerializeField] UISprite attrIcon;

    /// <summary> 武器種アイコン </summary>
    [SerializeField] UISprite weponIcon;

    /// <summary> レアリティフレーム </summary>
    [SerializeField] UISprite frame;

    /// <summary> 限界突破アイコン </summary>
    [SerializeField] UISprite lbIcon;

    /// <summary> レベルテキストObject </summary>
    [SerializeField] UILabel _nomalLabel;

    /// <summary> レベルテキストObject </summary>
    [SerializeField] UILabel _maxLabel;

    /// <summary> ロック アイコン </summary>
    [SerializeField]
    UISprite _lockedIcon;

    /// <summary>ウィジェット。</summary>
    [SerializeField]
    private UIWidget _widget;

    /// <summary> 詳細画面 root GameObject </summary>
    GameObject _uiRootGo = null;

    /// <summary>カードID。</summary>
    private string _cardId;

    /// <summary>カード名。</summary>
    private string _cardName;

    #endregion

    #region プロパティ

    /// <summary> アセット名 </summary>
    public string assetName { get; private set; }

    /// <summary> 詳細画面 root GameObject </summary>
    private GameObject uiRootGo
    {
        get
        {
            // The lookup result is cached once found. While the lookup yields null, or the cached
            // object compares equal to null under Unity's equality after being destroyed, each
            // access searches again.
            if (_uiRootGo == null)
            {
                // コモンUIコンポでRoot捜索
                _uiRootGo = ScreenManager.GetUIRootObject();
            }
            return _uiRootGo;
        }
    }

    #endregion

    #region インスタンス生成関数

    /// <summary>
    /// インスタンスを生成する.
    /// </summary>
    public static CardThumbController Create(GameObject parent)
    {
        // The prefab is loaded from Resources on every call, and the instantiated copy, not the
        // prefab, is the one moved under the parent.
        GameObject thumbBase
            = Resources.Load("Prefabs/CardThumbBase") as GameObject;
        CardThumbController controller
            = Instantiate(thumbBase).GetComponent<CardThumbController>();
        controller.MoveParentWithLocalTransform(parent);

        return controller;
    }
    #endregion

    #region クラス初期化

    /// <summary> 各種 UI 初期化 </summary>
    public void Initialize()
    {
        // Only lbIcon is hidden here; every other widget keeps its prefab state until an update
        // call sets it.
        lbIcon.enabled = false;
    }

    /// <summary>
    /// カード情報をモデルからセット
    /// 詳細は master data から取得される
    /// </summary>
    public void UpdateCard(Network.CardInfo cardInfo, bool showNumber = false)
    {
        // The asset name is built from the card ID, e.g. ID "1001" gives "img_card_1001_s"; no
        // texture is loaded here.
        assetName = string.Format("img_card_{0}_s", cardInfo.cardId);
        attrIcon.spriteName = GameEnumExtend.GetSmallIconName(cardInfo.attribute);
        weponIcon.spriteName = GameEnumExtend.GetIconNameS(cardInfo.character.weaponType);
        frame.spriteName = GetFrameSprite(cardInfo.rarity);
        // With showNumber, the sequence is zero-padded to four digits, e.g. 7 gives "No.0007";
        // otherwise the label is set empty. isAllMax defaults to false, so the normal label is the
        // one shown.
        SetText(showNumber ? string.Format("No.{0:D4}", cardInfo.sequence) : string.Empty);
        _lockedIcon.enabled = false;
    }

    /// <summary>
    /// カード情報をモデルからセット
    /// 詳細はユーザカードデータから取得される
    /// </summary>
    public void UpdateCard(Network.UserCardInfo userCard)
    {
        // The level is clamped to at least 0, so the level branch of the called overload always
        // runs for user cards; e.g. level -1 displays "Lv.0".
        UpdateCard(userCard.masterCard,
                   userCard.phase,
                   Mathf.Max(0, userCard.level),
                   userCard.IsAllMax());
        // This must run after the delegated call, which always clears the lock icon; only a card
        // that is both a user card and locked shows it.
        _lockedIcon.enabled = userCard.isUserCard && userCard.locked;
    }

    /// <summary>
    /// カード情報をモデルからセット
    /// </summary>
    public void UpdateCard(CardInfo card, int phase, int level, bool isAllMax = false)
    {
        // Resolves to the CardInfo overload with showNumber false, which sets the icons, empties
        // the label and hides the lock icon before the level is applied.
        UpdateCard(card);

        // レベル表示
        if (level >= 0)
        {
            // LB（0だったらLBしてない表記なしで負の数だったら死）
            if (phase > 0)
            {
                // Only a positive phase shows lbIcon. A negative level skips this whole block,
                // leaving the label empty and lbIcon in whatever state it already had.
                lbIcon.enabled = true;
                lbIcon.spriteName = GetLBSprite(phase);
            }
            else
            {
                lbIcon.enabled = false;
            }
            // isAllMax moves the text onto the max label instead of the normal one.
            SetText(string.Format("Lv.{0}", level), isAllMax);
        }
        _lockedIcon.enabled = false;
    }

    /// <summary>
    /// アセット名からイメージを更新(受け取りBOXに使用想定)
    /// </summary>
    /// <param name="assetName">アセットファイル名</param>
    /// <param name="rarity">レアリティ</param>
    public void UpdateCardByAssetName(string assetName, int rarity)
    {
        this.assetName = assetName;
        frame.spriteName = GetFrameSprite(rarity);
        // Hides every icon and both labels, so only the thumbnail image and rarity frame remain.
        Enable(false);
    }

    /// <summary>
    /// アセット名からイメージを更新(バナー・プレゼントに使用想定)
    /// </summary>
    /// <param name="assetName">アセットファイル名</param>
    /// <param name="rarity">レアリティ</param>
    /// <param name="attr">属性</param>
    public void UpdateCardByAssetName(string assetName, int rarity, GameEnum.Attribute attr)
    {
        UpdateCardByAssetName(assetName, rarity);
        // Re-enables only the attribute icon, after the two-argument overload has hidden
        // everything.
        attrIcon.spriteName = GameEnumExtend.GetSmallIconName(attr);
        attrIcon.enabled = true;
        _lockedIcon.enabled = false;
    }

    /// <summary>
    /// アセット名からイメージを更新(報酬用)
    /// </summary>
    /// <param name="assetName">アセットファイル名</param>
    /// <param name="rarity">レアリティ</param>
    /// <param name="weapon">武器種</param>
    /// <param name="attr">属性</param>
    /// <param name="level">レベル</param>
    public void UpdateCardByAssetName(string assetName, int rarity, GameEnum.WeaponType weapon, GameEnum.Attribute attr, int level)
    {
        this.assetName = assetName;
        // Turns all icons and labels on first, then hides lbIcon and the lock icon again, leaving
        // the frame, weapon, attribute and level label visible.
        Enable(true);
        lbIcon.enabled = false;
        frame.spriteName = GetFrameSprite(rarity);
        weponIcon.spriteName = GameEnumExtend.GetIconNameS(weapon);
        attrIcon.spriteName = GameEnumExtend.GetSmallIconName(attr);
        SetText(string.Format("Lv.{0}", level));
        _lockedIcon.enabled = false;
    }

    /// <summary>
    /// アイコンとラベルを有効無効化
    /// </summary>
    /// <param name="enable"></param>
    public void Enable(bool enable)
    {
        // This is a chained assignment, so all six components take the same value.
        weponIcon.enabled = attrIcon.enabled = _lockedIcon.enabled = _maxLabel.enabled = _nomalLabel.enabled = lbIcon.enabled = enable;
    }

    /// <summary>
    /// カード詳細ボタン押下時に表示されるWindowのデータをセット
    /// </summary>
    public void SetWindowData(CardInfo card)
    {
        // Returns before touching the stored fields, so a null card leaves any previously stored
        // ID and name in place.
        if (card == null)
        {
            Debug.LogError("CardIconData not found." + card);
            return;
        }

        _cardId = card.cardId;
        _cardName = card.name;
    }

    #endregion

    #region ボタン押下

    /// <summary>
    /// カード詳細ボタン押下時
    /// </summary>
    public void ShowDetailWindow()
    {
        // 親オブジェクトが非表示の時は何もしない
        if (!gameObject.activeSelf || uiRootGo == null || _cardId == null)
        {
            // activeSelf reads only this object's own flag. The method also returns when no UI
            // root is found or SetWindowData has not stored an ID.
            return;
        }

        // The window is created under the cached UI root, and its single close button is wired to
        // the window's own Close.
        ThumbDetailWindow window = ThumbDetailWindow.Create(uiRootGo);
        window.SetContent(_cardId, _cardName, Localize.Get("ui.popup.card.detail"), ThumbDetailWindow.ContentType.CARD);
        window.AddWindowButton(
            DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE, window.Close);
        window.Open();
    }

    #endregion

    #region 非公開メソッド

    /// <summary> Depth設定。 </summary>
    public void SetDepth(int baseDepth)
    {
        // The walk starts from this object's children, so a widget on the root object itself is
        // not shifted.
        SetChildDepth(this.transform, baseDepth);
    }

    /// <summary> Depth設定。 </summary>
    private void SetChildDepth(Transform t, int baseDepth)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            UIWidget w = child.gameObject.GetComponent<UIWidget>();
            if (w != null)
            {
                // The depth is added rather than assigned, so offsets accumulate: a widget at
                // depth 3 becomes 13 with baseDepth 10, then 23 after a second call with 10.
                w.depth += baseDepth;
            }
            // Recurses into every descendant, whether or not that child carries a UIWidget.
            SetChildDepth(child.transform, baseDepth);
        }
    }

    /// <summary>
    /// レアリティに応じたフレームのスプライト名を取得.
    /// </summary>
    /// <param name="rarity">レアリティ</param>
    private string GetFrameSprite(int rarity)
    {
        switch (rarity)
        {
            case 4:
                return "frame_rearity4";
            case 3:
                return "frame_rearity3";
            case 2:
                return "frame_rearity2";
            // Any rarity other than 2, 3 or 4, including 0, 1 and values above 4, falls back to
            // the first frame.
            default:
                return "frame_rearity1";
        }
    }

    /// <summary>
    /// 限界突破回数に応じたアイコンのスプライト名を取得.
    /// </summary>
    /// <param name="phase">限界突破回数</param>
    private string GetLBSprite(int phase)
    {
        switch (phase)
        {
            case 4:
                return "ico_llimitedbrake_4";
            case 3:
                return "ico_llimitedbrake_3";
            case 2:
                return "ico_llimitedbrake_2";
            case 1:
                return "ico_llimitedbrake_1";
            // Phases above 4 give an empty sprite name; the caller in this class only asks when
            // the phase is above 0.
            default:
                return string.Empty;
        }
    }

    /// <summary>アンカー位置を設定する。</summary>
    public void SetAnchor(Transform t)
    {
        _widget.SetAnchor(t);
    }

    /// <summary>
    /// テキストを設定する。
    /// </summary>
    /// <param name="text"></param>
    private void SetText(string text, bool isAllMax = false)
    {
        // After each call exactly one of the two labels is enabled, and only that one receives the
        // text.
        if (isAllMax)
        {
            _nomalLabel.enabled = false;
            _maxLabel.enabled = true;
            _maxLabel.text = text;
        }
        else
        {
            _maxLabel.enabled = false;
            _nomalLabel.enabled = true;
            _nomalLabel.text = text;
        }
    }

    #endregion

    #region IThumbnailController

    /// <summary>
    /// This explicit interface implementation exposes this component's GameObject to the thumbnail
    /// interface.
    /// </summary>
    GameObject DalnomexThumbnailController.IThumbnailController.gameObject { get { return gameObject; } }

    #endregion
}

/*
 * Describes one newly obtained item on the gacha result screen and lays it out.
 * NewItemGetContentParam records either a character id or a dress with its optional card story.
 * NewItemGetContent anchors itself inside a parent and shows either the member panel or the dress
 * panel, looking each id up in master data. A missing master entry sends the game back to the
 * title scene with an outdated-master message.
 */
using UnityEngine;
using Network;

namespace Home.Gacha
{
public class NewItemGetContentParam
{
  /// <summary>
  /// Set only by the constructors; Member items leave cardStoryId null.
  /// </summary>
  public NewItemGetContent.ViewType itemType { get; private set; }
  public string itemId { get; private set; }
  public string cardStoryId { get; private set; }

  public NewItemGetContentParam(string character_id)
  {
    itemType = NewItemGetContent.ViewType.Member;
    itemId = character_id;
  }

  public NewItemGetContentParam(NewDressInfo dress_info)
  {
    itemType = NewItemGetContent.ViewType.Dress;
    itemId = dress_info.dressId;
    cardStoryId = dress_info.cardStoryId;
  }
}

public class NewItemGetContent : TalsaRa.MonoBehaviourExtend
{
  public enum ViewType
  {
    Member,
    Dress,
  }

  [SerializeField]
  UIWidget  _widget;
  [SerializeField]
  UISprite  _memberBox;
  [SerializeField]
  UILabel   _message;
  [SerializeField]
  UILabel   _memberNameJa;
  [SerializeField]
  UILabel   _memberNameEn;
  [SerializeField]
  TextureAssetLoader _memberImageLoader;
  [SerializeField]
  UILabel   _buttonLabel;
  

  [SerializeField]
  UIWidget  _newDressContent;
  [SerializeField]
  UILabel   _newDressCharaLabel;
  [SerializeField]
  UILabel   _newDressTitle;
  [SerializeField]
  UILabel   _newStoryTitle;
  [SerializeField]
  UILabel   _newDressLabel;
  [SerializeField]
  UILabel   _newStoryLabel;
  [SerializeField]
  UIWidget  _newDressImage;
  [SerializeField]
  UIWidget  _newStoryImage;
  [SerializeField]
  UISprite  _newStoryBox;
  [SerializeField]
  UILabel   _touchButtonLabel;

  private DalnomexThumbnailController _dressThumb = null;
  private DalnomexThumbnailController _storyThumb = null;

  bool _isTexLoaded = false;

  /// <summary>
  /// Offsets in x, y, z, w order for the left, right, bottom and top anchors: 9 in from the left, 9
  /// in from the right, 36 up from the bottom and 72 down from the top.
  /// </summary>
  private static readonly Vector4 CONTENT_MARGIN = new Vector4(9f, -9f, 36f, -72f);

  // Use this for initialization
  void Start()
  {
    _touchButtonLabel.text  = Localize.Get("ui.touch_screen");
  }

  public void AddContent(Transform parent)
  {
    _widget.leftAnchor.Set(parent,   0f, CONTENT_MARGIN.x);
    _widget.rightAnchor.Set(parent,  1f, CONTENT_MARGIN.y);
    _widget.bottomAnchor.Set(parent, 0f, CONTENT_MARGIN.z);
    _widget.topAnchor.Set(parent,    1f, CONTENT_MARGIN.w);

    // Applies the anchors at once, so the size is correct before content is set.
    _widget.ResetAndUpdateAnchors();
  }

  public void SetupCharacterInfo(string charaId)
  {
    // The touch prompt stays hidden until the owning window calls TouchScreenActive(true) after
    // its animation.
    _buttonLabel.gameObject.SetActive(false);

    var charaInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(charaId);
    if(charaInfo == null)
    {
      Debug.LogError("Character master not found." + charaId);
      // Returns before touching any label, so the panels keep whatever the previous item showed.
      DalnomexErrorUtility.ReturnToTitleScene(
          Localize.Get("error_master_outofdate.title"),
          Localize.Get("error_master_outofdate.message"));
      return;
    }

    _memberNameJa.text  = charaInfo.name.ja;
    _memberNameEn.text  = charaInfo.name.en;
    _message.text       = Localize.Get("gacha_result.new_member.message");
    // A face loaded for an earlier item is unloaded before the loader is reused. The flag turns
    // true only when the load callback reports success.
    if(_isTexLoaded)
    {
      _memberImageLoader.Unload();
      _isTexLoaded = false;
    }
    _memberImageLoader.LoadAsset(DalnomexResourceDefine.Image.GetCharacterFace(charaInfo.assetId), (isSuccess)=>{
      if(isSuccess)
      {
        _isTexLoaded = true;
      }
    });

    // Switches to the member view: message and member box on, dress panel off.
    _message.gameObject.SetActive(true);
    _memberBox.gameObject.SetActive(true);
    _newDressContent.gameObject.SetActive(false);
  }

  public void SetupDressInfo(string dressId, string cardStoryId)
  {
    _buttonLabel.gameObject.SetActive(false);

    var dressInfo = DalnomexDataManager.GetMaster().GetDressInfo(dressId);
    if(dressInfo == null)
    {
      Debug.LogError("Dress master not found." + dressId);
      DalnomexErrorUtility.ReturnToTitleScene(
          Localize.Get("error_master_outofdate.title"),
          Localize.Get("error_master_outofdate.message"));
      return;
    }

    // The dress's owning character supplies the name shown above the dress.
    var charaInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(dressInfo.characterId);
    if(charaInfo == null)
    {
      Debug.LogError("Character master not found." + dressInfo.characterId);
      DalnomexErrorUtility.ReturnToTitleScene(
          Localize.Get("error_master_outofdate.title"),
          Localize.Get("error_master_outofdate.message"));
      return;
    }

    _newDressTitle.text     = Localize.Get("gacha_result.new_dress_and_story.dressTitle");
    _newStoryTitle.text     = Localize.Get("gacha_result.new_dress_and_story.storyTitle");
    _newDressCharaLabel.text= charaInfo.name.ja;
    _newDressLabel.text     = dressInfo.name;

    // Thumbnails are created once and reused for later items, with depth one above their image
    // widget so they draw over it.
    if(_dressThumb == null)
    {
      _dressThumb = DalnomexThumbnailController.Create(_newDressImage.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
    }
    _dressThumb.UpdateNewDress(dressInfo.dressId);
    _dressThumb.SetDepth(_newDressImage.depth + 1);
    
    // With a card story, the story box is shown and the dress panel's top offset is 0. Without
    // one, the box is hidden and the top anchor is set to -40, moving the panel's top down 40
    // units.
    if(string.IsNullOrEmpty(cardStoryId) == false)
    {
      var cardStoryInfo = DalnomexDataManager.GetMaster().GetCardStoryInfo(cardStoryId);
      if(cardStoryInfo == null)
      {
        Debug.LogError("CardStory master not found." + cardStoryId);
        DalnomexErrorUtility.ReturnToTitleScene(
            Localize.Get("error_master_outofdate.title"),
            Localize.Get("error_master_outofdate.message"));
        return;
      }
      _newStoryLabel.text = cardStoryInfo.title;
      if(_storyThumb == null)
      {
        _storyThumb = DalnomexThumbnailController.Create(_newStoryImage.gameObject, DalnomexThumbnailController.ThumbSize.SIZE_L);
      }
      _storyThumb.UpdateNewDressStory();
      _storyThumb.SetDepth(_newStoryImage.depth + 1);
      _newDressContent.topAnchor.absolute = 0;
      _newStoryBox.gameObject.SetActive(true);
    }
    else
    {
      _newDressContent.topAnchor.absolute = -40;
      _newStoryBox.gameObject.SetActive(false);
    }
    _message.gameObject.SetActive(false);
    _memberBox.gameObject.SetActive(false);
    _newDressContent.gameObject.SetActive(true);
  }

  public void TouchScreenActive(bool isActive)
  {
    _buttonLabel.gameObject.SetActive(isActive);
  }
}
}

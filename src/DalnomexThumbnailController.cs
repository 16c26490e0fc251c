/*
 * Builds one reusable thumbnail widget that shows cards, abilities, items, points, materials,
 * skills or dresses over a shared base texture. Create instantiates the prefab, parents it and
 * scales it relative to DEFAULT_SIZE. Most Update methods then fetch or lazily create a
 * sub-controller keyed by ThumbType, activate only that one, fill it, and load its assetName into
 * the base texture. A successful load resizes the texture and picks its mask material for the
 * type, then reports true to the single registered completion callback. The detail-window flag set
 * by ActiveDetailWindow decides whether Update methods wire the button's long press, and the
 * Expand methods mostly just write a quantity onto an existing sub-controller.
 */
using System;
using System.Collections.Generic;
using TalsaRa;
using Dalnomex;
using Dalnomex.Api;
using Network;
using UnityEngine;

public class DalnomexThumbnailController : MonoBehaviourExtend
{
	/// <summary>
	/// Reference size for a scale of 1 in SetSize, and the texture edge GetTexSize returns for
	/// DRESS and for any type it does not list.
	/// </summary>
	public const int DEFAULT_SIZE = 130;

	/// <summary>
	/// Values are sizes passed through SetSize, so each becomes a scale of value / 130. SIZE_L
	/// equals DEFAULT_SIZE and gives scale 1.
	/// </summary>
	public enum ThumbSize
	{
		SIZE_S = 60,
		SIZE_M = 94,
		SIZE_L = 130,
	}

	/// <summary>
	/// Key of the sub-controller dictionary and the selector for texture size and mask material.
	/// ASSET_IMAGE is only ever assigned directly by UpdateReward(string) and no sub-controller is
	/// created for it.
	/// </summary>
	public enum ThumbType
	{
		ITEM,
		CARD,
		ABILITY,
		SKILL,
		DRESS,
		EXCHANGE_MATERIAL,
		DRESS_REWARD,
		ASSET_IMAGE
	}

	public const string THUMB_PREFIX = "img_";
	public const string THUMB_ITEM_PREFIX = "img_item_";


	/// <summary>
	/// Contract for the per-type child views. The parent reads assetName after filling a child to
	/// choose which texture to load, toggles gameObject to show one child at a time, and calls
	/// Initialize on every fetch, not just on creation.
	/// </summary>
	public interface IThumbnailController
	{
		void SetDepth(int depth);

		GameObject gameObject { get; }

		string assetName { get; }

		void Initialize();
	}


	/// <summary>
	/// Added lazily on first access with its sound set to NONE, so a thumbnail that never uses the
	/// button or long press never gets the component.
	/// </summary>
	public DalnomexButtonBase button
	{
		get
		{
			if (this._button == null) {
				this._button = this.AddComponent<DalnomexButtonBase>();
				this._button.playSEType = DalnomexButtonBase.ButtonSEType.NONE;
			}			
			return this._button;
		}
	}

	/// <summary>
	/// Last type passed to ActiveThumbType, or ASSET_IMAGE after UpdateReward(string); it can name
	/// a type that has no child in the dictionary.
	/// </summary>
	public DalnomexThumbnailController.ThumbType thumbType { get; private set; }

	/// <summary>
	/// Loader for the single texture drawn under every sub-controller; its texture's depth anchors
	/// both the background and the children.
	/// </summary>
	[SerializeField]
	private TextureAssetLoader baseTex;

	/// <summary>
	/// Hidden in Awake and only shown through ActiveBackground; SetDepth keeps it two below the
	/// base texture.
	/// </summary>
	[SerializeField]
	public UISprite background;

	[SerializeField]
	public Material skillMaskMat;

	[SerializeField]
	public Material abilityMaskMat;

	/// <summary>
	/// Loads synchronously through LoadAssetOnLocal and runs the callback right after, whatever the
	/// outcome, and never notifies the completion callback.
	/// </summary>
	private void LoadAssetTexOnLocal( string assetName, Action callback = null )
	{
		this.baseTex.LoadAssetOnLocal( assetName );
		if ( callback != null ) {
			callback();
		}
	}

	/// <summary>
	/// Sets no sub-controller active. It only loads the icon locally and sizes the texture as ITEM
	/// (94 by 94); the texture's material is left as it was.
	/// </summary>
	public void UpdatePackageItem( string icon_id )
	{
		if ( icon_id == null ) {
			return;
		}

		LoadAssetTexOnLocal( icon_id, delegate () {
			this.SetTexSize( DalnomexThumbnailController.ThumbType.ITEM );
		} );
	}

	#region UnityMethod

	/// <summary>
	/// Unity runs Awake during Instantiate for an active prefab, so the dictionary exists before
	/// Create goes on to call SetSize or any Update method.
	/// </summary>
	void Awake()
	{
		thumbTypes = new Dictionary<ThumbType, IThumbnailController>();
		background.enabled = false;
		_isShowDetailWindow = false;
	}

	#endregion

	/// <summary>
	/// The scale step runs before _widget is read, so SetDepthWithRoot only reaches the root widget
	/// on an instance made through this method.
	/// </summary>
	public static DalnomexThumbnailController Create( GameObject parent, DalnomexThumbnailController.ThumbSize thumbSize = DalnomexThumbnailController.ThumbSize.SIZE_L )
	{
		var controller = DalnomexThumbnailController.Instantiate( Resources.Load<DalnomexThumbnailController>( "Prefabs/ThumbnailBase/ThumbnailBase" ) );
		controller.MoveParentWithLocalTransform( parent );
		controller.SetLayer( parent.layer );
		controller.SetSize( thumbSize );
		controller._widget = controller.GetComponentSafe<UIWidget>();

		return controller;
	}

	/// <summary>
	/// Builds at SIZE_L first (scale 1), then overrides the scale; for example 65 gives 65 / 130 =
	/// 0.5.
	/// </summary>
	public static DalnomexThumbnailController Create( GameObject parent, int thumbSize )
	{
		var controller = DalnomexThumbnailController.Create( parent );
		controller.SetSize( thumbSize );

		return controller;
	}

	#region SubController

	/// <summary>
	/// At most one sub-controller per ThumbType, created on first request and then kept and reused
	/// for this thumbnail's lifetime.
	/// </summary>
	Dictionary<DalnomexThumbnailController.ThumbType, DalnomexThumbnailController.IThumbnailController> thumbTypes;

	private UIWidget _widget;
	private DalnomexButtonBase _button;
	/// <summary>
	/// Only one listener is held; a later RegisterOnThumbComplete replaces the earlier one, and
	/// null silences notifications.
	/// </summary>
	private Action<bool> onThumbComplete;
	private DalnomexThumbnailController.ThumbSize thumbSize;
	/// <summary>
	/// Read at the start and end of the Update methods, so ActiveDetailWindow has to be called
	/// before them to take effect.
	/// </summary>
	private bool _isShowDetailWindow;

	/// <summary>
	/// The first request for a key fixes that key's child through createFunc; later requests skip
	/// creation and just cast what is stored, so the cast to T succeeds only when the stored child
	/// is a T. A new child is placed one above the base texture, which matches the depth SetDepth
	/// would give it, and the button's widget list is refreshed after it appears.
	/// </summary>
	T CreateOrGetSubController<T>( ThumbType type, Func<GameObject, T> createFunc ) where T : IThumbnailController
	{
		DalnomexThumbnailController.IThumbnailController controller;

		if ( this.thumbTypes.TryGetValue( type, out controller ) == false ) {
			controller = createFunc( this.gameObject );
			controller.SetDepth( this.baseTex.texture.depth + 1 );
			this.thumbTypes.Add( type, controller );
			this.button.UpdateUIWidgetList();
		}

		controller.Initialize();

		return ( T )controller;
	}

	protected void ThumbCompleteTask( bool result )
	{
		if ( this.onThumbComplete != null ) {
			this.onThumbComplete( result );
		}
	}

	public void RegisterOnThumbComplete( Action<bool> onThumbComplete )
	{
		this.onThumbComplete = onThumbComplete;
	}

	/// <summary>
	/// Example: 94 gives 94 / 130 ≈ 0.723 on all three axes. Zero or a negative size would give a
	/// non-positive scale, so 1 is used instead.
	/// </summary>
	public void SetSize( int thumbSize )
	{
		float scale = thumbSize / ( float )DEFAULT_SIZE;

		if ( scale <= 0 ) {
			scale = 1;
		}
		this.localScale = new Vector3( scale, scale, scale );
	}

	public void SetSize( DalnomexThumbnailController.ThumbSize size )
	{
		this.SetSize( ( int )size );
	}

	#endregion


	public UITexture GetTexture()
	{
		return this.baseTex.texture;
	}

	/// <summary>
	/// Keeps a fixed stacking: for depth 10 the base texture gets 9, the background 7 and every
	/// existing child 10, so children draw over the texture and the texture over the background.
	/// </summary>
	public void SetDepth( int depth )
	{
		this.baseTex.texture.depth = depth - 1;
		this.background.depth = this.baseTex.texture.depth - 2;

		foreach ( var controller in this.thumbTypes ) {
			controller.Value.SetDepth( depth );
		}
	}

	/// <summary>
	/// Also moves the root widget when one was captured in Create, then applies the same layering
	/// as SetDepth.
	/// </summary>
	public void SetDepthWithRoot( int depth )
	{
		if ( this._widget != null ) {
			this._widget.depth = depth;
		}
		SetDepth( depth );
	}

	/// <summary>
	/// Walks every created child, so exactly the matching one is shown and all others are hidden;
	/// if no child exists for type, all are hidden and only thumbType changes.
	/// </summary>
	public void ActiveThumbType( ThumbType type )
	{
		foreach ( var controller in this.thumbTypes ) {
			if ( controller.Key == type ) {
				controller.Value.gameObject.SetActive( true );
			}
			else {
				controller.Value.gameObject.SetActive( false );
			}
		}

		this.thumbType = type;
	}

	public void ActiveBackground( bool active )
	{
		this.background.enabled = active;
	}

	/// <summary>
	/// Maps types to a square edge: CARD and DRESS_REWARD 105, ABILITY 118, ITEM and
	/// EXCHANGE_MATERIAL 94, DRESS 130; SKILL and ASSET_IMAGE fall through to 130.
	/// </summary>
	private int GetTexSize( DalnomexThumbnailController.ThumbType type )
	{
		if ( type == DalnomexThumbnailController.ThumbType.CARD ) {
			return 105;
		}
		else if ( type == DalnomexThumbnailController.ThumbType.ABILITY ) {
			return 118;
		}
		else if ( type == DalnomexThumbnailController.ThumbType.ITEM ) {
			return 94;
		}
		else if ( type == DalnomexThumbnailController.ThumbType.DRESS_REWARD ) {
			return 105;
		}
		else if ( type == DalnomexThumbnailController.ThumbType.DRESS ) {
			return DalnomexThumbnailController.DEFAULT_SIZE;
		}
		else if ( type == DalnomexThumbnailController.ThumbType.EXCHANGE_MATERIAL ) {
			return 94;
		}

		return DalnomexThumbnailController.DEFAULT_SIZE;
	}

	/// <summary>
	/// Width and height always get the same value, so the texture stays square.
	/// </summary>
	private void SetTexSize( DalnomexThumbnailController.ThumbType type )
	{
		var size = this.GetTexSize( type );

		this.baseTex.texture.width = this.baseTex.texture.height = size;
	}

	/// <summary>
	/// Only ABILITY and SKILL get a mask; every other type clears the material so a mask from an
	/// earlier ability or skill does not stay on.
	/// </summary>
	private void SetTexMaterial( DalnomexThumbnailController.ThumbType t )
	{
		switch ( t ) {
		case ThumbType.ABILITY:
			this.baseTex.texture.material = this.abilityMaskMat;
			break;
		case ThumbType.SKILL:
			this.baseTex.texture.material = this.skillMaskMat;
			break;
		default:
			this.baseTex.texture.material = null;
			break;
		}
	}

	/// <summary>
	/// Size is applied before material; both act only on the shared base texture.
	/// </summary>
	private void SetTex( DalnomexThumbnailController.ThumbType t )
	{
		this.SetTexSize( t );
		this.SetTexMaterial( t );
	}

	/// <summary>
	/// On success the caller's callback runs first, so size and material are already set when the
	/// completion listener hears true. On failure the callback is skipped and false is reported.
	/// </summary>
	private void LoadAssetTex( string assetName, Action callback = null )
	{
		this.baseTex.LoadAsset( assetName, ( bool isSuccess ) => {
			if ( isSuccess ) {
				if ( callback != null ) {
					callback();
				}
				this.ThumbCompleteTask( true );
			}
			else {
				this.ThumbCompleteTask( false );
			}
		} );
	}

	/// <summary>
	/// Also sets the long-press threshold on the button, which creates the button component if it
	/// was not there yet.
	/// </summary>
	public void ActiveDetailWindow( bool active )
	{
		this._isShowDetailWindow = active;
		this.button.longPressThresholdTime = GameDefine.POPUP_LONG_PRESS_TIME;
	}

	/// <summary>
	/// Any long-press handler is cleared before the null check, so a null card still removes a
	/// stale handler from a previous display. The handler is attached only after SetWindowData, so
	/// a long press shows data for this card.
	/// </summary>
	public void UpdateCard( CardInfo card, bool showNumber )
	{
		if ( this._isShowDetailWindow ) {
			this.button.onLongPress = null;
		}

		if ( card == null ) {
			return;
		}

		var cardController = this.CreateOrGetSubController<CardThumbController>( DalnomexThumbnailController.ThumbType.CARD, CardThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.CARD );
		cardController.UpdateCard( card, showNumber );

		if ( this._isShowDetailWindow ) {
			cardController.SetWindowData( card );
			this.button.onLongPress = cardController.ShowDetailWindow;
		}

		this.LoadAssetTex( cardController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.CARD );
		} );
	}

	/// <summary>
	/// Never touches the long-press handler, so one wired by an earlier update remains in place.
	/// </summary>
	public void UpdateCard( CardInfo card, int phase, int level, bool isAllMax )
	{
		if ( card == null ) {
			return;
		}

		var cardController = this.CreateOrGetSubController<CardThumbController>( DalnomexThumbnailController.ThumbType.CARD, CardThumbController.Create );
		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.CARD );
		cardController.UpdateCard( card, phase, level, isAllMax );

		this.LoadAssetTex( cardController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.CARD );
		} );
	}

	/// <summary>
	/// Shows the master card first and then passes the user card to the same child; the second
	/// fetch returns the existing child and calls Initialize on it again before that update.
	/// </summary>
	public void UpdateCard( UserCardInfo userCard )
	{
		if ( userCard == null ) {
			return;
		}

		this.UpdateCard( userCard.masterCard );

		var cardController = this.CreateOrGetSubController<CardThumbController>( DalnomexThumbnailController.ThumbType.CARD, CardThumbController.Create );
		cardController.UpdateCard( userCard );
	}

	public void UpdateCard( CardInfo cardInfo )
	{
		if ( cardInfo == null ) {
			return;
		}

		this.UpdateCard( cardInfo, false );
	}

	/// <summary>
	/// A failed lookup ends in UpdateCard(CardInfo), which returns early and changes nothing.
	/// </summary>
	public void UpdateCard( string cardId )
	{
		var cardInfo = DalnomexDataManager.GetMaster().GetCardInfo( cardId );
		this.UpdateCard( cardInfo );
	}

	/// <summary>
	/// Runs the normal card display and then disables the card child with Enable(false); the base
	/// texture load already started stays in effect.
	/// </summary>
	public void UpdateCardBase( CardInfo cardInfo )
	{
		this.UpdateCard( cardInfo, false );

		var cardController = this.CreateOrGetSubController<CardThumbController>( DalnomexThumbnailController.ThumbType.CARD, CardThumbController.Create );
		cardController.Enable( false );
	}

	/// <summary>
	/// The three UpdateCardByAssetName overloads differ only in what is passed to the child; in
	/// each the child is filled before being shown and its assetName drives the load.
	/// </summary>
	public void UpdateCardByAssetName( string assetName, int rarity, GameEnum.WeaponType weapon, GameEnum.Attribute attr, int level )
	{
		var cardController = this.CreateOrGetSubController<CardThumbController>( DalnomexThumbnailController.ThumbType.CARD, CardThumbController.Create );
		cardController.UpdateCardByAssetName( assetName, rarity, weapon, attr, level );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.CARD );
		this.LoadAssetTex( cardController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.CARD );
		} );
	}

	public void UpdateCardByAssetName( string assetName, int rarity, GameEnum.Attribute attr )
	{
		var cardController = this.CreateOrGetSubController<CardThumbController>( DalnomexThumbnailController.ThumbType.CARD, CardThumbController.Create );
		cardController.UpdateCardByAssetName( assetName, rarity, attr );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.CARD );
		this.LoadAssetTex( cardController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.CARD );
		} );
	}

	public void UpdateCardByAssetName( string assetName, int rarity )
	{
		var cardController = this.CreateOrGetSubController<CardThumbController>( DalnomexThumbnailController.ThumbType.CARD, CardThumbController.Create );
		cardController.UpdateCardByAssetName( assetName, rarity );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.CARD );
		this.LoadAssetTex( cardController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.CARD );
		} );
	}

	/// <summary>
	/// An empty character_ability_id selects the effect-type display; otherwise the specific
	/// ability id is used. Either way value_type is converted with GetEffectValueType.
	/// </summary>
	public void UpdateAbility( RewardNormalAbilityResponseData abilityData )
	{
		if ( this._isShowDetailWindow ) {
			this.button.onLongPress = null;
		}

		if ( abilityData == null ) {
			return;
		}

		var abilityController = this.CreateOrGetSubController<AbilityThumbController>( ThumbType.ABILITY, AbilityThumbController.Create );
		this.ActiveThumbType( ThumbType.ABILITY );

		if ( string.IsNullOrEmpty( abilityData.character_ability_id ) ) {
			abilityController.UpdateAbility( abilityData.effect_type, abilityData.rarity, abilityData.weapon_type, abilityData.value_type.GetEffectValueType(), abilityData.base_value );
		}
		else {
			abilityController.UpdateAbility( abilityData.character_ability_id, abilityData.rarity, abilityData.weapon_type, abilityData.value_type.GetEffectValueType(), abilityData.base_value );
		}

		if ( this._isShowDetailWindow ) {
			abilityController.SetWindowData( abilityData );
			this.button.onLongPress = abilityController.ShowDetailWindow;
		}

		this.LoadAssetTex( abilityController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ABILITY );
		} );
	}

	/// <summary>
	/// Same branching as the normal ability overload but passes only rarity and weapon type, and
	/// does not touch the long-press handler.
	/// </summary>
	public void UpdateAbility( RewardTrainingAbilityResponseData abilityData )
	{
		if ( abilityData == null ) {
			return;
		}

		var abilityController = this.CreateOrGetSubController<AbilityThumbController>( ThumbType.ABILITY, AbilityThumbController.Create );
		this.ActiveThumbType( ThumbType.ABILITY );

		if ( string.IsNullOrEmpty( abilityData.character_ability_id ) ) {
			abilityController.UpdateAbility( abilityData.effect_type, abilityData.rarity, abilityData.weapon_type );
		}
		else {
			abilityController.UpdateAbility( abilityData.character_ability_id, abilityData.rarity, abilityData.weapon_type );
		}

		this.LoadAssetTex( abilityController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ABILITY );
		} );
	}

	public void UpdateAbility( GameEnum.AbilityEffectType effectType, GameEnum.AbilityRarity rarity, GameEnum.WeaponType weaponType, GameEnum.AbilityEffectValueType valueType = GameEnum.AbilityEffectValueType.NONE, int baseValue = 0 )
	{
		var abilityController = this.CreateOrGetSubController<AbilityThumbController>( ThumbType.ABILITY, AbilityThumbController.Create );
		this.ActiveThumbType( ThumbType.ABILITY );
		abilityController.UpdateAbility( effectType, rarity, weaponType, valueType, baseValue );

		this.LoadAssetTex( abilityController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ABILITY );
		} );
	}

	/// <summary>
	/// ガチャダイアログで使われるのでこの実装にしています.他で使われた場合はボタンの実装が必要です.
	/// </summary>
	/// <param name="characterAbilityId">Character ability identifier.</param>
	/// <param name="rarity">Rarity.</param>
	/// <param name="weaponType">Weapon type.</param>
	/// <param name="valueType">Value type.</param>
	/// <param name="baseValue">Base value.</param>
	public void UpdateAbility( string characterAbilityId, GameEnum.AbilityRarity rarity, GameEnum.WeaponType weaponType, GameEnum.AbilityEffectValueType valueType = GameEnum.AbilityEffectValueType.NONE, int baseValue = 0, RewardNormalAbilityResponseData abilityData = null )
	{
		var abilityController = this.CreateOrGetSubController<AbilityThumbController>( ThumbType.ABILITY, AbilityThumbController.Create );
		this.ActiveThumbType( ThumbType.ABILITY );

		// A long-press handler is wired only when both the data and the detail flag are present;
		// otherwise any handler already on the button is left as it is.
		if ( abilityData != null ) {
			if ( this._isShowDetailWindow ) {
				abilityController.SetWindowData( abilityData );
				this.button.onLongPress = abilityController.ShowDetailWindow;
			}
		}

		abilityController.UpdateAbility( characterAbilityId, rarity, weaponType, valueType, baseValue );

		this.LoadAssetTex( abilityController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ABILITY );
		} );
	}

	/// <summary>
	/// Unlike the reward overloads there is no long-press handling here.
	/// </summary>
	public void UpdateAbility( UserAbilityInfo abilityInfo )
	{
		if ( abilityInfo == null ) {
			return;
		}

		var abiltiyController = this.CreateOrGetSubController<AbilityThumbController>( ThumbType.ABILITY, AbilityThumbController.Create );
		this.ActiveThumbType( ThumbType.ABILITY );
		abiltiyController.UpdateAbility( abilityInfo );

		this.LoadAssetTex( abiltiyController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ABILITY );
		} );

	}

	/// <summary>
	/// Checks categories in a fixed order and shows only the first element of the first non-empty
	/// array. The set and honor branches do nothing but still end the chain, so a reward that also
	/// has items shows nothing when set or honor is present.
	/// </summary>
	public void UpdateReward( Dalnomex.Api.RewardDto reward )
	{
		if ( reward == null || reward.normal == null ) {
			return;
		}

		var normalReward = reward.normal;

		if ( normalReward.@set != null && normalReward.@set.Length > 0 ) {
			// セットは無く、別アイテムに置き換えられる
		}
		else if ( normalReward.point != null && normalReward.point.Length > 0 ) {
			var pointDto = normalReward.point[0];
			this.UpdatePoint( pointDto );
		}
		else if ( normalReward.ability != null && normalReward.ability.Length > 0 ) {
			var abilityDto = normalReward.ability[0];
			this.UpdateAbility( abilityDto );
		}
		else if ( normalReward.card != null && normalReward.card.Length > 0 ) {
			var cardDto = normalReward.card[0];
			this.UpdateCard( cardDto.card_id );
		}
		else if ( normalReward.exchange_material != null && normalReward.exchange_material.Length > 0 ) {
			var exchangeMadterialDto = normalReward.exchange_material[0];
			this.UpdateMaterial( exchangeMadterialDto.exchange_material_id );
		}
		else if ( normalReward.honor != null && normalReward.honor.Length > 0 ) {
			// 未実装

		}
		else if ( normalReward.item != null && normalReward.item.Length > 0 ) {
			var itemDto = normalReward.item[0];
			this.UpdateItem( itemDto.item_id );
		}
		else if ( normalReward.quartz != null && normalReward.quartz.Length > 0 ) {
			this.UpdateQuartz();
		}
		else if ( normalReward.dress != null && normalReward.dress.Length > 0 ) {
			var dressDto = normalReward.dress[0];
			this.UpdateDressReward( dressDto.dress_id );
		}
		else if ( normalReward.key_item != null && normalReward.key_item.Length > 0 ) {
			var keyItemDto = normalReward.key_item[0];
			this.UpdateKeyItem( keyItemDto.key_item_id );
		}
		else {
			Debug.Log( "not found reward" );
		}
	}

	/// <summary>
	/// Same ordering and first-element rule as the RewardDto overload, applied directly to the
	/// training response.
	/// </summary>
	public void UpdateReward( Dalnomex.Api.RewardTrainingResponseData dto )
	{
		if ( dto == null ) {
			return;
		}

		if ( dto.@set != null && dto.@set.Length > 0 ) {
			// セットは無く、別アイテムに置き換えられる
		}
		else if ( dto.point != null && dto.point.Length > 0 ) {
			var pointDto = dto.point[0];
			this.UpdatePoint( pointDto );
		}
		else if ( dto.ability != null && dto.ability.Length > 0 ) {
			var abilityDto = dto.ability[0];
			this.UpdateAbility( abilityDto );
		}
		else if ( dto.card != null && dto.card.Length > 0 ) {
			var cardDto = dto.card[0];
			this.UpdateCard( cardDto.card_id );
		}
		else if ( dto.exchange_material != null && dto.exchange_material.Length > 0 ) {
			var exchangeMadterialDto = dto.exchange_material[0];
			this.UpdateMaterial( exchangeMadterialDto.exchange_material_id );
		}
		else if ( dto.honor != null && dto.honor.Length > 0 ) {
			// 未実装

		}
		else if ( dto.item != null && dto.item.Length > 0 ) {
			var itemDto = dto.item[0];
			this.UpdateItem( itemDto.item_id );
		}
		else if ( dto.quartz != null && dto.quartz.Length > 0 ) {
			this.UpdateQuartz();
		}
		else if ( dto.dress != null && dto.dress.Length > 0 ) {
			var dressDto = dto.dress[0];
			this.UpdateDressReward( dressDto.dress_id );
		}
		else if ( dto.key_item != null && dto.key_item.Length > 0 ) {
			var keyItemDto = dto.key_item[0];
			this.UpdateKeyItem( keyItemDto.key_item_id );
		}
		else {
			Debug.Log( "not found reward" );
		}
	}

	/// <summary>
	/// Only point, quartz, item, exchange material and key item rewards get a quantity; any other
	/// reward leaves the thumbnail unchanged.
	/// </summary>
	public void UpdateRewardExpand( Dalnomex.Api.RewardDto dto )
	{
		if ( dto == null ) {
			return;
		}

		if ( dto.HasPointReward() ) {
			this.UpdatePointExpand( dto );
		}
		else if ( dto.HasQuartzReward() ) {
			this.UpdateQuartzExpand( dto );
		}
		else if ( dto.HasItemReward() ) {
			this.UpdateItemExpand( dto );
		}
		else if ( dto.HasExchangeMaterialReward() ) {
			this.UpdateMaterialExpand( dto );
		}
		else if ( dto.HasKeyItemReward() ) {
			this.UpdateKeyItemExpand( dto );
		}
	}

	/// <summary>
	/// NONE, SET and UNKNOWN do nothing, and types not listed fall out of the switch without any
	/// change.
	/// </summary>
	public void UpdateReward( RewardInfo reward )
	{
		if ( reward == null ) {
			return;
		}

		switch ( reward.type ) {
		case GameEnum.RewardType.POINT:
			this.UpdatePoint( reward.pointType );
			break;
		case GameEnum.RewardType.ABILITY:
			// A specific ability id gets a response object built so the detail window has data.
			// Its break is inside the if, so rewards without an id fall through to the effect-type
			// display.
			if ( !string.IsNullOrEmpty( reward.rewardId ) ) {
				var abilityData = new RewardNormalAbilityResponseData();
				abilityData.character_ability_id = reward.rewardId;
				abilityData.name = reward.abilityName;
				abilityData.rarity = reward.abilityRarity;
				abilityData.weapon_type = reward.weaponType;
				// Only FIXED maps to FIXED; every other value type, including NONE, becomes RATE.
				abilityData.value_type = reward.valueType == GameEnum.AbilityEffectValueType.FIXED ? GameEnum.AbilityValueType.FIXED : GameEnum.AbilityValueType.RATE;
				abilityData.base_value = reward.baseValue;
				this.UpdateAbility( reward.rewardId, reward.abilityRarity, reward.weaponType, reward.valueType, reward.baseValue, abilityData );
				break;
			}
			this.UpdateAbility( reward.effectType, reward.abilityRarity, reward.weaponType, reward.valueType, reward.baseValue );
			break;
		case GameEnum.RewardType.CARD:
			this.UpdateCard( reward.rewardId );
			break;
		case GameEnum.RewardType.CHARACTER_STORY:
			this.UpdateStory();
			break;
		case GameEnum.RewardType.DRESS:
			this.UpdateDressReward( reward.rewardId );
			break;
		case GameEnum.RewardType.EXCHANGE_MATERIAL:
			this.UpdateMaterial( reward.rewardId );
			break;
		case GameEnum.RewardType.ITEM:
			this.UpdateItem( reward.rewardId );
			break;
		case GameEnum.RewardType.QUARTZ:
			this.UpdateQuartz();
			break;
		case GameEnum.RewardType.SUBCARD:
			this.UpdateSubMember();
			break;
		case GameEnum.RewardType.VOICE:
			this.UpdateVoice();
			break;
		case GameEnum.RewardType.KEYITEM:
			this.UpdateKeyItem( reward.rewardId );
			break;
		case GameEnum.RewardType.NONE:
		case GameEnum.RewardType.SET:
		case GameEnum.RewardType.UNKNOWN:
			break;
		}
	}

	/// <summary>
	/// Writes a quantity only for material, item, quartz, key item and point rewards; HONOR,
	/// INTIMACY, SUBCARD, VOICE and unlisted types change nothing.
	/// </summary>
	public void UpdateRewardExpand( RewardInfo reward )
	{
		if ( reward == null ) {
			return;
		}

		switch ( reward.type ) {
		case GameEnum.RewardType.EXCHANGE_MATERIAL:
			this.UpdateMaterialExpand( reward );
			break;
		case GameEnum.RewardType.HONOR:
		case GameEnum.RewardType.INTIMACY:
			break;
		case GameEnum.RewardType.ITEM:
			this.UpdateItemExpand( reward );
			break;
		case GameEnum.RewardType.QUARTZ:
			this.UpdateQuartzExpand( reward );
			break;
		case GameEnum.RewardType.SUBCARD:
		case GameEnum.RewardType.VOICE:
			break;
		case GameEnum.RewardType.KEYITEM:
			this.UpdateKeyItemExpand( reward );
			break;
		case GameEnum.RewardType.POINT:
			this.UpdatePointExpand( reward );
			break;
		}
	}

	/// <summary>
	/// Does not call ActiveThumbType, so children keep their current visibility. On success the
	/// texture is sized and masked as CARD (105, no material).
	/// </summary>
	public void UpdateReward( string assetName )
	{
		if ( assetName == null ) {
			return;
		}

		this.thumbType = ThumbType.ASSET_IMAGE;
		this.LoadAssetTex( assetName, delegate {
			this.SetTex( DalnomexThumbnailController.ThumbType.CARD );
		} );
	}

	/// <summary>
	/// A failed lookup passes null on, and the other overload then only clears the long-press
	/// handler.
	/// </summary>
	public void UpdateItem( string itemId, ItemExtendThumbController.ExtendItemParam extendParam = null )
	{
		var itemInfo = DalnomexDataManager.GetMaster().GetItemInfo( itemId );
		this.UpdateItem( itemInfo, extendParam );
	}

	public void UpdateItem( ItemInfo info, ItemExtendThumbController.ExtendItemParam extendParam = null )
	{
		if ( this._isShowDetailWindow ) {
			this.button.onLongPress = null;
		}

		if ( info == null ) {
			return;
		}

		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );
		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );

		// Initialize runs a second time here, after the one inside CreateOrGetSubController.
		itemController.Initialize();
		itemController.UpdateItem( info, extendParam );

		if ( this._isShowDetailWindow ) {
			itemController.SetWindowData( info );
			this.button.onLongPress = itemController.ShowDetailWindow;
		}

		this.LoadAssetTex( itemController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );
	}

	/// <summary>
	/// 演出内で使用される。トレーニング報酬、その他表示はしない
	/// </summary>
	/// <param name="itemId">Item identifier.</param>
	public void UpdateItemBase( string itemId )
	{
		// There is no null check on itemInfo before it is passed to the item child.
		var itemInfo = DalnomexDataManager.GetMaster().GetItemInfo( itemId );
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );
		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );
		this.ActiveBackground( false );
		itemController.UpdateItem( itemInfo, null );

		// 非表示にしておいてimgがロード出来ていたらTex更新
		itemController.gameObject.SetActive( false );
		this.baseTex.LoadAsset( itemController.assetName, ( isSuccess ) => {
			if ( isSuccess ) {
				this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
				ThumbCompleteTask( true );
			}
			else {
				ThumbCompleteTask( false );
			}
		} );
	}

	/// <summary>
	/// Reads only the first normal item. The shown count is the largest of quantity, max and min;
	/// for example quantity 0, max 5, min 1 shows "5".
	/// </summary>
	public void UpdateItemExpand( RewardDto reward )
	{
		if ( !reward.HasItemReward( GameEnum.RewardCategory.NORMAL ) ) {
			return;
		}
		var itemReward = reward.normal.item[ 0 ];
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		int amount = Mathf.Max( itemReward.quantity, itemReward.max, itemReward.min );
		itemController.UpdateExtendParam(
			new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
		);
	}

	/// <summary>
	/// Same largest-of-three rule as the RewardDto overload, without a category check.
	/// </summary>
	public void UpdateItemExpand( RewardInfo reward )
	{
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );
		int amount = Mathf.Max( reward.quantity, reward.max, reward.min );
		itemController.UpdateExtendParam(
			new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
		);
	}

	/// <summary>
	/// Only recolours the item child's label; it does not show or load anything.
	/// </summary>
	public void UpdateItemExpandLabel( DalnomexLabelColor.ColorType colorType )
	{
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		itemController.UpdateLabelColor( colorType );
	}

	public void UpdateMaterial( string exchangeMaterialId, int? quantity = default(int?) )
	{
		var exchangeMaterialInfo = DalnomexDataManager.GetMaster().GetMaterialInfo( exchangeMaterialId );
		this.UpdateMaterial( exchangeMaterialInfo, quantity );
	}

	/// <summary>
	/// A null quantity is handed to the child unchanged.
	/// </summary>
	public void UpdateMaterial( ExchangeMaterialInfo info, int? quantity = default(int?) )
	{
		if ( this._isShowDetailWindow ) {
			this.button.onLongPress = null;
		}

		if ( info == null ) {
			return;
		}

		var exchangeMaterialController = this.CreateOrGetSubController<ExchangeMaterialThumbController>( DalnomexThumbnailController.ThumbType.EXCHANGE_MATERIAL, ExchangeMaterialThumbController.Create );
		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.EXCHANGE_MATERIAL );

		exchangeMaterialController.Initialize();
		exchangeMaterialController.UpdateExchangeMaterial( info, quantity );

		if ( this._isShowDetailWindow ) {
			exchangeMaterialController.SetWindowData( info );
			this.button.onLongPress = exchangeMaterialController.ShowDetailWindow;
		}

		this.LoadAssetTex( exchangeMaterialController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.EXCHANGE_MATERIAL );
		} );
	}

	/// <summary>
	/// Besides writing the count, this also makes the material child the visible one.
	/// </summary>
	public void UpdateMaterialExpand( RewardDto reward )
	{
		if ( !reward.HasExchangeMaterialReward( GameEnum.RewardCategory.NORMAL ) ) {
			return;
		}

		var materialReward = reward.normal.exchange_material[ 0 ];
		var thumbController = this.CreateOrGetSubController<ExchangeMaterialThumbController>( DalnomexThumbnailController.ThumbType.EXCHANGE_MATERIAL, ExchangeMaterialThumbController.Create );
		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.EXCHANGE_MATERIAL );

		int amount = Mathf.Max( materialReward.quantity, materialReward.max, materialReward.min );

		thumbController.UpdateExtendParam( amount );
	}

	/// <summary>
	/// Shows the material child and applies the largest of quantity, max and min, for example 3, 0,
	/// 0 gives 3.
	/// </summary>
	public void UpdateMaterialExpand( RewardInfo reward )
	{
		var thumbController = this.CreateOrGetSubController<ExchangeMaterialThumbController>( DalnomexThumbnailController.ThumbType.EXCHANGE_MATERIAL, ExchangeMaterialThumbController.Create );
		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.EXCHANGE_MATERIAL );

		int amount = Mathf.Max( reward.quantity, reward.max, reward.min );

		thumbController.UpdateExtendParam( amount );
	}

	/// <summary>
	/// Uses max as the shown value, not quantity or min.
	/// </summary>
	public void UpdatePoint( RewardNormalPointResponseData pointData )
	{
		this.UpdatePoint( pointData.type, ( int )pointData.max );
	}

	public void UpdatePoint( RewardTrainingPointResponseData pointData )
	{
		this.UpdatePoint( pointData.type, ( int )pointData.max );
	}

	/// <summary>
	/// LUNA gets a quantity label only when value is above 0; STAMINA passes value through; SUPPORT
	/// ignores it; any other point type changes nothing.
	/// </summary>
	public void UpdatePoint( GameEnum.PointType pointType, int value = 0 )
	{
		switch ( pointType ) {
		case GameEnum.PointType.LUNA:
			this.UpdateLuna();
			if ( value > 0 ) {
				var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );
				itemController.UpdateExtendParam(
					new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, value.ToString() )
				);
			}
			break;
		case GameEnum.PointType.STAMINA:
			this.UpdateStamina( value );
			break;
		case GameEnum.PointType.SUPPORT:
			this.UpdateSupport();
			break;
		}
	}

	/// <summary>
	/// The largest of the three counts is taken as a float, so its ToString is what the label
	/// shows; for example 1500 shows "1500".
	/// </summary>
	public void UpdatePointExpand( RewardDto reward )
	{
		if ( !reward.HasPointReward( GameEnum.RewardCategory.NORMAL ) ) {
			return;
		}

		var pointReward = reward.normal.point[ 0 ];
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		float amount = Mathf.Max( pointReward.quantity, pointReward.max, pointReward.min );
		itemController.UpdateExtendParam(
			new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
		);

	}

	/// <summary>
	/// Same largest-of-three rule on RewardInfo, held as an int.
	/// </summary>
	public void UpdatePointExpand( RewardInfo reward )
	{
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );
		int amount = Mathf.Max( reward.quantity, reward.max, reward.min );
		itemController.UpdateExtendParam(
			new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
		);
	}


	/// <summary>
	/// The long-press handler is set only when the flag is on; otherwise any existing handler is
	/// kept.
	/// </summary>
	public void UpdateLuna()
	{
		var lunaController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );
		lunaController.UpdateLuna();

		if ( this._isShowDetailWindow ) {
			lunaController.SetWindowData( ThumbDetailWindow.ContentType.LUNA );
			this.button.onLongPress = lunaController.ShowDetailWindow;
		}

		this.LoadAssetTex( lunaController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );
	}

	/// <summary>
	/// The amount goes to the item child; there is no detail-window wiring here.
	/// </summary>
	public void UpdateStamina( int amount = 0 )
	{
		var staminaController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );

		staminaController.UpdateStamina( amount );

		this.LoadAssetTex( staminaController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );
	}

	public void UpdateSupport()
	{
		var supportController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );
		supportController.UpdateSupport();

		if ( this._isShowDetailWindow ) {
			supportController.SetWindowData( ThumbDetailWindow.ContentType.SUPPORT );
			this.button.onLongPress = supportController.ShowDetailWindow;
		}

		this.LoadAssetTex( supportController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );
	}

	/// <summary>
	/// Shows the ITEM child in its alterna coin form with no long-press handling.
	/// </summary>
	public void UpdateAlternaCoin()
	{
		var alternaController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );

		alternaController.UpdateAlternaCoin();

		this.LoadAssetTex( alternaController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );
	}

	/// <summary>
	/// The quantity param is applied right after the load is started, so it does not wait for the
	/// texture to finish loading.
	/// </summary>
	public void UpdateQuartz( ItemExtendThumbController.ExtendItemParam param = null )
	{
		var quartzController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );
		quartzController.UpdateQuartz();

		if ( this._isShowDetailWindow ) {
			quartzController.SetWindowData( ThumbDetailWindow.ContentType.QUARTZ );
			this.button.onLongPress = quartzController.ShowDetailWindow;
		}

		this.LoadAssetTex( quartzController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );

		if ( param != null ) {
			quartzController.UpdateExtendParam( param );
		}

	}

	/// <summary>
	/// Uses only quantity, unlike the other Expand methods that take the largest of three; quantity
	/// 0 with max 10 shows "0".
	/// </summary>
	public void UpdateQuartzExpand( RewardDto reward )
	{
		if ( !reward.HasQuartzReward( GameEnum.RewardCategory.NORMAL ) ) {
			return;
		}
		var quartzReward = reward.normal.quartz[ 0 ];

		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );
		int amount = quartzReward.quantity;


		itemController.UpdateExtendParam(
			new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
		);
	}

	/// <summary>
	/// Same quantity-only rule as the RewardDto overload.
	/// </summary>
	public void UpdateQuartzExpand( RewardInfo reward )
	{
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );
		int amount = reward.quantity;
		itemController.UpdateExtendParam(
			new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
		);
	}

	/// <summary>
	/// SKILL keeps the 130 size and gets the skill mask material once the texture loads.
	/// </summary>
	public void UpdateSkillByAssetName( string assetName )
	{
		var skillController = this.CreateOrGetSubController<SkillThumbController>( DalnomexThumbnailController.ThumbType.SKILL, SkillThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.SKILL );
		skillController.UpdateSkillByAssetName( assetName );

		this.LoadAssetTex( skillController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.SKILL );
		} );
	}

	/// <summary>
	/// A level of 0 is passed to the child unchanged.
	/// </summary>
	public void UpdateSkill( Network.SkillInfo skill, int level = 0 )
	{
		var skillController = this.CreateOrGetSubController<SkillThumbController>( DalnomexThumbnailController.ThumbType.SKILL, SkillThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.SKILL );
		skillController.UpdateSkill( skill, level );

		this.LoadAssetTex( skillController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.SKILL );
		} );
	}

	/// <summary>
	/// Shares the DRESS key with the new-dress methods; the child stored under DRESS is whichever
	/// type first requested it.
	/// </summary>
	public void UpdateDress( string dressId )
	{
		var dressController = this.CreateOrGetSubController<DressThumbController>( DalnomexThumbnailController.ThumbType.DRESS, DressThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.DRESS );
		dressController.UpdateDress( dressId, false );

		this.LoadAssetTex( dressController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.DRESS );
		} );
	}

	/// <summary>
	/// Called without a callback, so a successful load does not resize or re-mask the texture; size
	/// and material remain as an earlier update left them.
	/// </summary>
	public void UpdateNewDress( string dressId )
	{
		var newDressController = this.CreateOrGetSubController<NewDressThumbController>( ThumbType.DRESS, NewDressThumbController.Create );

		this.ActiveThumbType( ThumbType.DRESS );
		newDressController.UpdateDress( dressId );
		this.LoadAssetTex( newDressController.assetName );
	}

	public void UpdateNewDressStory()
	{
		var newDressController = this.CreateOrGetSubController<NewDressThumbController>( ThumbType.DRESS, NewDressThumbController.Create );

		this.ActiveThumbType( ThumbType.DRESS );
		newDressController.UpdateDressStory();
		this.LoadAssetTex( newDressController.assetName );
	}

	/// <summary>
	/// Uses the separate DRESS_REWARD key, so it gets its own DressThumbController apart from the
	/// one under DRESS. The child is fixed at 130 and its shadow is hidden before loading.
	/// </summary>
	public void UpdateDressReward( string dressId, bool hasCharaIcon = false )
	{
		var dressController = this.CreateOrGetSubController<DressThumbController>( DalnomexThumbnailController.ThumbType.DRESS_REWARD, DressThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.DRESS_REWARD );
		dressController.UpdateDress( dressId, hasCharaIcon );
		dressController.SetThumbSize( DalnomexThumbnailController.DEFAULT_SIZE );
		dressController.ActiveShadow( false );

		if ( this._isShowDetailWindow ) {
			dressController.SetWindowData( dressId );
			this.button.onLongPress = dressController.ShowDetailWindow;
		}

		this.LoadAssetTex( dressController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.DRESS_REWARD );
		} );
	}

	/// <summary>
	/// Takes the same steps as the sub-member and voice methods: show the ITEM child, load its
	/// asset, then apply an optional param.
	/// </summary>
	public void UpdateStory( ItemExtendThumbController.ExtendItemParam param = null )
	{
		var storyController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );
		storyController.UpdateStory();
		this.LoadAssetTex( storyController.assetName, delegate {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );

		if ( param != null ) {
			storyController.UpdateExtendParam(param);
		}
	}

	public void UpdateSubMember( ItemExtendThumbController.ExtendItemParam param = null )
	{
		var subMemberController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );
		subMemberController.UpdateSubMember();
		this.LoadAssetTex( subMemberController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );

		if ( param != null ) {
			subMemberController.UpdateExtendParam(param);
		}
	}

	public void UpdateVoice( ItemExtendThumbController.ExtendItemParam param = null )
	{
		var voiceController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );
		voiceController.UpdateVoice();
		this.LoadAssetTex( voiceController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );

		if ( param != null ) {
			voiceController.UpdateExtendParam(param);
		}
	}

	/// <summary>
	/// The key item's master data is looked up only when the detail window is enabled.
	/// </summary>
	public void UpdateKeyItem( string keyItemId, bool userHas = false )
	{
		var keyItemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		this.ActiveThumbType( DalnomexThumbnailController.ThumbType.ITEM );
		keyItemController.UpdateKeyItem( keyItemId );

		if ( this._isShowDetailWindow ) {
			var keyItemInfo = DalnomexDataManager.GetMaster().GetKeyItem( keyItemId );
			keyItemController.SetWindowData( keyItemInfo );
			this.button.onLongPress = keyItemController.ShowDetailWindow;
		}

		this.LoadAssetTex( keyItemController.assetName, delegate () {
			this.SetTex( DalnomexThumbnailController.ThumbType.ITEM );
		} );

		// The count comes from the user's own holdings; a key item the user does not hold shows
		// "0".
		if ( userHas ) {
			int amount = 0;
			var keyItem = DalnomexDataManager.GetUser().GetUserKeyItem( keyItemId );
			if ( keyItem != null ) {
				amount = keyItem.quantity;
			}

			keyItemController.UpdateExtendParam(
				new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
			);
		}
	}

	/// <summary>
	/// Checks for a key item reward without a category, then reads the first normal key item and
	/// shows the largest of quantity, max and min.
	/// </summary>
	public void UpdateKeyItemExpand( RewardDto reward )
	{
		if ( !reward.HasKeyItemReward() ) {
			return;
		}

		var keyItemReward = reward.normal.key_item[ 0 ];
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );

		int amount = Mathf.Max( keyItemReward.quantity, keyItemReward.max, keyItemReward.min );
		itemController.UpdateExtendParam(
			new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
		);
	}

	/// <summary>
	/// Same largest-of-three count for a key item RewardInfo, applied to the ITEM child.
	/// </summary>
	public void UpdateKeyItemExpand( RewardInfo reward )
	{
		var itemController = this.CreateOrGetSubController<ItemExtendThumbController>( DalnomexThumbnailController.ThumbType.ITEM, ItemExtendThumbController.Create );
		int amount = Mathf.Max( reward.quantity, reward.max, reward.min );
		itemController.UpdateExtendParam(
			new ItemExtendThumbController.ExtendItemParam( ItemExtendThumbController.ItemExtendType.QUANTITY, amount.ToString() )
		);
	}

}

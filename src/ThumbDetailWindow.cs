/*
 * A medium item detail window without a close button, titled from a localization key. OnAwake sets
 * it up and creates its ThumbDetailContent, and both SetContent overloads forward to that content
 * and return the window for chaining.
 */
using UnityEngine;
using TalsaRa;

/// <summary>サムネ詳細ウインドウ</summary>
public class ThumbDetailWindow : DalnomexCommonWindowBase
{
	/// <summary>コンテンツ</summary>
	private ThumbDetailContent _content;

	/// <summary>ウィンドウタイトル</summary>
	private const string LOCALIZE_WINDOW_TITLE = "ui.popup.item.detail";

	/// <summary>コンテンツタイプ</summary>
	public enum ContentType
	{
		ITEM,
		EXCHANGE_MATERIAL,
		LUNA,
		QUARTZ,
		SUPPORT,
		/// <summary>
		/// ABILITY is handled by the ability-data overload, not by the type switch in
		/// ThumbDetailContent.
		/// </summary>
		ABILITY,
		DRESS,
		CARD,
		KEY_ITEM
	}

	/// <summary>生成</summary>
	public static ThumbDetailWindow Create(GameObject parent)
	{
		ThumbDetailWindow window = DalnomexCommonWindowBase.Create<ThumbDetailWindow>(parent);
		return window;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		isShowCloseButton = false;
		SetWindowSize<ThumbDetailWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M).SetTitle<ThumbDetailWindow>(Localize.Get(LOCALIZE_WINDOW_TITLE));
		// The content is parented to the window object itself, and both SetContent overloads use
		// it, so OnAwake must have run first.
		_content = ThumbDetailContent.Create(gameObject);
	}
	
	/// <summary>コンテンツ設定</summary>
	public ThumbDetailWindow SetContent(string id, string name, string description, ContentType type)
	{
		_content.SetContent(id, name, description, type);
		return this;
	}

	/// <summary>コンテンツ設定（称号はエンティティ概念がないので別設定）</summary>
	public ThumbDetailWindow SetContent(Dalnomex.Api.RewardNormalAbilityResponseData abilityData, string name, string description)
	{
		_content.SetContent(abilityData, name, description);
		return this;
	}
	
	/// <summary>親オブジェクト取得。ライフゲージのためイベントダンジョン画面限定</summary>
	public GameObject GetRootObject()
	{
		return rootObject;
	}
}

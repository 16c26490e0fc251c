/*
 * A common window for buying a stamina or arena recovery: Create builds it, and SetContentType
 * titles it by type, creates the matching RecoverContent on its base sprite and sizes it. The
 * SetParam methods then fill the content and return the window so calls can be chained.
 */
using UnityEngine;

/// <summary>回復ウインドウ</summary>
public class RecoverWindow : DalnomexCommonWindowBase
{

	/// <summary>回復ウィンドウの縦幅</summary>
	private const int WINDOW_HEIGHT = 530;

	/// <summary>コンテンツ</summary>
	private RecoverContent _content;
	
	/// <summary>回復タイプ</summary>
	private GameEnum.ShopType _type;

	/// <summary>生成</summary>
	public static RecoverWindow Create(GameObject parent, GameEnum.ShopType type)
	{
		RecoverWindow window = DalnomexCommonWindowBase.Create<RecoverWindow>(parent);
		window.SetContentType(type);
		return window;
	}

	/// <summary>Awake</summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		this.isShowCloseButton = false;
	}
	
	/// <summary>コンテンツタイプ設定</summary>
	public void SetContentType(GameEnum.ShopType type) {
		//回復アイテムによってタイトルを決める
		_type = type;
		string title = "";
		if (type == GameEnum.ShopType.RECOVER_ARENA)
		{
			title = Localize.Get("shop.recover_arena.title");
		}
		else
		{
			title = Localize.Get("shop.recover_energy.title");
		}

		//コンテンツ生成
		_content = RecoverContent.Create(baseSprite.gameObject, type);
		
		//ウィンドウをセット
		this.SetWindowSize<RecoverWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_M, WINDOW_HEIGHT).SetTitle<RecoverWindow>(title).SetContentsAnchor<RecoverWindow>(_content.gameObject);
	}
	
	/// <summary>
	/// スタミナパラメータ設定
	/// 主にアリーナ関連で使用
	/// </summary>
	public RecoverWindow SetParamEnergy(int before, int after) {
		if(_content != null){
			if (_type == GameEnum.ShopType.RECOVER_ARENA)
			{
				_content.ArenaEnergyBefore = before;
				_content.ArenaEnergyAfter = after;
			}
			else
			{
				// For stamina the after label shows before plus after, so before 3 and after 10
				// read 3 and 13; the arena path passes both values to the icon rows unchanged.
				int max = before + after;
				_content.EnergyBefore = before.ToString();
				_content.EnergyAfter = max.ToString();
			}
		}
		
		return this;
	}
	
	/// <summary>クオーツパラメータ設定</summary>
	public RecoverWindow SetParamQuartz(int before, int after) {
		// A negative after balance switches the content to its quartz shortage message; exactly
		// zero still counts as enough.
		if(_content != null){
			_content.QuartzBefore = before.ToString();
			_content.QuartzAfter = after.ToString();
			
			//クオーツ所持が不足している場合はコメントを変更しておく
			_content.SetQuartzMessage((after >= 0));
		}
		
		return this;
	}
	
	/// <summary>価格決め</summary>
	public RecoverWindow SetParamPrice(int price) {
		if(_content != null){
			_content.PriceMessage = price;
		}
		
		return this;
	}
}

/*
 * Provides small UI components. Item, dress and skill thumbnail controllers are each created from
 * a Resources prefab under a parent and expose an assetName that other code resolves to an image.
 * Each of them shifts widget depths by its own rule. The item thumbnail can also store detail data
 * and open a detail window. A movie component scales its render target to the screen. A rank
 * module animates an experience gauge across level-ups. A custom yield instruction waits for an
 * Animator state to finish.
 */
using UnityEngine;
using TalsaRa;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// The Update methods set assetName. SetWindowData copies the current assetName, so call it after
/// the matching Update call; ShowDetailWindow opens only while the two still match.
/// </summary>
public class ItemExtendThumbController : MonoBehaviourExtend,
	DalnomexThumbnailController.IThumbnailController
{
	//================================================================
	// static members

	public const string THUMB_ITEM_PREFIX = "img_item_";
	public const string LOCALIZE_WINDOW_LUNA = "reward.point.luna";
	public const string LOCALIZE_WINDOW_LUNA_DETAIL = "ui.popup.luna.detail";
	public const string LOCALIZE_WINDOW_QUARTZ = "common_coin.name";
	public const string LOCALIZE_WINDOW_QUARTZ_DETAIL = "ui.popup.quartz.detail";
	public const string LOCALIZE_WINDOW_SUPPORT = "reward.point.support";
	public const string LOCALIZE_WINDOW_SUPPORT_DETAIL = "ui.popup.support.detail";

	//================================================================
	// serialize members

	[SerializeField]
	private UILabel _nomalLabel = null;

	[SerializeField]
	private UILabel _strongLabel = null;

	[SerializeField]
	private UISprite _bg = null;

	//================================================================
	// enum

	public enum ItemExtendType
	{
		/// <summary>
		/// QUANTITY shows as "x{param1}".
		/// </summary>
		QUANTITY,
		/// <summary>
		/// VALUE shows as "{param1}/{param2}".
		/// </summary>
		VALUE
	}

	//================================================================
	// properties

	public string assetName { get; private set; }

	// keep param
	private string _thumbId;
	private string _thumbName;
	private string _thumbDescription;
	/// <summary>
	/// The assetName captured when the window data was last registered.
	/// </summary>
	private string _windowAssetName;
	private ThumbDetailWindow.ContentType _contentType;

	/// <summary>
	/// UIRootが必要になったらこのプロパティにアクセス（シーンチェンジ時の挙動を抑える）
	/// </summary>
	private GameObject uiRootGo {
		// Fetched lazily and cached after the first non-null result.
		get {
			if (_uiRootGo == null) {
				_uiRootGo = ScreenManager.GetUIRootObject();
			}
			return _uiRootGo;
		}
	}
	private GameObject _uiRootGo = null;

	//================================================================
	// methods

	public static ItemExtendThumbController Create(GameObject parent)
	{
		ItemExtendThumbController thumb =
			Instantiate<ItemExtendThumbController>(
				Resources.Load<ItemExtendThumbController>("Prefabs/ItemExtendThumbBase"));
		
		thumb.MoveParentWithLocalTransform(parent);

		return thumb;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		// Hides both labels; a later UpdateExtendParam or UpdateLabelColor shows one again.
		_nomalLabel.gameObject.SetActive(false);
		_strongLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// アイテム情報反映
	/// </summary>
	/// <param name="info">アイテム情報</param>
	public void UpdateItem(Network.ItemInfo info,
		ExtendItemParam extendParam = null)
	{
		// For example, itemId 123 gives "img_item_123".
		assetName = THUMB_ITEM_PREFIX + info.itemId;
		if (extendParam != null)
		{
			UpdateExtendParam(extendParam);
		}
	}

	/// <summary>
	/// 追加情報反映
	/// </summary>
	/// <param name="extendParam">追加情報</param>
	public void UpdateExtendParam(ExtendItemParam extendParam)
	{
		// Always switches back to the normal label and hides the strong one.
		_nomalLabel.gameObject.SetActive(true);
		_strongLabel.gameObject.SetActive(false);

		// Any other type leaves the label text unchanged.
		switch (extendParam.type)
		{
		case ItemExtendType.QUANTITY:
			{
				_nomalLabel.text = string.Format("x{0}", extendParam.param1);
			}
			break;

		case ItemExtendType.VALUE:
			{
				_nomalLabel.text = string.Format("{0}/{1}",
					extendParam.param1, extendParam.param2);
			}
			break;
		}
	}

	public void UpdateLabelColor(DalnomexLabelColor.ColorType colorType)
	{
		switch (colorType)
		{
		// Any color other than SP_STRONG shows the normal label.
		default:
			_nomalLabel.gameObject.SetActive(true);
			_strongLabel.gameObject.SetActive(false);
			break;

		case DalnomexLabelColor.ColorType.SP_STRONG:
			_nomalLabel.gameObject.SetActive(false);
			_strongLabel.gameObject.SetActive(true);
			// Copies the text already on the normal label, so set the text first.
			_strongLabel.text = _nomalLabel.text;
			break;
		}
	}

	/// <summary>
	/// サムネイルの中身のデプスの階層をずらす
	/// </summary>
	/// <param name="baseDepth">ずらすデプス値</param>
	public void SetDepth(int baseDepth)
	{
		// 自身とすべての子供のデプスをずらす
		SetChildDepth(this.transform, baseDepth);

		// 背景を一つ下の階層に設置
		_bg.depth = baseDepth - 2;
	}

	/// <summary>
	/// 次のDetphを計算して更に次の子供を呼び出す
	/// </summary>
	private void SetChildDepth(Transform Tranceform, int baseDepth)
	{
		// Adds baseDepth to each descendant's widget, recursing depth-first; the root itself is
		// skipped. For example, a child at depth 3 with baseDepth 10 becomes 13. Calling it twice
		// shifts twice.
		int childCount = Tranceform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform childTranceform = Tranceform.GetChild(i);

			UIWidget widget =
				childTranceform.gameObject.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.depth += baseDepth;
			}

			// さらに子供を巡回
			SetChildDepth(childTranceform, baseDepth);
		}
	}

	/// <summary>
	/// 表示：ルナ
	/// </summary>
	public void UpdateLuna()
	{
		assetName = "img_item_luna";
	}

	/// <summary>
	/// 表示：スタミナ
	/// </summary>
	public void UpdateStamina( int amount = 0 )
	{
		string staminaFix = string.Empty;
		// Amounts 1–10 add "-s", 11–20 add "-m" and 21–30 add "-l". Zero, negatives and amounts
		// over 30 give no suffix; for example, 15 gives "img_item_stamina-m".
		if ( amount > 0 && amount <= 10 )
		{
			staminaFix = string.Format( "-{0}", "s" );
		}
		else if ( amount > 10 && amount <= 20 )
		{
			staminaFix = string.Format( "-{0}", "m" );
		}
		else if ( amount > 20 && amount <= 30 )
		{
			staminaFix = string.Format( "-{0}", "l" );
		}

		assetName = "img_item_stamina" + staminaFix;
	}

	/// <summary>
	/// 表示：サポートポイント
	/// </summary>
	public void UpdateSupport()
	{
		assetName = "img_item_supportpt";
	}

	/// <summary>
	/// 表示：代理抽選
	/// </summary>
	public void UpdateAlternaCoin()
	{
		assetName = "img_item_alternacoin";
	}

	/// <summary>
	/// 表示：クォーツ
	/// </summary>
	public void UpdateQuartz()
	{
		assetName = "img_item_quartz";
	}

	/// <summary>
	/// 表示：ストーリーカギ
	/// </summary>
	public void UpdateStory()
	{
		assetName = "img_item_story";
	}

	/// <summary>
	/// 表示：助っ人カギ
	/// </summary>
	public void UpdateSubMember()
	{
		assetName = "img_item_submember";
	}

	public void UpdateVoice()
	{
		assetName = "img_item_voice";
	}
	/// <summary>
	/// 表示：キーアイテム
	/// </summary>
	/// <param name="keyItemId">キーアイテムID</param>
	public void UpdateKeyItem(string keyItemId,
		ExtendItemParam extendParam = null)
	{
		// Key items share the "img_item_" prefix with regular items.
		assetName = THUMB_ITEM_PREFIX + keyItemId;
		if (extendParam != null)
		{
			UpdateExtendParam(extendParam);
		}
	}

	/// <summary>
	/// ウィンドウ用のデータ登録
	/// </summary>
	public void SetWindowData(Network.ItemInfo info)
	{
		SetInternalWindowData(info.itemId, info.name, info.description, 
			ThumbDetailWindow.ContentType.ITEM);
	}

	/// <summary>
	/// ウィンドウ用のデータ登録
	/// </summary>
	public void SetWindowData(Network.KeyItemInfo info)
	{
		SetInternalWindowData(info.keyItemId, info.name, info.description, 
			ThumbDetailWindow.ContentType.KEY_ITEM);
	}

	/// <summary>
	/// ウィンドウ用のデータ登録
	/// </summary>
	/// <param name="contentType">リソースタイプ</param>
	public void SetWindowData(ThumbDetailWindow.ContentType contentType)
	{
		// Content types other than LUNA, QUARTZ and SUPPORT register nothing, so earlier window
		// data stays.
		switch (contentType)
		{
		case ThumbDetailWindow.ContentType.LUNA:
			// The id is null for these types; the name and description come from localization
			// keys.
			SetInternalWindowData(null, Localize.Get(LOCALIZE_WINDOW_LUNA), 
				Localize.Get(LOCALIZE_WINDOW_LUNA_DETAIL), 
				ThumbDetailWindow.ContentType.LUNA);
			break;
		case ThumbDetailWindow.ContentType.QUARTZ:
			SetInternalWindowData(null, Localize.Get(LOCALIZE_WINDOW_QUARTZ), 
				Localize.Get(LOCALIZE_WINDOW_QUARTZ_DETAIL), 
				ThumbDetailWindow.ContentType.QUARTZ);
			break;
		case ThumbDetailWindow.ContentType.SUPPORT:
			SetInternalWindowData(null, Localize.Get(LOCALIZE_WINDOW_SUPPORT), 
				Localize.Get(LOCALIZE_WINDOW_SUPPORT_DETAIL), 
				ThumbDetailWindow.ContentType.SUPPORT);
			break;
		}
	}

	/// <summary>
	/// 内部用：ウィンドウ登録
	/// </summary>
	private void SetInternalWindowData(string id, string name, 
		string description, ThumbDetailWindow.ContentType contentType)
	{
		_thumbId = id;
		_thumbName = name;
		_thumbDescription = description;
		_contentType = contentType;
		// Captures assetName so a later asset change suppresses the stale detail window.
		_windowAssetName = assetName;
	}

	/// <summary>
	/// 詳細表示
	/// </summary>
	public void ShowDetailWindow()
	{
		// 非表示やアセット名が変わっている場合は出力しない
		if (!this.gameObject.activeSelf || _windowAssetName != assetName || uiRootGo == null)
		{
			// Skips when the thumbnail is inactive, its asset has changed since SetWindowData, or
			// no UI root is found.
			return;
		}

		// The window is parented to the UI root, not to the thumbnail.
		ThumbDetailWindow window = ThumbDetailWindow.Create(uiRootGo);
		window.SetContent(
			id: _thumbId,
			name: _thumbName,
			description: _thumbDescription,
			type: _contentType);
		
		// A single close button that closes this window.
		window.AddWindowButton(DalnomexCommonWindowBase.ButtonType.SINGLE_CLOSE,
			delegate() { window.Close(); });
		
		window.Open();
	}

	#region "IThumbnailController に必要な実装"
	/// <summary>
	/// Explicit interface member returning this component's GameObject.
	/// </summary>
	GameObject DalnomexThumbnailController.IThumbnailController.gameObject
	{
		get { return this.gameObject; }
	}
	#endregion //"IThumbnailController に必要な実装"

	//================================================================
	// inner class
	public class ExtendItemParam
	{
		/// <summary>
		/// param2 defaults to empty, so a VALUE without it shows as "5/".
		/// </summary>
		public ExtendItemParam(ItemExtendType type, string param1, string param2 = "")
		{
			this.type = type;
			this.param1 = param1;
			this.param2 = param2;
		}

		public ItemExtendType type { get; private set; }
		public string param1 { get; private set; }
		public string param2 { get; private set; }
	}

}

/// <summary>
/// On Start, scales the render object to the screen size and then has the player resize.
/// </summary>
public class MovieFullScreen : MonoBehaviourExtend
{
	private enum ScreenType
	{
		HORIZONTAL,
		VERTICAL,
	}
	
	[SerializeField]
	private MediaPlayerCtrl _player;

	[SerializeField]
	private GameObject _renderObject;

	[SerializeField]
	private ScreenType _screenType;

	void Start()
	{
		Resize();
	}

	void Resize()
	{
		// HORIZONTAL swaps the axes: a ScreenSize of (720, 1280) gives scale (1280, 720, 1).
		// VERTICAL uses the size as it is.
		if(_screenType == ScreenType.HORIZONTAL)
			_renderObject.transform.localScale = new Vector3(ScreenManager.ScreenSize.y,ScreenManager.ScreenSize.x,1.0f);
		else
			_renderObject.transform.localScale = new Vector3(ScreenManager.ScreenSize.x, ScreenManager.ScreenSize.y, 1.0f);
		// プレイヤーのスケールを変えて再描画
		_player.Resize();
	}
}
/// <summary>
/// サムネイルをスプライト一枚で簡単に表示するもの
/// </summary>	
public class NewDressThumbController : MonoBehaviourExtend,
	DalnomexThumbnailController.IThumbnailController
{		

	public string assetName { get; private set; }

	/// <summary>
	/// The root's widget, looked up lazily in SetDepth.
	/// </summary>
	private UIWidget widget;

	public static NewDressThumbController Create( GameObject parent )
	{
		NewDressThumbController thumb = 
			Instantiate<NewDressThumbController>( 
				Resources.Load<NewDressThumbController>( "Prefabs/NewDressThumbBase" ) );

		thumb.MoveParentWithLocalTransform( parent );

		return thumb;
	}

	/// <summary>
	/// 初期化
	/// </summary>	
	public void Initialize()
	{
		// とりあえず、特に初期データをもっていない
	}

	/// <summary>
	/// ドレス情報反映
	/// </summary>
	/// <param name="dressId">ドレスID</param>
	public void UpdateDress( string dressId )
	{
		Network.DressInfo dressInfo = DalnomexDataManager.GetMaster().GetDressInfo( dressId );
		// A missing dress or empty icon id logs an error and keeps the previous assetName.
		if( dressInfo == null || string.IsNullOrEmpty( dressInfo.resourceIconId ) )
		{
			Debug.LogError( "DressIconData not found." + dressId );
			return;
		}
        assetName = dressInfo.resourceIconId;
	}

	/// <summary>
	/// カードストーリー表示
	/// </summary>
	public void UpdateDressStory()
	{
		// ドレス解放前表示なので、ドレスオブジェクトなどは用意されていない。その為、また今回のドレスリソース名の更新を行う予定がある為、アセットをべた貼りでエンジョイ。
		assetName = DalnomexResourceDefine.Image.CARD_STORY_ICON;
	}

	/// <summary>
	/// サムネイルの中身のデプスの階層をずらす
	/// </summary>
	/// <param name="baseDepth">ずらすデプス値</param>
	public void SetDepth(int baseDepth)
	{
		if (widget == null){
			widget = this.gameObject.GetComponent<UIWidget>();
		}

		// Without a root widget, the old depth counts as 0, so children shift by baseDepth.
		int oldDepth = 0;
		int afterDepth = baseDepth;
		if (widget != null)
		{
			oldDepth = widget.depth;
			afterDepth = baseDepth;
			widget.depth = afterDepth;
		}

		// 自身とすべての子供のデプスをずらす
		SetChildDepth(this.transform, afterDepth, oldDepth);
	}
	/// <summary>
	/// 次のDetphを計算して更に次の子供を呼び出す
	/// </summary>
	private void SetChildDepth(Transform Tranceform, int parentDepth, int parentOldDepth)
	{
		int childCount = Tranceform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform childTranceform = Tranceform.GetChild(i);
			UIWidget widget = childTranceform.gameObject.GetComponent<UIWidget>();

			// Nodes without a widget pass their parent's old and new depths down unchanged.
			int oldDepth = parentOldDepth;
			int afterDepth = parentDepth;

			if (widget != null)
			{
				oldDepth = widget.depth;
				// Keeps each widget's offset from its nearest widget ancestor. For example, root
				// 5→20 moves a child at 6 to 21, and a grandchild at 8 to 8+21−6 = 23.
				afterDepth = widget.depth + parentDepth - parentOldDepth;
				widget.depth = afterDepth;
			}

			// さらに子供を巡回
			SetChildDepth(childTranceform, afterDepth, oldDepth);
		}
	}

	#region "IThumbnailController に必要な実装"
	GameObject DalnomexThumbnailController.IThumbnailController.gameObject
	{
		get { return this.gameObject; }
	}
	#endregion //"IThumbnailController に必要な実装"

}

public class SkillThumbController : MonoBehaviourExtend,
	DalnomexThumbnailController.IThumbnailController
{
	//================================================================
	// serialize members

	[SerializeField]
	private UILabel _skillLabel;

	[SerializeField]
	private UILabel _maxLabel;

	//================================================================
	// properties

	public string assetName { get; private set; }

	public Network.SkillInfo skillInfo { get; private set; }

	public int level { get; private set; }

	/// <summary>
	/// The running looping fade; it is killed on disable and before each UpdateSkill.
	/// </summary>
	DG.Tweening.Sequence seq_;

	UIWidget _widget;

	//================================================================
	// methods

	void OnDisable()
	{
		if( seq_ != null )
		{
			seq_.Kill();
		}
	}

	/// <summary>
	/// スキルサムネイルのインスタンスを生成.
	/// </summary>
	/// <returns>生成したスキルサムネイルのインスタンス.</returns>
	public static SkillThumbController Create(GameObject parent)
	{
		SkillThumbController thumb = Instantiate(
				Resources.Load<SkillThumbController>("Prefabs/SkillThumbBase")) as SkillThumbController;
		
		thumb.MoveParentWithLocalTransform(parent);

		return thumb;

	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
	{

		// Hides both the level and max labels.
		_skillLabel.enabled = _maxLabel.enabled = false;

	}

	/// <summary>
	/// スキル情報反映.
	/// </summary>
	/// <param name="assetName">アセット名.</param>
	public void UpdateSkillByAssetName( string assetName )
	{

		// Shows a raw asset and clears the level and skill data.
		this.assetName = assetName;
		level = 0;
		skillInfo = null;

	}

	public void UpdateSkill(Network.SkillInfo skillInfo, int level = 0)
	{

		// The icon asset name is built from the skill's resource id.
		assetName = DalnomexResourceDefine.Image.GetSkillIcon( skillInfo.iconResourceId );
		this.skillInfo = skillInfo;
		this.level = level;

		if( seq_ != null )
		{
			seq_.Kill();
		}

		// Labels and a fade start only for a level above 0.
		if( level > 0 && skillInfo != null )
		{

			// 「リーダー」スキルのときはスキルレベル表示はしない
			if (skillInfo.skillType == GameEnum.BattleSkillType.LEADER)
			{
				// Leader skills return here, with no label and no fade started.
				return;
			}

			// At max level the max label fades; otherwise the localized level text fades.
			if ( skillInfo.maxLevel == level )
			{
				_maxLabel.enabled = true;
				seq_ = DalnomexCommonAnimation.LoopFadeAnim( _maxLabel );

			}
			else
			{
				_skillLabel.text = Localize.Get( "home.card_skill.skill_level", level );
				_skillLabel.enabled = true;
				seq_ = DalnomexCommonAnimation.LoopFadeAnim( _skillLabel );
			}

			seq_.Play();

		}

	}

	/// <summary>
	/// サムネイルの中身のデプスの階層をずらす
	/// </summary>
	/// <param name="baseDepth">ずらすデプス値</param>
	public void SetDepth(int baseDepth)
	{
		if (_widget == null)
		{
			// Obtains a UIWidget on the root through WeakAddComponent, cached for later calls.
			_widget = WeakAddComponent<UIWidget>(this.gameObject);
		}
		_widget.depth = baseDepth;

		// 自身とすべての子供のデプスをずらす
		SetChildDepth(this.transform, baseDepth);
	}

	/// <summary>
	/// 次のDetphを計算して更に次の子供を呼び出す
	/// </summary>
	private void SetChildDepth(Transform Tranceform, int baseDepth)
	{
		// Sets each descendant widget to the same depth as the root, instead of offsetting it.
		int childCount = Tranceform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Transform childTranceform = Tranceform.GetChild(i);

			UIWidget widget =
				childTranceform.gameObject.GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.depth = baseDepth;
			}

			// さらに子供を巡回
			SetChildDepth(childTranceform, baseDepth);
		}
	}

	#region "IThumbnailController に必要な実装"
	GameObject DalnomexThumbnailController.IThumbnailController.gameObject
	{
		get { return this.gameObject; }
	}
	#endregion //"IThumbnailController に必要な実装"

}

namespace Home {
	/// <summary>
	/// Shows a rank number and an experience gauge. _currentRank records the shown rank, and
	/// AddExpAnimation counts level-ups from it.
	/// </summary>
	public class UserRankModuleController : UnityEngine.MonoBehaviour {
		[UnityEngine.SerializeField]
		private UISprite baseSprite;

		[UnityEngine.SerializeField]
		private UISprite gaugeSprite;

		[UnityEngine.SerializeField]
		private UILabel rankLabel;

		private const float SECOND_PER_LEVEL = 0.8f;
		private int _currentRank = 1;

		public void SetDepth(int depth) {
			baseSprite.depth = depth;
			// The gauge and label sit one above the base.
			gaugeSprite.depth = baseSprite.depth + 1;
			rankLabel.depth = baseSprite.depth + 1;
		}

		public void SetRank(int rank, int currentExp, int maxExp) {
			// Integer experience becomes a fraction; for example, 30 of 120 gives 0.25.
			SetRank(rank, (float) currentExp / (float) maxExp);
		}

		public void SetRank(int rank, float expShare) {
			rankLabel.text = string.Empty + rank;
			gaugeSprite.fillAmount = expShare;
			_currentRank = rank;
		}

		public void AddExpAnimation(int afterRank, int afterExp, int afterMax, System.Action callback = null) {
			StartCoroutine(_AddExpAnimation(afterRank, afterExp, afterMax, callback));
		}

		private System.Collections.IEnumerator _AddExpAnimation(int afterRank, int afterExp, int afterMax, System.Action callback) {
			// The count of level-ups to animate; zero or negative skips the loop.
			int levelupCount = afterRank - _currentRank;
			float diff = 0.0f;
			float time = 0.0f;
			// 途中レベルアップ分のエフェクトを再生
			for (int i = 0; i < levelupCount; ++i) {
				// The first level-up fills from the current gauge; later ones start empty.
				if (i != 0) {
					gaugeSprite.fillAmount = 0.0f;
				}
				// Duration is proportional to the remaining fill: at 0.25 it takes 0.75 × 0.8 =
				// 0.6 s.
				time = ((1.0f - gaugeSprite.fillAmount) * SECOND_PER_LEVEL);
				DG.Tweening.DOTween.To(() => gaugeSprite.fillAmount, x => gaugeSprite.fillAmount = x, 1.0f, time)
				.SetEase(DG.Tweening.Ease.Linear);
				// Waits for the computed duration rather than for the tween itself.
				yield return new UnityEngine.WaitForSeconds(time);

				gaugeSprite.fillAmount = 0.0f;
				// The label steps up one rank per filled gauge.
				rankLabel.text = string.Empty + (++_currentRank);
			}

			// 最終ランクの経験値ゲージを上げる
			float goal = (float) afterExp / (float) afterMax;
			diff = goal - gaugeSprite.fillAmount;
			// Duration is diff² + 1 seconds: filling 0 to 0.5 takes 1.25 s, and even no change
			// takes 1 s.
			time = (diff * diff) + 1.0f;
			DG.Tweening.DOTween.To(() => gaugeSprite.fillAmount, x => gaugeSprite.fillAmount = x, goal, time)
				.SetEase(DG.Tweening.Ease.OutQuad);
			yield return new UnityEngine.WaitForSeconds(time);

			// Invoked once, after the final fill's wait.
			if (callback != null) {
				callback();
			}
		}
	}
}

/// <summary>
/// Keeps a coroutine waiting while the Animator layer stays in the state captured at construction
/// and that state's normalizedTime is below 1.
/// </summary>
public class WaitForAnimation : CustomYieldInstruction
{
	readonly Animator _animator;
	readonly int _layerNo;
	readonly int _hash;

	public WaitForAnimation(Animator animator, int layerNo)
	{
		_animator = animator;
		_layerNo = layerNo;
		// The state hash is taken at construction, so create this after the target state has been
		// entered.
		_hash = _animator.GetCurrentAnimatorStateInfo(_layerNo).fullPathHash;
	}

	public override bool keepWaiting
	{
		get
		{
			var stateInfo = _animator.GetCurrentAnimatorStateInfo(_layerNo);
			// Moving to another state, or normalizedTime reaching 1, ends the wait.
			return _hash == stateInfo.fullPathHash && stateInfo.normalizedTime < 1f;
		}
	}
}

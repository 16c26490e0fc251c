/*
 * Controls the dressing screen UI: tabs with one scroll view each, thumbnail cells for dresses and
 * accessories, the selected dress name, the decide button, a collider toggle, the battle-style
 * button and a timed description hint. Awake indexes each tab by its TabType. SetUp resets the
 * visible state, and CreateDressIcons then builds the cells for one tab and hands them to its
 * scroll view. Cells call back through OnSelectIcon and OnReleaseIcon, which act on the icons of
 * the tab stored in _tabType, the one last reported by OnTabChange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using TalsaRa;
using DG.Tweening;

namespace Home.Dressing
{
	public class DressingUIController : MonoBehaviour
	{
		const float DESCRIPTION_CLEAR_TIME = 3f;

		/// <summary>
		/// Groups a tab button with its scroll view and the cells currently shown in it.
		/// </summary>
		class TabInfo
		{
			public DressingTabController tab;
			public DressScrollViewController scrollView;
			/// <summary>
			/// Null until CreateDressIcons has run for this tab.
			/// </summary>
			public List<DressRealCell> icons;
		}

		[SerializeField]	DressingModelController		_modelController;
		[SerializeField]	List<DressingTabController>	_dressTabs;
		[SerializeField]	List<DressScrollViewController>	_scrollViews;
		[SerializeField]	DressingDisplayButton		_styleChangeButton;
		[SerializeField]	UILabel						_styleChangeButtonText;
		[SerializeField]	DressingDisplayButton		_decideButton;
		[SerializeField]	GameObject					_collider;
		[SerializeField]	ObserverMode				_observerMode;
		[SerializeField]	DressingDisplay				_display;
		[SerializeField]	GameObject 					_dressName;
		[SerializeField]	UILabel						_dressNameLabel;
		[SerializeField]	UISprite					_description;
		[SerializeField]	UILabel						_descriptionLabel;
		[SerializeField]	DressRealCell				_dressThumbPref;

		Dictionary<TabType, TabInfo> _tabInfo;
		TabType				_tabType;

		Coroutine			_coroutine;

		void Awake()
		{
			_tabInfo = new Dictionary<TabType, TabInfo>();
			// 各タブの情報をまとめて、TabTypeに対応したDictionaryに入れる。
			foreach(DressingTabController tabInfo in _dressTabs)
			{
				TabInfo tab = new TabInfo();
				tab.tab = tabInfo;
				tab.scrollView = tabInfo.GetScrollView();
				// Dictionary.Add throws if two tabs report the same TabType.
				_tabInfo.Add(tabInfo.GetTabType(), tab);
			}
		}

		public void SetUp(HomeSceneManager manager)
		{
			// ダイアログ画像の更新
			_SetTargetDressName(string.Empty);

			// This matches _SetTabButton, which makes the dress tab the selected one.
			_tabType = TabType.DRESS;

			// 着せ替え確定状態を、無効に設定
			SetDecideButtonActive(false);

			// タブのボタンの情報をセットアップする。
			foreach(DressingTabController tab in _dressTabs)
			{
				// 着せ替え状態変化用のデリゲートを設定
				tab.onTabChange = OnTabChange;
			}

			_styleChangeButtonText.text = _GetStyleChangeButtonText(_modelController.battleStyle);

			// タブのボタン状態を初期状態に設定
			_SetTabButton();
			// The description hint starts fully transparent.
			_description.color = new Color(1f,1f,1f,0f);
			_collider.SetActive(false);
		}

		public void Reset()
		{
			// タグの情報をすべてリセット
			foreach(TabInfo info in _tabInfo.Values)
			{
				// Only the scroll views are reset; the icons lists keep their cells.
				info.scrollView.Reset();
			}
		}

		// dressInfoを表示する。
		public void CreateDressIcons(List<DressInfo> dressInfoList, TabType tabType, Dictionary<GameEnum.DressType, string> characterDresses)
		{
			// tabTypeを指定して、適切なものにする。
			TabInfo tabInfo = null;
			_tabInfo.TryGetValue(tabType, out tabInfo);
			// An unknown tab type, or a tab without a scroll view, builds nothing.
			if(tabInfo != null && tabInfo.scrollView != null)
			{
				// ダミーアイコンのためのリストを確保
				List<DressRealCell> dummyIcons = new List<DressRealCell>();

				// The accessory tab begins with one cell that has no dress info and is used to
				// take accessories off, so it comes first in the scroll view.
				if(tabType == TabType.ACCE)
				{
					DressRealCell cellInstance = GameObject.Instantiate(_dressThumbPref);
					// はずす時のスロットの生成
					cellInstance.SetUp(_display, null, false);
					// スクロールビューのスロットの内容を変更してくるように設定
					cellInstance.onReleaseIcon = OnReleaseIcon;
					// ダミーアイコンにこの情報を記録
					dummyIcons.Add(cellInstance);
				}

				CharacterDressesInfo characterDress = null;
				// On the accessory tab, a dress whose id equals the character's own dress id of
				// the same type is skipped.
				if(tabType == TabType.ACCE)
				{
					// The character is the one currently shown by the display.
					var characterInfo = DalnomexDataManager.GetMaster().GetCharacterInfo(_display.GetCharacterId());
					if(characterInfo != null)
					{
						characterDress = characterInfo.dresses;
					}
				}
				// インスタンスを作成する。
				foreach(DressInfo dressInfo in dressInfoList)
				{
					// 現在装備している装飾品かどうか、キャラデフォルトかどうかをチェックする
					if (characterDress != null && dressInfo.dressId == characterDress.GetDressId(dressInfo.type))
					{
						continue;
					}

					//	インスタンス生成
					DressRealCell cellInstance = GameObject.Instantiate(_dressThumbPref);
					//	着せ替えアイコンの情報を受け渡す
					cellInstance.SetUp(_display, dressInfo, characterDresses.ContainsValue(dressInfo.dressId));
					// スクロールビューのスロットにパネルの状態を変更させるために、delegate関数をセットしておく。
					cellInstance.onSelect = OnSelectIcon;
					// 装着済みかどうかを、スクロールビューのスロットの着せ替えアイコンに変更して貰うために、
					// delegate関数をセットしておく。
					cellInstance.onReleaseIcon = OnReleaseIcon;
					// スクロールビューに渡すために、リストに追加する
					dummyIcons.Add(cellInstance);
				}
				// スクロールビューに、SetDressIcons関数を呼び出して、渡している。
				StartCoroutine(tabInfo.scrollView.SetDressIcons(dummyIcons));
				// 現在の情報として、ダミーアイコンの配列を残しておく。
				tabInfo.icons = dummyIcons;
			}
		}

		void _SetTargetDressName(string dressName)
		{
			_dressNameLabel.text = dressName;
			if(!string.IsNullOrEmpty(dressName))
			{
				_dressName.SetActive(true);
			}
			else
			{
				_dressName.SetActive(false);
			}
		}

		void _SetTabButton()
		{
			// 衣装タブを初期表示として、装飾品タブは選択可能になっている。
			DressingTabController currentTab = null;
			// 衣装のタブを取る。
			TabInfo info;
			// If no tab has the DRESS type, every tab is set up as not selected.
			if (_tabInfo.TryGetValue(TabType.DRESS, out info))
			{
				currentTab = info.tab;
			}
			if(currentTab != null)
			{
				currentTab.Setup(true);
			}

			// tablistの中で選択されているタブを有効に、それ以外のタブを無効にする。
			foreach(DressingTabController tab in _dressTabs)
			{
				if(tab != currentTab)
				{
					tab.Setup(false);
				}
			}
		}

		// タブが切り替わった時に、他のタブへの通知するための関数
		void OnTabChange(DressingTabController selectedTab)
		{
			// This decides which tab's icons the later select and release callbacks act on. The
			// selected tab itself is not touched here.
			_tabType = selectedTab.GetTabType();

			foreach(DressingTabController tab in _dressTabs)
			{
				if(tab != selectedTab)
				{
					tab.SetStatus(false);
				}
			}
		}

		// 着せ替えアイコンが別のアイコンによって、選択された時のデリゲート
		void OnSelectIcon(DressRealCell selectedIcon)
		{
			TabInfo tabInfo = null;
			// 着せ替えアイコンが選択された場合、選択状態を自分以外解除する。
			if (_tabInfo.TryGetValue(_tabType, out tabInfo))
			{
				// 対象のタブを取る
				List<DressRealCell> icons = tabInfo.icons;
				// 選択状態解除
				foreach(DressRealCell icon in icons)
				{
					// Every other icon loses its selection, and the chosen icon gets it
					// afterwards, even when no icon list is found for the tab.
					if(icon != selectedIcon)
					{
						icon.DestroySelect();
					}
				}
			}

			// 自分に選択状態を作る
			selectedIcon.CreateSelect();

			_SetTargetDressName(selectedIcon.dressInfo.name);
		}

		// 着せ替えアイコンが別のアイコンによって、拡大表示された時のデリゲート
		void OnReleaseIcon(GameEnum.DressingType equip, DressRealCell equipedIcon)
		{
			TabInfo tabInfo = null;
			// 装着表示は、押されたアイコン以外、一旦解除する
			if (_tabInfo.TryGetValue(_tabType, out tabInfo))
			{
				// With REMOVE, no equip marks are cleared, and only the description hint may
				// appear.
				if(equip != GameEnum.DressingType.REMOVE)
				{
					// 対象のタブを取る
					List<DressRealCell> icons = tabInfo.icons;
					// 装着表示解除
					foreach(DressRealCell icon in icons)
					{
						// Icons without dress info, such as the removal cell, are never cleared
						// here. If the pressed icon is the removal cell, every other equipped icon
						// in the tab is cleared; otherwise only the icons of the same dress type
						// are cleared.
						if( icon != equipedIcon && icon.dressInfo != null )
						{
							if( (equipedIcon.dressInfo == null) || (icon.dressInfo.type == equipedIcon.dressInfo.type) )
							{
								icon.DestroyEquip();
							}
						}
						if(equip == GameEnum.DressingType.REMOVE && icon == equipedIcon)
						{
							icon.DestroyEquip();
						}
					}
				}
			}

			// DRESS marks the pressed icon as equipped after the clearing above.
			if(equip == GameEnum.DressingType.DRESS)
			{
				// 装着表示にする
				equipedIcon.CreateEquip();
			}
			else if(equip == GameEnum.DressingType.REMOVE)
			{
				// For REMOVE, the hint is shown unless the icon is equipped and its type is NONE.
				if(equipedIcon.IsEquiped() == false|| equipedIcon.dressInfo.type != GameEnum.DressType.NONE )
				{
					//	進行中のものがあれば強制リセットして新規で始動
					if( _coroutine != null )
					{
						// Stopping the running coroutine restarts the three-second timer, so a new
						// hint gets its full time on screen.
						StopCoroutine(_coroutine);
						_coroutine = null;
					}
					_coroutine = StartCoroutine(_ShowDescription(equipedIcon));
				}
			}
		}

		public void SetDecideButtonActive(bool active)
		{
			if(active)
			{
				_decideButton.Enabled();
			}
			else
			{
				_decideButton.Disable();
			}
		}

		public void SetColliderActive(bool act)
		{
			_collider.SetActive(act);
		}

		IEnumerator _ShowDescription(DressRealCell equipedIcon)
		{
			// The hint appears at full opacity at once; DOKill stops any fade still running from
			// an earlier hint.
			_description.color = Color.white;
			_description.DOKill();
			_descriptionLabel.text = Localize.Get(
				_GetDescriprionTextPath(equipedIcon.IsEquiped(),equipedIcon.dressInfo.type));
			yield return new WaitForSeconds(DESCRIPTION_CLEAR_TIME);
			// After the delay, the alpha tweens from its current value to 0 over one second. The
			// sequence targets _description so that DOKill can stop it.
			var seq = DOTween.Sequence();
			seq.Append(DOTween.To(()=>_description.color.a,
				(a)=>_description.color = new Color(1f,1f,1f,a),0f ,1f));
			seq.SetTarget(_description);
			seq.Play();
		}			

		// 説明文章の取得
		string _GetDescriprionTextPath(bool equip, GameEnum.DressType dress)
		{
			// 表明時情報の更新
			if(dress == GameEnum.DressType.NONE)
			{
				// Type NONE picks the dress message whatever the equip state; for other types, an
				// equipped icon picks the removal message.
				return "dressing.dress_popup_message";
			}
			else if(equip == true)
			{
				return "dressing.remove_acce_popup_message";
			}
			else
			{
				return "dressing.acce_popup_message";
			}
		}

		string _GetStyleChangeButtonText(bool styleChange)
		{
			// battleStyle true shows "ON", false shows "OFF".
			return styleChange ? "ON" : "OFF";
		}

		public void OnClickStyleChangeButton()
		{
			// The label is refreshed after ChangeStyle so that it shows the new battleStyle.
			_modelController.ChangeStyle();
			_styleChangeButtonText.text = _GetStyleChangeButtonText(_modelController.battleStyle);
		}

		void OnClickBackButton()
		{
			_display.BackDisplay();
		}
	}
}

/*
 * Battle header HUD that exposes the drop counters, the battle control buttons, the wave label and
 * the damage counter. Awake hooks up the menu button and zeroes both drop counters. Show and Hide
 * fade the whole panel through a lazily added UIPanel and toggle the menu button's collider. A
 * menu click opens the popup menu as a coroutine and pauses battle time.
 */
using UnityEngine;
using DG.Tweening;

#pragma warning disable 0649

namespace Game
{
	[RequireComponent( typeof( UIPanel ) )]
	public class BattleUIHeaderPanel : TalsaRa.MonoBehaviourExtend
	{
		[SerializeField] CountableLabel		_lunaCountLabel				= null;
		[SerializeField] CountableLabel		_treasureCountLabel			= null;

		[SerializeField] DalnomexButtonBase		_menuButton					= null;	///< メニューbutton.

		[SerializeField] BattleAutoButton	_autoButton					= null;	///< 自動ボタン.
		[SerializeField] BattleUISpeedButton	_speedButton				= null;	///< アクセルボタン.
		[SerializeField] BattleUIAnimationButton	_skillAnimationButton	= null;	///< スキルアニメーションのレベルボタン.

		[SerializeField] UILabel			_waveCountLabel	= null;				///< ウェーブ数
		[SerializeField] BattleUIDamageCounter _damageCounter = null; 			///< ダメージカウンター	




		/// <summary>
		/// ルナ.
		/// </summary>
		public int LunaCount
		{
			set { _lunaCountLabel.value = value; }
			get { return _lunaCountLabel.value; }
		}

		/// <summary>
		/// トレジャー.
		/// </summary>
		public int TreasureCount
		{
			set { _treasureCountLabel.value = value; }
			get { return _treasureCountLabel.value; }
		}

		public void ForceUpdateDropCounts(){
			_lunaCountLabel.SetValueImmediate (_lunaCountLabel.value);
			_treasureCountLabel.SetValueImmediate (_treasureCountLabel.value);
		}

		/// <summary>
		/// HUDのalpha値.
		/// </summary>
		/// <value>The alpha.</value>
		public float Alpha
		{
			set
			{
				if( _panel != null )
					_panel.alpha = value;
			}
			get
			{
				// Reports 0 when no panel is available.
				return _panel != null ? _panel.alpha : 0f;
			}
		}

		/// <summary>
		/// Gets the auto button.
		/// </summary>
		/// <value>The auto button.</value>
		public BattleAutoButton AutoButton { get { return _autoButton; } }

		/// <summary>
		/// Gets the speed button.
		/// </summary>
		/// <value>The speed button.</value>
		public BattleUISpeedButton SpeedButton { get { return _speedButton; } }
		
		/// <summary>
		/// Gets the skill level button.
		/// </summary>
		/// <value>The skill animation button.</value>
		public BattleUIAnimationButton SkillAnimationButton { get { return _skillAnimationButton; } }
		
		/// <summary>
		/// ダメージカウンター
		/// </summary>
		public BattleUIDamageCounter DamageCounter { get { return _damageCounter; } }


		/// キャッシュ
		private UIPanel	_panelCache	= null;		///< パネル.
		/// <summary>
		/// The cache means WeakAddComponent runs only while no panel has been stored yet.
		/// </summary>
		private UIPanel _panel { get { return _panelCache != null ? _panelCache : _panelCache = WeakAddComponent<UIPanel>(); } }

		//----------------------------------------------------------------------
		/// BehaviourEvent
		//----------------------------------------------------------------------
		/// <summary>
		/// 初回.
		/// </summary>
		void Awake()
		{
			// 実行ボタンの設定.
			_menuButton.onClick = OnClickMenu;

			// カウントのリセット.
			_lunaCountLabel.SetValueImmediate( 0 );
			_treasureCountLabel.SetValueImmediate( 0 );
		}
		//----------------------------------------------------------------------
		/// パネルを隠す.
		public void Hide()
		{
			if( _menuButton != null ) {
				// Any running tween on the menu widget is completed first, then the panel fades
				// over 0.16 s.
				_menuButton.widget.DOKill( true );
				BattleUtility.FadeTo( _panel, 0.0f, 0.16f, _panel );
			}

			// Disabling the collider stops the menu button from taking clicks while the panel is
			// hidden.
			BattleUtility.SetButtonColliderActivity( false, _menuButton );
		}

		/// パネルを見せる.
		public void Show()
		{
			if( _menuButton != null ) {
				_menuButton.widget.DOKill( true );
				BattleUtility.FadeTo( _panel, 1.0f, 0.16f, _panel );
			}

			BattleUtility.SetButtonColliderActivity( true, _menuButton );
		}

		/// <summary>
		/// メニューボタンを押した時.
		/// </summary>
		public void OnClickMenu()
		{
			// The coroutine runs on this component, so deactivating the header's GameObject stops
			// it; its first step runs before PauseTime is called.
			StartCoroutine( BattlePopupDirector.Instance.OpenMenu() );
			BattleManager.Instance.PauseTime();
		}

		/// <summary>
		/// ウェーブ数の表示非表示
		/// </summary>
		public void SetWaveCountVisibility(bool isVisible)
		{
			SetActiveGameObjectByComponent( _waveCountLabel, isVisible );
		}

		/// <summary>
		/// ウェーブ数の設定
		/// </summary>
		public void SetWaveCount(int currentWaveIndex, int waveCount)
		{
			if(_waveCountLabel != null )
			{
				// The wave index is zero-based; for example, index 2 of 5 waves passes 3 and 5 to
				// the localized format.
				_waveCountLabel.text = Localize.Get("game.wave_count", currentWaveIndex+1, waveCount);
			}
		}
	}
}

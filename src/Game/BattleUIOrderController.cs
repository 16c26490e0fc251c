/*
 * Drives the battle turn-order strip: nine pooled icons are laid out in a row, refilled each turn
 * from a character list and then animated with DOTween. PlayOrder is the entry point. It puts the
 * character who just acted at the front, has UpdateOrder refresh each icon's texture, distinction
 * label and projected charge gauge, then picks the auto, countable or manual animation. Icons are
 * created in Start, so PlayOrder must come after it, while ResetOrder tolerates an earlier call.
 * Both animated paths end by rotating the _icons list so index 0 is the icon at the head slot,
 * with the retired icon parked off-row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TalsaRa;
using DG.Tweening;

namespace Game
{
	[RequireComponent( typeof(UIWidget ) )]
	public class BattleUIOrderController : MonoBehaviourExtend
	{
		/// <summary>
		/// SLIDE_TIME is each icon's horizontal slide duration and DELAY_TIME the stagger between
		/// neighbouring icons, so the last of nine icons finishes 8 × 0.05 + 0.3 = 0.7 s after the
		/// first starts.
		/// </summary>
		private const float SLIDE_TIME = 0.3f;
		private const float DELAY_TIME = 0.05f;
		private const float MARGIN_FIRST = 113f; //先頭のアイコンが左端からどれだけ離れた場所に配置されるか
		private const float MARGIN_NEXT = 68f; //先頭ではない場合　前のアイコンとどれだけ離れた場所に配置されるか
		private const float COMMAND_COUNT_POS = -91f; //コマンド回数の位置の移動距離
		/// <summary>
		/// Slot indexes 0 to 8 are visible; GetIconPosition(10), i.e. ICON_COUNT + 1, is the
		/// off-row parking slot used for hidden icons.
		/// </summary>
		private const int ICON_COUNT = 9;

		public BattleUITurnIcon iconPrefab;

		/// <summary>
		/// アイコンを格納するゲームオブジェクト
		/// </summary>
		[SerializeField] GameObject _orderRoot;

		/// <summary>
		/// 「今」の文字を格納するゲームオブジェクト
		/// </summary>
		[SerializeField] UIWidget _nowContainer;

		/// <summary>
		/// 回数表記を格納するゲームオブジェクト
		/// </summary>
		[SerializeField] UIWidget _turnContainer;

		/// <summary>
		/// 現在のコマンド回数
		/// </summary>
		[SerializeField] UILabel _turnNumber;

		/// <summary>
		/// 先頭から9個のアイコン
		/// </summary>
		List<BattleUITurnIcon> _icons;

		UIWidget _widgetCache; //ゲームオブジェクトが破棄される時はこのスクリプトも無くなるので、nullの確認はせずにとる

		public UIWidget Widget
		{
			get
			{
				if( _widgetCache != null ) { return _widgetCache; }

				// The result is cached so later reads skip the lookup.
				return _widgetCache = WeakAddComponent<UIWidget>();
			}
		}

		[SerializeField] bool _isAuto;
		/// <summary>
		/// 自動戦闘時かどうか
		/// </summary>
		public bool IsAuto
		{
			get{ return _isAuto; }
			set{ _isAuto = value; }
		}

		[SerializeField] bool _isCountableBattle;
		/// <summary>
		/// 回数制限の戦闘かどうか
		/// </summary>
		public bool IsCountableBattle
		{
			get { return _isCountableBattle; }
			set
			{
				_isCountableBattle = value;
				// The containers are switched at once, so the setter works whether it runs before
				// or after Start.
				_UpdateState();
			}
		}

		/// <summary>
		/// IsCountableBattleに従ってルートの表示を切り替える
		/// </summary>
		void _UpdateState()
		{
			if( IsCountableBattle )
			{
				_turnContainer.gameObject.SetActive( true );
				_nowContainer.gameObject.SetActive( false );
			}
			else
			{
				_turnContainer.gameObject.SetActive( false );
				_nowContainer.gameObject.SetActive( true );
			}
		}

		// Use this for initialization
		void Start()
		{
			_icons = new List<BattleUITurnIcon>();

			//先頭から9個分アイコンを作成
			for( int i = 0 ; i < ICON_COUNT ; ++i )
			{
				var newIcon = Instantiate( iconPrefab );
				this.AddChildWithLocalTransform( newIcon.gameObject, _orderRoot );
				newIcon.transform.localPosition = this.GetIconPosition( 10 ); //起動時は隠れた場所に配置
				newIcon.gameObject.SetActive( false );
				_icons.Add( newIcon );
			}

			// Applies whatever IsCountableBattle holds from serialization or an earlier setter
			// call.
			_UpdateState();
		}

		/// <summary>
		/// 何番目のアイコンがどこに配置されるかを算出
		/// </summary>
		Vector3 GetIconPosition( int index )
		{
			if( index < 0 )
			{
				// A negative index maps to the hidden slot past the row. The auto layout relies on this
				// when it shifts by one, so icon 0 leaves the row instead of showing as an upcoming turn.
				index = _icons.Count + 1;
			}

			if( index == 0 )
			{
				//先頭のみ縦に大きくなるので、位置をずらす
				return new Vector3( 0, 8f, 0 );
			}

			// Example: index 1 gives x = 113, index 3 gives 113 + 2 × 68 = 249, and the parking
			// index 10 gives 113 + 9 × 68 = 725.
			return new Vector3( MARGIN_FIRST + ( index - 1 ) * MARGIN_NEXT, 0, 0 );
		}

		/// <summary>
		/// キャラクターリストを入力し、アイコンの見た目を更新する
		/// 主に行動回数が表示される
		/// </summary>
		void UpdateOrder( BattleFixedInfo fixedInfo, List<BattleCharacterInfo> characters, BattleCharacterInfo prevCharacter )
		{
			// Counts how many times each character has already appeared in earlier icons, so the
			// gauge can show the charge that character will have by that future turn.
			var characterCountDic = new Dictionary<BattleCharacterInfo,int>();

			if( prevCharacter != null )
			{
				//先頭アイコンに最終行動キャラが設定されていた場合は、総カウント数がアップしたのでマイナスしておく
				characterCountDic[ prevCharacter ] = -1;
			}

			//先頭から9つのアイコンの表示を更新
			for( int i = 0 ; i < _icons.Count ; ++i )
			{
				// The modulo repeats the list when it has fewer than nine entries, e.g. [A, B]
				// fills A, B, A, B and so on; the list must not be empty.
				var charInfo = characters[ i % characters.Count ];
				// For an unseen character GetSafe yields the dictionary default, so a character's
				// first appearance adds 0 and the next adds 1.
				var charCount = characterCountDic.GetSafe( charInfo );

				//アイコン、Alphaの更新
				_icons[ i ].UpdateIcon( BattleResourceManager.Instance.GetCharaSDIcon( fixedInfo, charInfo ) );
				_icons[ i ].alpha = 1f;
				// Raises any scale component below 1 back to 1, undoing the zero scale left by the
				// countable-battle animation while keeping the enlarged head's 1.4.
				_icons[ i ].transform.localScale = Vector3.Max( Vector3.one, _icons[ i ].transform.localScale );

				//ラベルの更新
				string charDistLabel;
				if( charInfo.isUser )
				{
					//プレイヤーサイドは空で設定
					charDistLabel = string.Empty;
				}
				else
				{
					//ゲームロジック上は、左からindex=0,1,2で処理されている。ただし[3]に撤退ボタンを押した場合は敵に挟まれるので
					//そこにUIが来ると[3]のUIを見て[3]を選んだのか[2]を選んだのか分からなくなるため、画面に表示される敵はindex=0,1,2
					//のつもりで[positionIndex]がindex=0,1,2のものを0,1,2と表示し、[positionIndex]がindex=-1(右の離れた場所に配置)のものは
					//デフォルトでindex=0の位置に配置しつつ、3と表示する
					charDistLabel = BattleDefine.IndexToDistinctionText( charInfo.positionIndex );
				}
				_icons[ i ].UpdateDistLabel( charDistLabel );

				bool isBigBossDownMode = false;
				if( charInfo.bigBossInfo != null )
				{
					isBigBossDownMode = charInfo.bigBossInfo.isDownMode;
				}

				// The -1 seed makes the just-acted character's head icon fail charCount >= 0, so
				// it shows no gauge; others show one only while the projected count stays within
				// chargeLimit. Example: chargeCount 2 and limit 3 show 2, then 3, and the gauge
				// hides from the third appearance on.
				if( charCount >= 0
				&& !isBigBossDownMode
				&& charInfo.hasDisplayChargeSkill
				&& charInfo.currentChargeSkill.chargeCount + charCount <= charInfo.currentChargeSkill.chargeLimit )
				{
					//表示に用いるのは0開始チャージ型なのでマイナスはやる瞬間ホワイトアウトするくらいの扱いにしておく
					_icons[ i ].SetChargeGaugeVisibility( true );
					_icons[ i ].SetChargeStep( charInfo,
						charInfo.currentChargeSkill.chargeCount + charCount,
						charInfo.currentChargeSkill.chargeLimit );
				}
				else
				{
					_icons[ i ].SetChargeGaugeVisibility( false );
				}

				characterCountDic[ charInfo ] = charCount + 1;
			}
		}

		/// <summary>
		/// 自動戦闘時の表示を行う
		/// </summary>
		void PlayOrderOnAutoBattle( BattleCharacterInfo prevCharacter, int commandCount )
		{
			//行動回数を更新する
			_turnNumber.text = commandCount.ToString();

			//すべてのアイコンを配置しなおす
			var offset = ( prevCharacter == null ? 0 : 1 );
			// Auto battle skips tweens and sets the final layout directly; with a previous actor
			// every icon shifts one slot left, so the last icon lands at slot 7.
			for( int i = 0 ; i < _icons.Count ; ++i )
			{
				_icons[ i ].gameObject.SetActive( true );
				_icons[ i ].transform.localPosition = GetIconPosition( i - offset );
				_icons[ i ].transform.localScale = Vector3.one;
			}

			// With a previous actor, icon 0 was moved off the row by the shift above, so the
			// current actor is icon 1 and gets the enlarged scale.
			_icons[ offset ].transform.localScale = new Vector3( 1.4f, 1.4f, 1f );
		}

		/// <summary>
		/// 戦闘時に表示をアニメーションさせる
		/// </summary>
		void PlayOrderOnManualBattle( BattleCharacterInfo prevCharacter )
		{
			var sequence = DOTween.Sequence();

			//戦闘開始時はプレイヤー、エネミーの配置
			if( prevCharacter == null )
			{
				// The slides start inside a callback and so run outside the sequence; the
				// AppendInterval below is what keeps the head enlargement waiting until they
				// finish.
				sequence.AppendCallback( () =>
				{
					//各表示を移動する
					for( int i = 0 ; i < _icons.Count ; ++i )
					{
						_icons[ i ].gameObject.SetActive( true );
						_icons[ i ].transform.DOLocalMoveX( GetIconPosition( i ).x, SLIDE_TIME ).SetEase( Ease.InOutCirc ).SetDelay( DELAY_TIME * i );
					}
				} );

				// 0.05 × 8 + 0.3 = 0.7 s, the end of the last staggered slide.
				sequence.AppendInterval( DELAY_TIME * ( _icons.Count - 1 ) + SLIDE_TIME );

				sequence.Append( _icons[ 0 ].transform.DOScale( new Vector3( 1.4f, 1.4f, 1f ), 0.2f ) );
				// Raises the head to y = 8 while it grows to 1.4.
				sequence.Join( _icons[ 0 ].transform.DOLocalMoveY( GetIconPosition( 0 ).y, 0.2f ) );
			}
			//戦闘途中はアイコンの更新
			else
			{
				// The icon of the character who just acted floats up and fades out over 0.15 s.
				sequence.Append( _icons[ 0 ].transform.DOLocalMoveY( 25f, 0.15f ) );
				sequence.Join( DOTween.To( () => _icons[ 0 ].alpha, ( float val ) => _icons[ 0 ].alpha = val, 0f, 0.15f ) );

				sequence.AppendInterval( DELAY_TIME );

				sequence.AppendCallback( () => 
				{
					// The faded icon is parked off-row with alpha still 0; the next UpdateOrder
					// restores alpha to 1.
					_icons[ 0 ].transform.localPosition = GetIconPosition( _icons.Count + 1 );
					_icons[ 0 ].transform.localScale = Vector3.one;

					var scale = _icons[ 0 ];
				
					// Rotates the list left by one so each icon's index matches the slot it slides
					// to next, and the parked icon becomes the last entry.
					for( int i = 1 ; i < _icons.Count ; ++i )
					{
						_icons[ i - 1 ] = _icons[ i ];
					}

					_icons[ _icons.Count - 1 ] = scale;

				
					for( int i = 0 ; i < _icons.Count ; ++i )
					{
						_icons[ i ].transform.DOLocalMoveX( GetIconPosition( i ).x, SLIDE_TIME ).SetEase( Ease.InCirc ).SetDelay( DELAY_TIME * i );
					}
				} );

				// 0.05 × 7 + 0.3 = 0.65 s.
				sequence.AppendInterval( DELAY_TIME * ( _icons.Count - 2 ) + SLIDE_TIME );

				// _icons[1] is read when the sequence is built, before the callback rotates the
				// list, so this tween targets the icon that becomes the new head.
				sequence.Append( _icons[ 1 ].transform.DOScale( new Vector3( 1.4f, 1.4f, 1f ), 0.2f ) );
				sequence.Join( _icons[ 1 ].transform.DOLocalMoveY( GetIconPosition( 0 ).y, 0.2f ) );
			}

			sequence.Play();
		}

		/// <summary>
		/// 回数制限戦闘時に表示をアニメーションさせる
		/// </summary>
		void PlayOrderOnCountableBattle( BattleCharacterInfo prevCharacter, int commandCount )
		{
			//戦闘開始時、もしくはキャラ実行の場合は通常バトル仕様で
			if( prevCharacter == null || prevCharacter.isUser == false )
			{
				// At battle start or after an enemy action the count changes at once and the
				// manual animation runs; only a player action gets the counter animation below.
				this._turnNumber.text = commandCount.ToString();
				PlayOrderOnManualBattle( prevCharacter );
				return;
			}

			var sequence = DOTween.Sequence();

			//missになった場合は、9個あるアイコンが8個に戻っているので戻しておく
			for( int i = 1 ; i < this._icons.Count ; ++i )
			{
				this._icons[ i ].transform.localScale = Vector3.one;
			}

			// The head icon slides to x = 0 + (-91) = -91, past the left end of the row, while the
			// loop below moves the others one slot left without rotating the list yet.
			sequence.Append( this._icons[ 0 ].transform.DOLocalMoveX( GetIconPosition( 0 ).x + COMMAND_COUNT_POS, SLIDE_TIME ).SetEase( Ease.InCirc ) );

			//各表示を移動する
			for( int i = 1 ; i < this._icons.Count ; ++i )
			{
				// These tweens run outside the sequence, staggered from zero delay.
				this._icons[ i ].transform.DOLocalMoveX( GetIconPosition( i - 1 ).x, SLIDE_TIME ).SetEase( Ease.InCirc ).SetDelay( DELAY_TIME * ( i - 1 ) );
			}

			//回数表示を見えなくする
			sequence.AppendCallback( () => this._turnNumber.transform.localScale = Vector3.zero );

			//先頭アイコンを小さく
			sequence.Append( this._icons[ 0 ].transform.DOScale( Vector3.zero, 0.2f ) );

			//次のアイコンを拡大、移動
			sequence.Join( this._icons[ 1 ].transform.DOScale( new Vector3( 1.4f, 1.4f, 1f ), 0.2f ) );
			// Icon 1, captured before the rotation, grows and rises into the head spot while the
			// old head shrinks to nothing.
			sequence.Join( this._icons[ 1 ].transform.DOLocalMoveY( GetIconPosition( 0 ).y, 0.2f ) );

			//先頭アイコンの要素を移し替える
			sequence.AppendCallback( () => 
			{
				this._icons[ 0 ].transform.localPosition = GetIconPosition( this._icons.Count + 1 );
				this._icons[ 0 ].transform.localScale = Vector3.one;
				// Scale is restored but alpha is set to 0, so the parked icon stays invisible
				// until UpdateOrder resets alpha.
				this._icons[ 0 ].alpha = 0f;

				var scale = this._icons[ 0 ];
			
				for( int i = 1 ; i < this._icons.Count ; ++i )
				{
					this._icons[ i - 1 ] = this._icons[ i ];
				}

				this._icons[ this._icons.Count - 1 ] = scale;

				//回数表示を更新する
				this._turnNumber.text = commandCount.ToString();
			} );

			//回数表示を拡大しつつ現れてもらう
			sequence.Append( this._turnNumber.transform.DOScale( Vector3.one, 0.1f ).SetEase( Ease.InCirc ) );

			sequence.Play();
		}

		/// <summary>
		/// 行動順を表示させる
		/// </summary>
		/// <param name="fixedInfo">スキル情報 表示のためにチャージ型スキルを参照するのに使う</param>
		/// <param name="prevCharacter">直前の行動君</param>
		/// <param name="characters">表示する行動君リスト</param>
		/// <param name="commandCount">行動回数(表示にのみ使う)</param>
		public void PlayOrder( BattleFixedInfo fixedInfo, BattleCharacterInfo prevCharacter, List<BattleCharacterInfo> characters, int commandCount )
		{
			//直前の行動君を先頭に居させて表示しないと、アイコンの行動回数がわからなくなってしまうので
			var iconCharacters = new List<BattleCharacterInfo>( characters );
			if( prevCharacter != null )
			{
				// The inserted character fills icon 0, the icon each animation removes, and
				// UpdateOrder's -1 seed for it keeps the later counts right.
				iconCharacters.Insert( 0, prevCharacter );
			}

			//アイコンの挿げ替え
			this.UpdateOrder( fixedInfo, iconCharacters, prevCharacter );

			//演出開始
			if( this.IsAuto )
			{
				// IsAuto is checked first, so auto battle takes precedence over the countable
				// display.
				this.PlayOrderOnAutoBattle( prevCharacter, commandCount );
			}
			else if( this.IsCountableBattle )
			{
				this.PlayOrderOnCountableBattle( prevCharacter, commandCount );
			}
			else
			{
				this.PlayOrderOnManualBattle( prevCharacter );
			}
		}

		/// <summary>
		/// 回数をリセットし、アニメーションを停止する
		/// </summary>
		public void ResetOrder( int commandCount )
		{
			this._turnNumber.text = commandCount.ToString();

			// _icons is null until Start runs, so a reset before then only updates the count.
			if( this._icons != null )
			{
				for( int i = 0 ; i < this._icons.Count ; ++i )
				{
					//Alpha値と配置をもとに戻す
					this._icons[ i ].alpha = 1f;
					// Each icon returns to the parking slot, hidden, as in the state Start
					// creates.
					this._icons[ i ].transform.localPosition = GetIconPosition( 10 );
					this._icons[ i ].transform.localScale = Vector3.one;
					this._icons[ i ].gameObject.SetActive( false );
				}
			}
		}
	} // end of class BattleUIOrderController
		
} // end of namespace Game

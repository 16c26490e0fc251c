/*
 * Shows one battle popup (a damage or heal number, an effect result, or a miss, resist or immunity
 * text) on a pooled widget, animates it with DOTween, then hides itself and hands itself back
 * through a callback. Awake records each text label's authored local position and hides the
 * object. Each public Show method clears every label, fills one label, then calls
 * _ShowResultLabel. That method reactivates the object, restores the label's position, and starts
 * the scale, vertical-move and alpha sequences, plus an optional flash and a critical or GOD
 * overlay. A coroutine polls the tracked tweens until none is playing, then deactivates the object
 * and invokes the callback with this instance.
 */
using TalsaRa;
using DG.Tweening;
using Game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InvokeExtension = TalsaRa.InvokeExtension;

namespace Game
{
	/// <summary>
	/// ダメージ・回復や状態異常などの数値を表示する
	/// 実体は <see cref="BattleUIDamageContainer"/> が保持して実行する
	/// </summary>
	[RequireComponent(typeof(UIWidget))]
	public class BattleUIDamage : TalsaRa.MonoBehaviourExtend
	{
		#region define
		/// <summary>
		/// Shows the number for both damage and heal; _SetupNumberLabel sets its font size and
		/// colour again on every call.
		/// </summary>
		[SerializeField]
		private UILabel	_damageLabel;
		[SerializeField]
		private UILabel	_ailmentLabel;
		[SerializeField]
		private UILabel	_buffLabel;
		[SerializeField]
		private UILabel	_debuffLabel;
		[SerializeField]
		private UILabel	_missLabel;
		/// <summary>
		/// Gets the literal text "WEAK!" with the number's size and colour; it is shown only by
		/// _ShowGod, and its stored position also anchors the critical sprite.
		/// </summary>
		[SerializeField]
		private UILabel	_godLabel;
		/// <summary>
		/// A sprite, not a label, so it is not a key of _labelAndPosition and _ClearLabels never
		/// hides it; only its alpha tween makes it visible.
		/// </summary>
		[SerializeField]
		private UISprite	_criticalLabel;
		[SerializeField]
		private UILabel	_resistLabel;

		/// <summary>ダメージ表示位置設定.飛び上がり量:放物線終点までの量</summary>
		private readonly Dictionary<GameEnum.Compatibility, Tuple<float, float>>	_damageMovePositions = new Dictionary<GameEnum.Compatibility, Tuple<float, float>>
		{
			{ GameEnum.Compatibility.NONE, new Tuple<float, float>(0f, 0f) },
			{ GameEnum.Compatibility.GOOD, new Tuple<float, float>(-40f, 60f) },
			{ GameEnum.Compatibility.NORMAL, new Tuple<float, float>(0f, 0f) },
			{ GameEnum.Compatibility.BAD, new Tuple<float, float>(30f, -30f) }
		};

		/// <summary>相性に合わせてスケール度合い</summary>
		private readonly Dictionary<GameEnum.Compatibility, float> _damageScales = new Dictionary<GameEnum.Compatibility, float>
		{
			{ GameEnum.Compatibility.NONE, 1f },
			{ GameEnum.Compatibility.GOOD, 1.2f },
			{ GameEnum.Compatibility.NORMAL, 1f },
			{ GameEnum.Compatibility.BAD, 0.7f },
		};

		/// <summary>Damageフォントの規定サイズ</summary>
		private readonly int _damageFontDefaultSize = 42;
		#endregion // define

		#region property
		/// <summary>コンテンツの高さ</summary>
		public float	ContentsHeight
		{
			// Zero after _ClearLabels and the shown label's height after _ShowResultLabel; the
			// container reads it right after a Show call to stack the next popup above this one.
			get; private set;
		}

		/// <summary>余韻待ち時間</summary>
		private float	IntervalDurationTime => BattleUIDamageContainer.DurationAdjust(0.7333f);
		/// <summary>表示にかかる時間</summary>
		private float	FadeInDurationTime	=> BattleUIDamageContainer.DurationAdjust(0.1f);
		/// <summary>消えるまでにかかる時間</summary>
		private float	FadeOutDurationTime => BattleUIDamageContainer.DurationAdjust(0.6f);
		/// <summary>フラッシュにかかるの時間（点灯）</summary>
		private float	LightUpDurationTime => BattleUIDamageContainer.DurationAdjust(0.1f);
		/// <summary>フラッシュにかかるの時間（暗転）</summary>
		private float	LightDownDurationTime => BattleUIDamageContainer.DurationAdjust(0.1667f);
		#endregion // property

		/// <summary>
		/// The keys are exactly the seven text labels registered in Awake; _ClearLabels walks them
		/// and _ShowResultLabel indexes them, so only these labels may be passed to it.
		/// </summary>
		private readonly Dictionary<UILabel, Vector3>	_labelAndPosition = new Dictionary<UILabel, Vector3>();

		#region 初期化＆破棄
		private void	Awake()
		{
			// The critical sprite starts invisible because clearing never touches it.
			_criticalLabel.alpha = 0f;

			// Captured once before any show, so every later show can put its label back at the
			// authored spot.
			_labelAndPosition[_damageLabel] = _damageLabel.transform.localPosition;
			_labelAndPosition[_ailmentLabel] = _ailmentLabel.transform.localPosition;
			_labelAndPosition[_buffLabel] = _buffLabel.transform.localPosition;
			_labelAndPosition[_debuffLabel] = _debuffLabel.transform.localPosition;
			_labelAndPosition[_missLabel] = _missLabel.transform.localPosition;
			_labelAndPosition[_godLabel] = _godLabel.transform.localPosition;
			_labelAndPosition[_resistLabel] = _resistLabel.transform.localPosition;

			_ClearLabels();

			// Pooled instances start hidden; _ShowResultLabel activates the object again when a
			// popup is shown.
			gameObject.SetActive(false);
		}

		private void	OnDisable()
		{
			// Kills, without completing them, any tweens whose target is this component.
			this.DOKill(false);
		}

		private void	OnDestroy()
		{
			_damageLabel	= null;
			_ailmentLabel	= null;
			_buffLabel		= null;
			_debuffLabel	= null;
			_missLabel		= null;
			_criticalLabel	= null;
			_godLabel		= null;
			_resistLabel	= null;

			_labelAndPosition.Clear();
		}
		#endregion // 初期化＆破棄

		#region 表示制御
		/// <summary>ダメージ表示</summary>
		public bool	ShowDamage(int damage, bool isCritical, bool isMiss, GameEnum.Compatibility compatibility, DalnomexLabelColor.ColorType colorType, Action<BattleUIDamage> onComplete = null)
		{
			// Always returns true; onComplete later receives this instance so the owner can pool
			// it again.
			_ClearLabels();
			_SetupNumberLabel(damage, isCritical, isMiss, compatibility, colorType);
			_ShowResultLabel(_damageLabel, isCritical, isMiss, compatibility, onComplete);
			return true;
		}

		public bool	ShowHeal(int heal, bool isCritical, bool isMiss, GameEnum.Compatibility compatibility, Action<BattleUIDamage> onComplete = null)
		{
			_ClearLabels();
			// Same path as damage, but with the fixed heal colour; compatibility still drives the
			// font scale and the movement.
			_SetupNumberLabel(heal, isCritical, isMiss, compatibility, DalnomexLabelColor.ColorType.DAMAGE_HEAL);
			_ShowResultLabel(_damageLabel, isCritical, isMiss, compatibility, onComplete);
			return true;
		}

		/// <summary>状態異常表示</summary>
		public bool	ShowAttachResult(AttachEffect.AttachEffectType type, int value, int rank, Action<BattleUIDamage> onComplete = null)
		{
			_ClearLabels();

			// The returned string is used as a localization key; when it is null or empty the
			// callback still fires at once, so the caller gets the instance back, and false is
			// returned.
			string	text = AttachEffectManager.GetAttachResultLocalizeBase(type, value, rank);

			if (string.IsNullOrEmpty(text))
			{
				InvokeExtension.InvocationHelper.InvokeSafe(onComplete, this);
				return false;
			}

			var	label = _SelectLabel(type, value);

			// _SelectLabel falls back to _missLabel, so null here means a serialized label was
			// left unassigned.
			if (label == null)
			{
				Debug.LogError("missing label");
				InvokeExtension.InvocationHelper.InvokeSafe(onComplete, this);
				return false;
			}

			label.text = Localize.Get(text);

			// Effect results go through the short overload, which passes NORMAL compatibility and
			// no miss, so there is never a flash or a GOD overlay.
			_ShowResultLabel(label, false, onComplete);
			return true;
		}

		/// <summary>回避表示</summary>
		public bool ShowMiss(Action<BattleUIDamage> onComplete = null)
		{
			_ClearLabels();
			_missLabel.text = Localize.Get("game.attach_effect_type.miss");
			_ShowResultLabel(_missLabel, false, onComplete);
			return true;
		}

		/// <summary>バフ表示</summary>
		public bool ShowPositive(string text, Action<BattleUIDamage> onComplete = null)
		{
			_ClearLabels();
			// The buff text is shown exactly as passed, without a Localize lookup.
			_buffLabel.text = text;
			_ShowResultLabel(_buffLabel, false, onComplete);
			return true;
		}

		/// <summary>レジスト表示</summary>
		public bool ShowResist(Action<BattleUIDamage> onComplete = null)
		{
			_ClearLabels();
			_resistLabel.text = Localize.Get("game.attach_effect_type.resist");
			_ShowResultLabel(_resistLabel, false, onComplete);
			return true;
		}

		/// <summary>免疫表示</summary>
		public bool ShowImmunity(bool buff, Action<BattleUIDamage> onComplete = null)
		{
			_ClearLabels();
			// Both immunity kinds share the resist label; only the localization key depends on the
			// flag.
			_resistLabel.text = Localize.Get(buff ? "game.attach_effect_type.buff_immunity" : "game.attach_effect_type.debuff_immunity");
			_ShowResultLabel(_resistLabel, false, onComplete);
			return true;
		}

		/// <summary>すべてのラベルを表示OFF＆初期化にして高さもゼロにする</summary>
		private void	_ClearLabels()
		{
			// Reset first, so a Show call that bails out early reports a height of zero.
			ContentsHeight = 0f;

			foreach (var label in _labelAndPosition.Keys)
			{
				// Unity's null check skips labels whose objects were destroyed or cleared by
				// OnDestroy.
				if (label != null)
				{
					label.enabled = false;
					label.text = string.Empty;
				}
			}
		}

		/// <summary>数値変数を設定する</summary>
		private void	_SetupNumberLabel(int value, bool isCritical, bool isMiss, GameEnum.Compatibility compatibility, DalnomexLabelColor.ColorType colorType)
		{
			_damageLabel.text = value.ToString();
			// A miss always uses the BAD scale: 42 * 0.7 = 29.4, which becomes font size 29, while
			// GOOD gives 42 * 1.2 = 50.4, which becomes 50; NONE and NORMAL keep 42.
			var scale = !isMiss ? _damageScales[compatibility] : _damageScales[GameEnum.Compatibility.BAD];
			_damageLabel.fontSize = (int)(_damageFontDefaultSize * scale);
			DalnomexLabelColor.UpdateLabelColor(_damageLabel, !isMiss ? colorType : DalnomexLabelColor.ColorType.DAMAGE_MISS);

			// Prepared with the same size and colour as the number, even when _ShowGod will not
			// show it.
			_godLabel.text = "WEAK!";
			_godLabel.fontSize = (int)(_damageFontDefaultSize * scale);
			DalnomexLabelColor.UpdateLabelColor(_godLabel, !isMiss ? colorType : DalnomexLabelColor.ColorType.DAMAGE_MISS);
		}

		/// <summary>状態異常から対象ラベルを取得する</summary>
		private UILabel	_SelectLabel(AttachEffect.AttachEffectType type, int value)
		{
			// Order matters: the buff test runs before debuff, ailment and damage cut, and any
			// type matching none of them falls back to the miss label.
			if (AttachEffectManager.IsBuff(type, value))
			{
				return _buffLabel;
			}
			else if (AttachEffectManager.IsDebuff(type, value))
			{
				return _debuffLabel;
			}
			else if (AttachEffectManager.IsAilment(type))
			{
				return _ailmentLabel;
			}
			else if (AttachEffectManager.IsDamageCut(type, value))
			{
				return _buffLabel;
			}

			return _missLabel;
		}

		/// <summary>表示する</summary>
		private void	_ShowResultLabel(UILabel label, bool isCritical, Action<BattleUIDamage> onComplete)
		{
			_ShowResultLabel(label, isCritical, false, GameEnum.Compatibility.NORMAL, onComplete);
		}

		/// <summary>表示する</summary>
		private void	_ShowResultLabel(UILabel label, bool isCritical, bool isMiss, GameEnum.Compatibility compatibility, Action<BattleUIDamage> onComplete)
		{
			// Activated before StartCoroutine below, because Unity cannot start a coroutine on an
			// inactive object.
			gameObject.SetActive(true);
			label.enabled = true;
			label.transform.localPosition = _labelAndPosition[label];
			// Refreshes the label's layout so that label.height reflects the text just set before
			// it is read.
			label.ProcessText();

			// Used here only to size the critical sprite; a miss uses the BAD value of 0.7.
			var scale = !isMiss ? _damageScales[compatibility] : _damageScales[GameEnum.Compatibility.BAD];

			ContentsHeight = label.height;

			// Only these tweens are awaited; the overlay tweens started by ShowCritical and
			// _ShowGod are not tracked, but their alpha sequences have the same length as the
			// tracked one.
			LinkedList<Tween>	tweenList = new LinkedList<Tween>();

			// The scale and move sequences animate this object's transform, so the label and any
			// overlay move together.
			tweenList.AddLast(_sequenceScale().Play());
			tweenList.AddLast(_sequenceMoveY(!isMiss ? compatibility : GameEnum.Compatibility.BAD).Play());
			tweenList.AddLast(_sequenceAlpha(label).Play());

			if (!isMiss)
			{
				var isGood = compatibility == GameEnum.Compatibility.GOOD;
				if (isGood)
				{
					tweenList.AddLast(_SequenceFlash(label).Play());
				}

				// A critical hit replaces the GOD text with the critical sprite, which flashes
				// only on GOOD compatibility.
				if (isCritical)
				{
					ShowCritical(isGood, scale, label.height);
				}
				else if (isGood)
				{
					// Places the GOD text 0.9 of the label height above its own authored position.
					_ShowGod(label.height * 0.9f);
				}
			}

			// Runs when every tracked tween has stopped: it hides the object, then returns it to
			// the owner through onComplete.
			StartCoroutine(OnCompleteAll(tweenList, () =>
			{
				if (gameObjectSafe != null)
				{
					gameObjectSafe.SetActive(false); 
				}

				InvokeExtension.InvocationHelper.InvokeSafe(onComplete, this);
			}));
		}

		/// <summary>tweensが全て完了したら完了コールバックを実行する。onCompleteの指定がない場合は何もしない</summary>
		private IEnumerator	OnCompleteAll(LinkedList<Tween> tweenList, Action onComplete)
		{
			// Without a callback there is nothing to wait for, so the coroutine ends at once.
			if (onComplete == null)
			{
				yield break;
			}

			if (Utility.IsNullOrEmpty(tweenList))
			{
				onComplete();
				yield break;
			}

			// Each frame, the list is swept and tweens that are no longer playing are dropped.
			while (tweenList.Count > 0)
			{
				LinkedListNode<Tween>	head = tweenList.First;

				while (head != null)
				{
					var	now = head;
					// Next is read before the current node may be removed, so removal does not
					// break the walk.
					head = now.Next;

					if (!now.Value.IsPlaying())
					{
						tweenList.Remove(now);
					}
				}

				if (tweenList.Count > 0)
				{
					// Waits one frame before sweeping again.
					yield return 0;
				}
			}

			onComplete();
		}

		/// <summary>クリティカルラベルの演出</summary>
		private void	ShowCritical(bool isFlasf, float baseScale, float offset)
		{
			_criticalLabel.enabled = true;
			// Placed above the GOD label's authored spot by the number's height and scaled by the
			// compatibility scale, e.g. 1.2 for GOOD.
			_criticalLabel.transform.localPosition = _labelAndPosition[_godLabel] + new Vector3(0f, offset, 0f);
			_criticalLabel.transform.localScale = Vector3.one * baseScale;


			_sequenceAlpha(_criticalLabel).Play();
			if (isFlasf)
			{
				_SequenceFlash(_criticalLabel).Play();
			}
		}

		/// <summary>GODラベルの演出</summary>
		private void	_ShowGod(float offset)
		{
			_godLabel.enabled = true;
			_godLabel.transform.localPosition = _labelAndPosition[_godLabel] + new Vector3(0f, offset, 0f);
			_sequenceAlpha(_godLabel).Play();
			_SequenceFlash(_godLabel).Play();
		}
		#endregion // 表示制御

		#region アニメーション
		/// <summary>表示開始時のスケール演出</summary>
		private Sequence	_sequenceScale(float magnification = 1f)
		{
			var scale = Vector3.one * magnification;
			// The object starts at half size and grows to full size over the fade-in, e.g. 0.5 to
			// 1 for a magnification of 1.
			transform.localScale = scale * 0.5f;	// 等倍から演出したいので半分でいる
			return DOTween.Sequence()
					.Append(transform.DOScale(scale, FadeInDurationTime));
		}

		/// <summary>ダメージの上下移動演出</summary>
		private Sequence	_sequenceMoveY(GameEnum.Compatibility compatibility)
		{
			// GOOD (-40, 60): the popup starts 40 below its rest position, rises back to rest
			// during the fade-in, holds, then rises 60 while fading. BAD (30, -30): it starts 30
			// above, drops to rest, then sinks 30. NONE and NORMAL do not move.
			var movePosition = _damageMovePositions[compatibility];
			var offsetUp = movePosition.Item1;
			var offsetDown = movePosition.Item2;
			// Captured before the offset is applied, so the first tween returns to the rest
			// position.
			var pos = transform.localPosition;
			transform.localPosition += new Vector3(0f, offsetUp, 0f);
			return DOTween.Sequence()
					.Append(transform.DOLocalMoveY(pos.y, FadeInDurationTime))
					.AppendInterval(IntervalDurationTime)
					.Append(transform.DOLocalMoveY(pos.y + offsetDown, FadeOutDurationTime));
		}

		/// <summary>ラベルの不透明度演出</summary>
		private Sequence	_sequenceAlpha(UIWidget label)
		{
			// Starts fully transparent; at a normal time scale the whole sequence lasts 0.1 +
			// 0.7333 + 0.6 = 1.4333 seconds, matching the move sequence.
			label.alpha = 0f;
			return DOTween.Sequence()
					.Append(DOTween.To(() => label.alpha, val => label.alpha = val, 1f, FadeInDurationTime))
					.AppendInterval(IntervalDurationTime)
					.Append(DOTween.To(() => label.alpha, val => label.alpha = val, 0f, FadeOutDurationTime));
		}

		/// <summary>ラベルのフラッシュ演出</summary>
		private Sequence	_SequenceFlash(UILabel label)
		{
			// The current colours are rebuilt with alpha 1; the three-argument constructor sets
			// alpha to 1. Join makes the three channels flash to white together, then return
			// together to these captured colours.
			var topColor = new Color(label.gradientTop.r, label.gradientTop.g, label.gradientTop.b);
			var bottomColor = new Color(label.gradientBottom.r, label.gradientBottom.g, label.gradientBottom.b);
			var effectColor = new Color(label.effectColor.r, label.effectColor.g, label.effectColor.b);
			return	DOTween.Sequence()
					.Append(DOTween.To(() => label.gradientTop, val => label.gradientTop = val, new Color(1f, 1f, 1f), LightUpDurationTime))
					.Join(DOTween.To(() => label.gradientBottom, val => label.gradientBottom = val, new Color(1f, 1f, 1f), LightUpDurationTime))
					.Join(DOTween.To(() => label.effectColor, val => label.effectColor = val, new Color(1f, 1f, 1f), LightUpDurationTime))
					.Append(DOTween.To(() => label.gradientTop, val => label.gradientTop = val, topColor, LightDownDurationTime))
					.Join(DOTween.To(() => label.gradientBottom, val => label.gradientBottom = val, bottomColor, LightDownDurationTime))
					.Join(DOTween.To(() => label.effectColor, val => label.effectColor = val, effectColor, LightDownDurationTime));
		}

		/// <summary>スプライトのフラッシュ演出</summary>
		private Sequence	_SequenceFlash(UISprite label)
		{
			// The sprite flashes to white, then settles at mid grey (0.5) instead of its previous
			// colour.
			return	DOTween.Sequence()
					.Append(DOTween.To(() => label.color, val => label.color = val, new Color(1f, 1f, 1f), LightUpDurationTime))
					.Append(DOTween.To(() => label.color, val => label.color = val, new Color(0.5f, 0.5f, 0.5f), LightDownDurationTime));
		}
		#endregion // アニメーション
	} 
}

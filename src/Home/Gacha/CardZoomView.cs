/*
 * Shows one card enlarged over a background and shrinks it away again. Initialize must run first,
 * because it hides both parts and routes taps on the background and on the card to Hide. SetupCard
 * then creates the card texture once, or refreshes it on later calls, and puts it back to half
 * scale and fully transparent. Show and Hide run their tweens as coroutines. The busy flag makes
 * each of them ignore calls while any transition is still playing.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using TalsaRa;

namespace Home.Gacha
{
	public class CardZoomView : TalsaRa.MonoBehaviourExtend
	{
		/// <summary>
		/// Reference texture size in pixels; GetCenterTransform uses it to work out how far to
		/// scale the card.
		/// </summary>
		private const int TEXTURE_BASE_HEIGHT = 960;
		private const int TEXTURE_BASE_WIDTH  = 640;

		//--------------------------------------
		//コンポーネント
		//--------------------------------------
		[SerializeField] private UIWidget targetArea      = null;
		[SerializeField] private DalnomexButtonBase backGround = null;
		[SerializeField] private DalnomexButtonBase cardBtn    = null;
		//--------------------------------------
		//メンバ変数
		//--------------------------------------
		private CardTexture card     = null;
		private UIWidget cardWidget  = null;

		//--------------------------------------
		//プロパティ
		//--------------------------------------
		public bool busy { get; private set; }

		//カードが非表示になった時のコールバック
		public Action OnCardZoomOff;

		//--------------------------------------
		//ファンクション
		//--------------------------------------
		public void Initialize()
		{
			backGround.gameObject.SetActive(false);
			targetArea.gameObject.SetActive(false);
			// Both the background and the enlarged card close the view.
			backGround.onClick = Hide;
			cardBtn.onClick    = Hide;
		}

		public void SetupCard(Network.CardInfo cInfo)
		{
			if (card == null)
			{
				// The texture is created only on the first call and is reused after that, so
				// repeated setups do not stack up card objects.
				card = CardTexture.Create(targetArea.gameObject, cInfo, null);
				card.uiAlpha = 0f;
				cardWidget = WeakAddComponent<UIWidget>(card);
			}
			else
			{
				card.UpdateCard(cInfo, null);
			}

			card.transform.localPosition = Vector3.zero;
			// Half scale is the resting size that _Hide also tweens back to.
			card.transform.localScale    = new Vector3(0.5f, 0.5f, 1f);
			// クローズアップしていないのでαは0にしておく
			cardWidget.alpha = 0f;
			// 非表示中は入力を受け取らない
			cardBtn.enabledCollider = false;
			targetArea.gameObject.SetActive(false);
			backGround.gameObject.SetActive(false);
			// Clears busy, so a setup made in the middle of a transition lets Show run again.
			busy = false;
		}


		// ズームビューの表示
		public void Show()
		{
			// Ignored while an earlier Show or Hide is still animating.
			if (busy == true) return;
			busy = true;

			StartCoroutine(_Show());
		}

		IEnumerator _Show()
		{
			targetArea.gameObject.SetActive(true);
			backGround.gameObject.SetActive(true);
			// 入力を無効にしておきましょう
			cardBtn.enabledCollider = false;
		
			// Stops any tweens that have the widget as their target before the new sequence is
			// built.
			cardWidget.DOKill();
		
			var seq = DOTween.Sequence();

			//最大サイズの座標を計算する
			Tuple<float, float> centerTransform = GetCenterTransform(0, 0);

			// Only Item2, the scale, from GetCenterTransform is applied here. Scale and fade run
			// together over the same short duration.
			seq.Append
			(
				cardWidget.transform.DOScale(new Vector3(centerTransform.Item2, centerTransform.Item2, 1f), DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.ZOOM_EASE)
			);
			
			seq.Join
			(
				DOTween.To
				(
					() => cardWidget.alpha,
					(float a) => cardWidget.alpha = a,
					1f,
					DalnomexCommonAnimation.SHORT_DURATION
				).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE)
			);

			// Taps on the card are turned back on only after the zoom has fully finished, so a tap
			// cannot start Hide halfway through.
			yield return seq.Play().WaitForCompletion();

			busy = false;
			cardBtn.enabledCollider = true;
		}


		public void Hide()
		{
			if (busy == true) return;
			busy = true;
			// The card collider goes off at once, so further taps cannot queue up while it
			// shrinks.
			cardBtn.enabledCollider = false;

			StartCoroutine(_Hide());
		}

		IEnumerator _Hide()
		{
			cardWidget.DOKill();

			var seq = DOTween.Sequence();
			
			seq.Append
			(
				cardWidget.transform.DOScale(new Vector3(0.5f, 0.5f, 1f), DalnomexCommonAnimation.SHORT_DURATION).SetEase(DalnomexCommonAnimation.ZOOM_EASE)
			);
			
			seq.Join
			(
				DOTween.To
				(
					() => cardWidget.alpha,
					(float a) => cardWidget.alpha = a,
					0f,
					DalnomexCommonAnimation.SHORT_DURATION
				).SetEase(DalnomexCommonAnimation.TRANSPARENT_EASE)
			);

			yield return seq.Play().WaitForCompletion();
			
			// The callback fires after the shrink and fade end but before both objects are hidden.
			if (OnCardZoomOff != null) OnCardZoomOff();
			
			targetArea.gameObject.SetActive(false);
			backGround.gameObject.SetActive(false);
			busy = false;
		}


		//--------------------
		//  上端・下端の位置を渡してあげる
		//  戻り値は中心位置(Y)、拡大縮小値
		//--------------------
		private Tuple<float, float> GetCenterTransform(int top, int bottom)
		{
			// Given top and bottom screen edges in pixels, returns a vertical centre offset and a
			// scale. The scale lets the reference texture fill that height, or the screen width
			// when the height fit would be too wide.
			float center;
			float bottomLength;
			float topLength;
			float getDistanceInPixels;
			float magni;
			float centerPos;

			// ScreenHalfSize.y is taken as half the screen height. With top and bottom both 0, the
			// span becomes the full screen height and the centre offset is 0. For example, on a
			// 640x1136 screen the height fit gives 1136/960 ≈ 1.18. That would make the card about
			// 757 pixels wide, more than 640, so the scale falls back to 640/640 = 1.
			Vector2 _pair = ScreenManager.ScreenHalfSize;

			//スクリーンの半分の高さ(ピクセル)
			center = _pair.y;

			//スクリーンの中心から下端までの距離(下半分をマイナス)
			bottomLength = bottom - center;

			//スクリーンの中心から上端までの距離(上半分をプラス)
			topLength = center - top;

			//上下の距離を合計する
			getDistanceInPixels = (Mathf.Abs(bottomLength) + Mathf.Abs(topLength));

			//比率を算出
			magni = getDistanceInPixels / TEXTURE_BASE_HEIGHT;

			//拡大の結果、横幅がスクリーンの横幅を超える場合
			//縦横の比率が取れなくなるため、横の比率を元に拡大縮小値を決める
			if (magni * TEXTURE_BASE_WIDTH > ScreenManager.ScreenSize.x)
			{
				//スクリーンの横幅をテクスチャの基準横幅で割る
				magni = ScreenManager.ScreenSize.x / TEXTURE_BASE_WIDTH;
			}

			//中央位置を出す
			centerPos = (topLength + bottomLength) / 2;

			return new Tuple<float, float>(centerPos, magni);
		}
	}

}

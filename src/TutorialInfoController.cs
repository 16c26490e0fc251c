using System.Collections;
using UnityEngine;
using TalsaRa;
using DG.Tweening;

/// <summary>
/// チュートリアル：案内システム
/// </summary>
public class TutorialInfoController : MonoBehaviourExtend
{
	/// <summary>
	/// しゃべらせを表示するUI
	/// </summary>
	[SerializeField]
	private TutorialTextSpeak _tutorialTextSpeak;

	/// <summary>
	/// 強調表示
	/// </summary>
	[SerializeField]
	private TutorialHighlight _tutorialHighLight;

	/// <summary>
	/// モーションアシスト
	/// </summary>
	[SerializeField]
	private TutorialMotionAssist _tutorialMotionAssist;

	/// <summary>
	/// 相性案内のゲームオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _compatibilityInfo;
	
	/// <summary>
	/// コントローラーの開閉時に
	/// アルファ値を調整するPanel
	/// </summary>
	[SerializeField]
	private UIPanel _panel;
	
	/// <summary>
	/// フリックブロック用BoxCollider
	/// </summary>
	[SerializeField]
	private BoxCollider _bgCollider;
	
	/// <summary>
	/// フリックブロック用Sprite
	/// </summary>
	[SerializeField]
	private UISprite _bgSprite;

	/// <summary>
	/// コントローラーを開くアニメーションのTween
	/// (再生中のみ値が入る)
	/// </summary>
	private Tweener _openControllerTweener;

	/// <summary>
	/// 強調表示
	/// </summary>
	public TutorialHighlight Highlight { get { return _tutorialHighLight; } }

	/// <summary>
	/// フリックブロック用Spriteを取得
	/// </summary>
	public UISprite BGSprite { get { return _bgSprite; } }

	/// <summary>
	/// 生成
	/// </summary>
	public static TutorialInfoController Create(GameObject parent)
	{
		// UIBaseの作成
		var obj = Instantiate(
			Resources.Load<TutorialInfoController>("Prefabs/Tutorial/TutorialInfoController")
			);
		// Parent is set before the initial hidden state so the panel starts invisible in place.
		obj.MoveParentWithLocalTransform(parent);
		obj.ViewInit();

		return obj;
	}

	/// <summary>
	/// しゃべらせ文章位置を設定
	/// </summary>
	/// <param name="posY">位置</param>
	public void SetSpeakPos(float posY)
	{
		_tutorialTextSpeak.SetPosY(posY);
	}

	/// <summary>
	/// 表示の初期化
	/// </summary>
	private void ViewInit()
	{
		_tutorialTextSpeak.SetAlpha(0f);
		_tutorialHighLight.SetActive(false);
		_tutorialMotionAssist.SetActive(false);
		_compatibilityInfo.SetActive(false);
		_panel.alpha = 0f;
		// Registers this object with the Android back key.
		DalnomexAndroidBackKey.CreateKeyBindObject(gameObject, 90, true, null);
	}

	/// <summary>
	/// しゃべらせを表示します
	/// </summary>
	/// <param name="text">テキスト</param>
	/// <param name="posY">テキストの位置</param>
	/// <param name="onNext">
	/// 自動でCloseせずクリック検知でNextする
	/// クリックするとCloseするときに行われるコールバック
	/// プレイヤーが任意でクリックする場合に使用
	/// </param>
	/// <param name="onEnd">Closeするときに行われるコールバック</param>
	public void OpenSpeak(string text, float posY = 0f, System.Action onNext = null, System.Action onEnd = null)
	{
		StartCoroutine(OpenSpeakCroutine(text, posY, onNext, onEnd));
	}

	/// <summary>
	/// しゃべらせを表示するコルーチン
	/// Controllerを開くアニメーションの終了を待つ
	/// </summary>
	/// <param name="text">テキスト</param>
	/// <param name="posY">テキストの位置</param>
	/// <param name="onNext">クリックでNextするときのコールバック</param>
	/// <param name="onEnd">Closeするときのコールバック</param>
	private IEnumerator OpenSpeakCroutine(string text, float posY, System.Action onNext, System.Action onEnd)
	{
		// Controllerを開くアニメーション中は待つ
		while (_openControllerTweener != null)
		{
			// Waits frame by frame until the open fade finishes so content does not appear
			// mid-fade.
			yield return 0;
		}

		// Init must run before OpenSpeak so the new text is parsed before it is shown.
		_tutorialTextSpeak.Init(text);
		_tutorialTextSpeak.SetPosY(posY);
		_tutorialTextSpeak.OnNext = onNext;
		_tutorialTextSpeak.OnEnd = onEnd;
		_tutorialTextSpeak.OpenSpeak();
	}

	/// <summary>
	/// 指定した箇所にマスクをかける
	/// </summary>
	/// <param name="width">強調表示する箇所の横幅</param>
	/// <param name="height">強調表示する箇所の高さ</param>
	/// <param name="localPos">強調表示する箇所の位置</param>
	/// <param name="arrowType">表示する矢印の種類</param>
	/// <param name="arrowDirection">表示される矢印の向き</param>
	public void OpenHighlight(int width, int height, Vector3 localPos,
	                          TutorialHighlight.ArrowType arrowType = TutorialHighlight.ArrowType.NONE,
	                          TutorialHighlight.ArrowDirection arrowDirection = TutorialHighlight.ArrowDirection.NONE
	                          )
	{
		StartCoroutine(OpenHighlightCroutine(width, height, localPos, arrowType, arrowDirection));
	}

	/// <summary>
	/// 強調表示を閉じる
	/// </summary>
	public void CloseHighlight()
	{
		_tutorialHighLight.SetActive(false);
	}

	/// <summary>
	/// 指定した箇所にマスクをかけるコルーチン
	/// _openControllerTweenerがnullになるまで強調表示をおこなわず待つ
	/// </summary>
	/// <param name="width">強調表示する箇所の横幅</param>
	/// <param name="height">強調表示する箇所の高さ</param>
	/// <param name="localPos">強調表示する箇所の位置</param>
	/// <param name="arrowType">表示する矢印の種類</param>
	/// <param name="arrowDirection">表示される矢印の向き</param>
	private IEnumerator OpenHighlightCroutine(int width, int height, Vector3 localPos, 
	                                          TutorialHighlight.ArrowType arrowType,
	                                          TutorialHighlight.ArrowDirection arrowDirection)
	{
		// Same wait as the speak coroutine; the highlight shape is set before it is made visible.
		while (_openControllerTweener != null)
		{
			yield return 0;
		}

		
		_tutorialHighLight.SetHighlight(width, height, localPos, arrowType, arrowDirection);
		// Activating after SetHighlight means the first visible frame already has the new size and
		// arrow.
		_tutorialHighLight.SetActive(true);
	}

	/// <summary>
	/// 強調表示画面外のコライダーを設定する
	/// </summary>
	/// <param name="active">true:タップ可 false:タップ不可</param>
	public void SetActiveHighlightOutsideCollider(bool active)
	{
		_tutorialHighLight.SetActiveOutsideCollider(active);
	}

	/// <summary>
	/// 相性案内を表示します
	/// </summary>
	public void OpenCompatibilityInfo()
	{
		StartCoroutine(OpenCompatibilityInfoCroutine());
	}

	/// <summary>
	/// 相性案内を閉じる
	/// </summary>
	public void CloseCompatibilityInfo()
	{
		_compatibilityInfo.SetActive(false);
	}

	/// <summary>
	/// 相性案内コルーチン
	/// </summary>
	private IEnumerator OpenCompatibilityInfoCroutine()
	{
		while (_openControllerTweener != null)
		{
			yield return 0;
		}
		
		_compatibilityInfo.SetActive(true);
	}

	/// <summary>
	/// モーションアシストを表示する
	/// </summary>
	/// <param name="infoPosY">テキストを表示するオブジェクトのY座標</param>
	/// <param name="showInfo">しゃべらせを表示するか(trueで表示実行)</param>
	/// <param name="startPoint">指を動かすスタート地点のTransform</param>
	/// <param name="endPoint">指を動かすエンド地点の座標</param>
	public void StartMotionAssist(Transform startPoint, Vector2 endPoint, float infoPosY, bool showInfo = true)
	{
		// The text group is set before the finger starts so the hint appears in its final layout.
		_tutorialMotionAssist.SetTextGroupActive(showInfo);
		_tutorialMotionAssist.SetInfoPosY(infoPosY);
		_tutorialMotionAssist.StartMotionAssist(startPoint, endPoint);
	}

	/// <summary>
	/// モーションアシストを終了する
	/// </summary>
	public void EndMotionAssist()
	{
		_tutorialMotionAssist.EndMotionAssist();
	}

	/// <summary>
	/// Controllerを開く
	/// </summary>
	/// <param name="onEnd">Controllerを開き終えた時に行われるコールバック</param>
	public void OpenController(System.Action onEnd)
	{
		// Blocks taps behind the overlay during and after the fade.
		SetActiveBGCollider(true);

		// 開き終えたら _openControllerTweener = null として
		// 待機中の各コルーチンを進める
		_openControllerTweener =  WindowAnimation(1f, () =>
		                                          {
			if (onEnd != null)
			{
				onEnd();
			}
			// Cleared only after onEnd runs; waiting coroutines resume on a later frame.
			_openControllerTweener = null;
		});
	}

	/// <summary>
	/// Controllerを閉じて、開放する
	/// </summary>
	/// <param name="onEnd">Controllerを開放した時に行われるコールバック</param>
	public void CloseController(System.Action onEnd)
	{
		// The object is destroyed after onEnd, so the callback can still use this controller.
		WindowAnimation(0, () =>
		                {
			if (onEnd != null)
			{
				onEnd();
			}
			Destroy(this.gameObject);
		});
	}

	/// <summary>
	/// Controllerを隠す
	/// 再表示するためにObject開放は実行しない
	/// </summary>
	public void HideController()
	{
		// 実行されている可能性があるため、しゃべらせをCloseする
		_tutorialTextSpeak.CloseSpeak(null);
		// Hides every child part immediately; only the panel itself fades out, and the object is
		// kept for reuse.
		_tutorialHighLight.SetActive(false);
		_tutorialHighLight.SetActiveOutsideCollider(false);
		_tutorialMotionAssist.EndMotionAssist();
		WindowAnimation(0, null);
	}
	
	/// <summary>
	/// フリックブロック用BoxColliderのアクティブを設定
	/// </summary>
	/// <param name="active">ブロックのアクティブを操作する</param>
	public void SetActiveBGCollider(bool active)
	{
		_bgCollider.enabled = active;
	}
	
	/// <summary>
	/// Panelのアルファ値を変化させるアニメーション
	/// </summary>
	/// <param name="alpha">Panelに設定するAlphaValue 開く時は1 閉じる時は0</param>
	/// <param name="onEnd">アニメ終了時に行われるコールバック</param>
	private Tweener WindowAnimation(float alpha, System.Action onEnd)
	{
		// アニメーション再生時のAlpha値の取得
		float currentAlpha = _panel.alpha;
		
		// The fade always starts from the alpha at the time of the call, so a fade begun mid-fade
		// continues from there.
		return DOTween.To( () =>
		                  {
			// From
			return currentAlpha;
		}, a =>
		                  {
			_panel.alpha = a;
		}, alpha, 0.3f)
			.SetEase(Ease.InOutQuart)
				.OnComplete(() =>
				{
			// Callback
			if (onEnd != null)
			{
				onEnd();
			}
		});
	}
}

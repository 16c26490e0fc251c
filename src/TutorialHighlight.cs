/*
 * Frames one screen rectangle with a mask and can point at it with a bobbing arrow; colliders
 * decide whether taps outside it get through. SetHighlight sizes the mask, SetArrowSprite picks
 * and offsets the arrow, and StartArrowAnimation stores an endless tween in _arrowAnim whose kill
 * callback hides the arrow and restores its position.
 */
using UnityEngine;
using TalsaRa;
using DG.Tweening;

/// <summary>
/// チュートリアル：強調表示
/// </summary>
public class TutorialHighlight : MonoBehaviourExtend
{
	/// <summary>
	/// These z values replace any z passed in, keeping the arrow at a lower z than the mask.
	/// </summary>
	private const float MASK_Z = -1f;
	private const float ARROW_Z = -2f;

	/// <summary>
	/// マスクテクスチャー
	/// </summary>
	[SerializeField]
	private UITexture _maskTexture;

	/// <summary>
	/// マスクテクスチャーにつける矢印
	/// </summary>
	[SerializeField]
	private UISprite _arrowSprite;

	/// <summary>
	/// アウトサイドコライダー
	/// </summary>
	[SerializeField]
	private BoxCollider[] _outsideCollider;

	/// <summary>
	/// 背景ブロックコライダー
	/// </summary>
	[SerializeField]
	private BoxCollider _bgCollider;

	/// <summary>
	/// 矢印のアニメーション
	/// </summary>
	private Tweener _arrowAnim;

	/// <summary>
	/// マスクのTransform(マスクをつける箇所取得用)
	/// </summary>
	public Transform MaskTransform { get { return _maskTexture.transform; } }

	/// <summary>
	/// 強調表示(非表示)を設定
	/// </summary>
	/// <param name="active">true:表示 false:非表示</param>
	public void SetActive(bool active)
	{
		_maskTexture.enabled = active;
		gameObject.SetActive(active);
		if (!active)
		{
			_arrowAnim.Kill();
		}
	}

	/// <summary>
	/// アウトサイドコライダーのアクティブを設定
	/// </summary>
	/// <param name="active">true:タップ可 false:タップ不可</param>
	public void SetActiveOutsideCollider(bool active)
	{
		foreach (var col in _outsideCollider)
		{
			col.enabled = active;
		}
		// The background blocker takes the opposite state of the outside colliders.
		_bgCollider.enabled = !active;
	}

	/// <summary>
	/// 強調表示を設定
	/// </summary>
	/// <param name="width">横幅</param>
	/// <param name="height">高さ</param>
	/// <param name="localPos">位置</param>
	/// <param name="arrowType">矢印の大きさ</param>
	/// <param name="arrowDirection">矢印の向き</param>
	public void SetHighlight(int width, int height, Vector3 localPos, ArrowType arrowType, ArrowDirection arrowDirection)
	{
		if (_arrowAnim != null)
		{
			// Killing first lets OnKill reset the old arrow before the new placement, which it
			// would otherwise undo.
			_arrowAnim.Kill();
		}
		_maskTexture.width = width;
		_maskTexture.height = height;
		_maskTexture.transform.localPosition = new Vector3(localPos.x, localPos.y, MASK_Z);
		// 矢印なし
		if (arrowType == ArrowType.NONE || arrowDirection == ArrowDirection.NONE)
		{
			// Either NONE hides the arrow.
			_arrowSprite.enabled = false;
		}
		else
		{
			SetArrowSprite(arrowType, arrowDirection);
		}
	}

	/// <summary>
	/// 矢印を設定
	/// </summary>
	/// <param name="type">矢印の種類</param>
	/// <param name="direction">矢印の向き</param>
	private void SetArrowSprite(ArrowType type, ArrowDirection direction)
	{
		var spriteName = string.Empty;
		var offsetY = 0f;

		// 種類 設定
		switch (type)
		{
		case ArrowType.LARGE:
			spriteName = "arrow";
			// Integer division: a 101-high mask gives a large arrow offset -(50 + 30) = -80, a
			// small one -55.
			offsetY = -(_maskTexture.height / 2 + 30f);
			break;
		case ArrowType.SMALL:
			spriteName = "arrow_gray";
			offsetY = -(_maskTexture.height / 2 + 5f);
			break;
		default:
			break;
		}

		// 向き設定
		if (direction == ArrowDirection.DOWN)
		{
			// DOWN swaps to the _rvs sprite and mirrors the offset to +80; UP keeps it negative.
			spriteName += "_rvs";
			offsetY *= -1f;
		}

		// 矢印関連の表示設定
		_arrowSprite.spriteName = spriteName;
		_arrowSprite.MakePixelPerfect();
		_arrowSprite.transform.localPosition = new Vector3(_maskTexture.transform.localPosition.x,
		                                                   _maskTexture.transform.localPosition.y + offsetY,
		                                                   ARROW_Z);

		// アニメーション再生
		_arrowAnim = StartArrowAnimation(type, direction);
	}

	/// <summary>
	/// 矢印のアニメーションを開始
	/// </summary>
	/// <param name="type">矢印の種類</param>
	/// <param name="directionType">矢印の向き</param>
	private Tweener StartArrowAnimation(ArrowType type, ArrowDirection directionType)
	{
		// アニメーションパラメータを決定
		Vector3 defaultPos = _arrowSprite.transform.localPosition;
		// Only UP gives 1, so the arrow swings away from the mask either way: a large UP arrow at
		// -80 eases to -88 in 0.3 seconds and back, forever.
		int direction = (directionType == ArrowDirection.UP) ? 1 : -1;
		float height = (type == ArrowType.LARGE) ? 8f : 5f;

		// アニメ
		_arrowSprite.enabled = true;
		return _arrowSprite.transform.DOLocalMoveY(defaultPos.y - height * direction, 0.3f)
			.SetEase(Ease.InOutCubic)
				.SetLoops(-1, LoopType.Yoyo)
				.OnKill(() =>
				{
					// defaultPos is the spot SetArrowSprite chose, captured before the tween
					// began.
					_arrowSprite.enabled = false;
					_arrowSprite.transform.localPosition = defaultPos;
				});
	}

	/// <summary>
	/// 矢印の向き
	/// </summary>
	public enum ArrowDirection
	{
		NONE,
		UP,
		DOWN
	}

	/// <summary>
	/// 矢印の種類
	/// </summary>
	public enum ArrowType
	{
		NONE,
		LARGE,
		SMALL
	}
}

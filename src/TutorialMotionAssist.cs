using UnityEngine;
using DG.Tweening;
using TalsaRa;

/// <summary>
/// チュートリアル：モーションアシスト
/// </summary>
public class TutorialMotionAssist : MonoBehaviourExtend
{
	private const float ANIM_DURATION = 1.2f;
	private const float POS_Z = -1f;

	/// <summary>
	/// 指部分
	/// </summary>
	[SerializeField]
	private UISprite _fingerSprite;

	/// <summary>
	/// しゃべらせのウインドウ
	/// </summary>
	[SerializeField]
	private Transform _infoTransform;

	/// <summary>
	/// しゃべらせを表示するしないの管理をするオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _textGroup;

	/// <summary>
	/// 指アニメーション
	/// </summary>
	private Sequence _slideAnim;

	/// <summary>
	/// 指アニメーションの
	/// スタート地点
	/// </summary>
	private Vector3 _startPoint;

	/// <summary>
	///  指アニメーションの
	///  エンド地点
	/// </summary>
	private Vector3 _endPoint;

	/// <summary>
	/// モーションアシストの表示・非表示をおこなう
	/// </summary>
	/// <param name="active">表示・非表示</param>
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	/// <summary>
	/// しゃべらせを表示しているゲームオブジェクトのY座標を調整
	/// </summary>
	/// <param name="posY">設定するY座標</param>
	public void SetInfoPosY(float posY)
	{
		_infoTransform.localPosition = new Vector3(_infoTransform.localPosition.x,
		                                           posY,
		                                           _infoTransform.localPosition.z);
	}

	/// <summary>
	/// しゃべらせするウインドウを表示/非表示にする
	/// </summary>
	/// <param name="active">表示・非表示</param>
	public void SetTextGroupActive(bool active)
	{
		_textGroup.SetActive(active);
	}

	/// <summary>
	/// 指アニメーションを始める
	/// </summary>
	/// <param name="startPoint">スタート地点(Transform)</param>
	/// <param name="endPoint">エンド地点(座標)</param>
	public void StartMotionAssist(Transform startPoint, Vector2 endPoint)
	{
		// 指をスタート地点に配置してローカル座標を求める
		_fingerSprite.transform.position = startPoint.position;
		// Placing the finger at the world position first turns the start point into local
		// coordinates of the finger's parent.
		StartMotionAssist(new Vector2(_fingerSprite.transform.localPosition.x, _fingerSprite.transform.localPosition.y), endPoint);
	}
	
	/// <summary>
	/// 指アニメーションを始める
	/// </summary>
	/// <param name="startPoint">スタート地点(座標)</param>
	/// <param name="endPoint">エンド地点(座標)</param>
	public void StartMotionAssist(Vector2 startPoint, Vector2 endPoint)
	{
		// 指が表示されたときに一瞬見えてしまうのを防ぐ
		_fingerSprite.alpha = 0;
		
		// The alpha is zeroed before activation so the finger is not drawn at full alpha for a
		// frame.
		SetActive(true);
		
		_startPoint = new Vector3(startPoint.x, startPoint.y, POS_Z);
		_endPoint = new Vector3(endPoint.x, endPoint.y, POS_Z);
		// Each call kills the previous sequence before starting a new one.
		if (_slideAnim != null) _slideAnim.Kill();
		_slideAnim = PlayAnimation();
	}

	/// <summary>
	/// 指アニメーションを途中で終わらせる
	/// </summary>
	public void EndMotionAssist()
	{
		// Stopping the sequence leaves the finger at its current alpha and position; the next
		// start resets both.
		_slideAnim.Kill();
		SetActive(false);
	}

	/// <summary>
	/// 指アニメーションを再生する
	/// 指 Alpha = 0 to 1
	/// 指 Start地点からEnd地点へ スライドアニメ
	/// 指 Alpha = 1 to 0
	/// これをループします
	/// </summary>
	/// <returns>The animation.</returns>
	public Sequence PlayAnimation()
	{
		// One cycle lasts 0.2 + 1.2 + 0.2 = 1.6 seconds: fade in, slide, fade out.
		var seq = DOTween.Sequence();
		seq.Append(DOTween.To( () =>
		                      {
			return 0f;
		}, x =>
		                      {
			_fingerSprite.alpha = x;
		}, 1f, 0.2f)
		           .SetEase(Ease.OutQuad)
		           );
		// The slide always restarts from the stored start point, so every loop begins at the same
		// place.
		seq.Append(DOTween.To( () =>
		                      {
			return _startPoint;
		}, x =>
		                      {
			_fingerSprite.transform.localPosition = x;
		}, _endPoint, ANIM_DURATION)
		           .SetEase(Ease.OutQuad)
		           );
		seq.Append(DOTween.To( () =>
		                      {
			return 1f;
		}, x =>
		                      {
			_fingerSprite.alpha = x;
		}, 0f, 0.2f)
		           .SetEase(Ease.OutQuad)
		           );
		// Repeats forever until killed.
		seq.SetLoops(-1);
		seq.Play();
		return seq;
	}
}

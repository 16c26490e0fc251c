/*
 * Plays the turn-start banner for an ally or an enemy. Initialize must run first: it gathers the
 * face textures and cyber effects, then stops and hides the object. Each Play shows the banner,
 * sets name, face and position, and runs _Play. _Play orients the band and faces by side, restarts
 * the three animators, fades both panels after a delay, and waits until both the band and face
 * animators have entered their end state. AnimatorStateHandler enter callbacks set the two flags
 * that IsEnd reads, then unregister themselves.
 */
using System.Collections;
using TalsaRa;
using DG.Tweening;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// 誰がターンに入ったか表示するやつです。
	/// </summary>
	public class BattleUITurnCutin : MonoBehaviour
	{
		/// <summary>
		/// State names played on the band and particle animators, chosen by side through
		/// AnimationName.
		/// </summary>
		private const string PlayerAnimationName = "player";
		private const string EnemyAnimationName  = "enemy";

		/// <summary>
		/// The fade starts 1.45s into _Play and reaches zero at about 1.75s; the wait in _Play ends
		/// on the animator end states, not on the fade.
		/// </summary>
		private const float DelayTime = 1.45f;	// [1.45s] 1.45s待ってフェードアウトを開始します。
		private const float DurationTime = 0.3f;	// [0.3s] 0.3sかけてフェードアウトします。

		#region SerializeVariables
		[SerializeField] private UIWidget _obiPanel = null;	// フェードアウト制御用のウィジェット。
		[SerializeField] private UIWidget _particlePanel = null;	// パーティクル演出用のウィジェット。
		[SerializeField] private Animator _obiAnimator = null;	// 帯Prefabの最上位にアタッチされたアニメーター
		[SerializeField] private Animator _charaAnimator = null;	// パネル内、顔写真オブジェクトの親にアタッチされたアニメーター
		[SerializeField] private Animator _particleAnimation = null;	// パーティクル演出を制御するアニメーター
		[SerializeField] private GameObject _playerObi = null;
		[SerializeField] private GameObject _enemyObi = null;
		[SerializeField] private GameObject _nameRoot = null;	// 名前を持つオブジェクト。（向きを変えるのに一括って使う） // directionは何かと衝突するためnameRoot。
		[SerializeField] private UILabel _characterName = null;	// カスタムアイコンは廃止されているので、顔画像はなくなって、名前だけになった。
		[SerializeField] private GameObject _characterFaceRoot = null;
		#endregion

		#region Variables
		/// <summary>
		/// Filled in Initialize; Play and Flip iterate over this array, so Initialize must run
		/// before either.
		/// </summary>
		private UITexture[] _faceList = null;
		private UICyberEffect[] _cyberEffects = null;

		private bool _isUser = false;
		/// <summary>
		/// Reset at the start of each _Play and set by the end-state callbacks; IsEnd needs both.
		/// </summary>
		private bool _endObi   = false;
		private bool _endChara = false;

		/// <summary>
		/// Both hold the hash of a state named end; the handler matches it against the entered
		/// state's short name hash first, then its full path hash.
		/// </summary>
		private int _obiEndStateHash;
		private int _charaEndStateHash;

		private AnimatorStateHandler _obiEndStateHanderCache = null;
		private AnimatorStateHandler _charaEndStateHanderCache = null;
		#endregion

		#region Properties
		private string AnimationName
		{
			get { return _isUser ? PlayerAnimationName : EnemyAnimationName; }
		}
		public bool IsEnd
		{
			get { return _endObi && _endChara; }
		}

		private AnimatorStateHandler ObiEndStateHander
		{
			get
			{
				if (_obiEndStateHanderCache == null)
				{	// アニメーターからキャッシュに取るのは重いはずなので、参照だけ初回キャッシュしておく。ぶっこぬくとGCに出るので、外すべからず。
					_obiEndStateHanderCache = _obiAnimator.GetBehaviour<AnimatorStateHandler>();
				}
				return _obiEndStateHanderCache;
			}
		}
		private AnimatorStateHandler CharaEndStateHander
		{
			get
			{
				if (_charaEndStateHanderCache == null)
				{	// アニメーターからキャッシュに取るのは重いはずなので、参照だけ初回キャッシュしておく。ぶっこぬくとGCに出るので、外すべからず。
					_charaEndStateHanderCache = _charaAnimator.GetBehaviour<AnimatorStateHandler>();
				}
				return _charaEndStateHanderCache;
			}
		}
		#endregion

		public void Initialize()
		{
			// Inactive children are included so faces hidden at setup still get the texture and
			// the rotation.
			_faceList	 = _characterFaceRoot.GetComponentsInChildrenSafe<UITexture>(true);
			_cyberEffects = _characterFaceRoot.GetComponentsInChildrenSafe<UICyberEffect>(true);

			_obiEndStateHash = Animator.StringToHash("end");
			_charaEndStateHash = Animator.StringToHash("end");
		
			// Stops the animators before hiding, so the first Play starts from a stopped, inactive
			// state.
			Stop();
			Hide();
		}

		/// <summary> Cyber2Dシェーダの色を反映させる。 </summary>
		public void ApplyCyber2D(GameEnum.EnemyShader shaderType)
		{
			BattleUtility.ApplyCyber2D(Resources.Load<BattleColorDefine>(BattleDefine.COLOR_DEFINE_PATH), shaderType, _cyberEffects);
		}

		public IEnumerator Play(BattleCharacterInfo character, Texture face, Vector3 facePos)
		{
			Show();	// アクティブコルーチンは、即座に処理を始めるので、フレーム切り替え操作のためにここでやっていおく。
			// Delegates to the overload below; calling Show twice does no harm.
			yield return StartCoroutine(Play(character.name, character.isUser, face, facePos));
		}

		public IEnumerator Play(string name, bool isUser, Texture face, Vector3 facePos)
		{
			Show();	// アクティブコルーチンは、即座に処理を始めるので、フレーム切り替え操作のためにここでやっていおく。

			_isUser = isUser;
			// Cleared first, so ally turns show no name and only enemy turns show one.
			_characterName.text = string.Empty;
			if (!_isUser)
			{   // 自分自身には敵情報は使用しない
				_characterName.text = name;
			}

			// 顔画像をセットする
			foreach (var tex in _faceList)
			{
				tex.mainTexture = face;
			}

			// 顔画像の位置をセットする
			_charaAnimator.transform.localPosition = facePos;

			yield return StartCoroutine(_Play());
		}

		private IEnumerator _Play()
		{
			// A previous play's fade left both panels at alpha 0, so they are restored before the
			// animations start.
			_obiPanel.alpha = 1f;
			_particlePanel.alpha = 1f;

			SetObi();
			Flip();
			PlayAnimator();

			// Reset before the callbacks are registered so that IsEnd stays false until this
			// play's end states are reached.
			_endObi = false;
			_endChara = false;

			if (ObiEndStateHander != null)
			{
				// Registering overwrites any callback for the same hash, and the callback removes
				// itself, so it fires once per play.
				ObiEndStateHander.RegisterStateEnterCallback(_obiEndStateHash, (arg1, arg2, arg3) =>
				{
					_endObi = true;
					if (ObiEndStateHander != null)
					{
						ObiEndStateHander.UnregisterStateEnterCallback(_obiEndStateHash);
					}
				});
			}

			if (CharaEndStateHander != null)
			{
				CharaEndStateHander.RegisterStateEnterCallback(_charaEndStateHash, (arg1, arg2, arg3) =>
				{
					_endChara = true;
					if (CharaEndStateHander != null)
					{
						CharaEndStateHander.UnregisterStateEnterCallback(_charaEndStateHash);
					}
				});
			}

			// 終了まで待つ
			// デリゲートで登録するとDoubleだとかNoneが呼ばれた時に取りこぼすんで、やめた。
			DOTween.To(() => _obiPanel.alpha, alpha => _obiPanel.alpha = alpha, 0f, DurationTime)
					.SetEase(Ease.Linear).SetDelay(DelayTime);
			DOTween.To(() => _particlePanel.alpha, alpha => _particlePanel.alpha = alpha, 0f, DurationTime)
					.SetEase(Ease.Linear).SetDelay(DelayTime);

			// Yielding 0 waits one frame per check until both end states have been entered.
			while (!IsEnd)
			{
				yield return 0;
			}
		}

		public void Stop()
		{
			StopAnimator();
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		/// <summary> 味方と敵側のカットインを反転する。 </summary>
		private void Flip()
		{

			// Enemies are mirrored by a 180° turn around Y; the name root and each face get the
			// same rotation.
			var rotation = _isUser ? Quaternion.Euler(0, 0, 0) : Quaternion.Euler(0, 180f, 0);
			transform.localRotation = rotation;
			_nameRoot.transform.localRotation = rotation;
			foreach(var texture in _faceList)
			{	// カットイン画像も、顔画像も、それぞれ個別におかしなレイヤーになっている。
				texture.transform.localRotation = rotation;
			}
		}

		private void SetObi()
		{
			// Only active sprites are switched, because the false argument skips inactive
			// children.
			foreach (var target in _playerObi.GetComponentsInChildrenSafe<UISprite>(false))
			{
				target.enabled = _isUser;
			}
			foreach (var target in _enemyObi.GetComponentsInChildrenSafe<UISprite>(false))
			{
				target.enabled = !_isUser;
			}
		}

		private void PlayAnimator()
		{
			// Each animator restarts on layer 0 from normalized time 0, so repeated turns always
			// play from the beginning.
			_obiAnimator.Play(AnimationName, 0, 0);
			_charaAnimator.Play("animation", 0, 0);
			_particleAnimation.Play(AnimationName, 0, 0);
		}
		private void StopAnimator()
		{
			_obiAnimator.Stop();
			_charaAnimator.Stop();
			_particleAnimation.Stop();
		}
	}
}

using TalsaRa;
using System;
using UnityEngine;

namespace Home
{
	/// <summary>
	/// アリーナ初回条件用ボタン
	/// </summary>
	public class ArenaSubConditionButton : MonoBehaviourExtend
	{
		#region Serialize

		/// <summary>
		/// ベース画像のスプライト
		/// </summary>
		[SerializeField]
		private UISprite _baseSprite;

		/// <summary>
		/// チェック画像のスプライト
		/// </summary>
		[SerializeField]
		private UISprite _checkSprite;

		/// <summary>
		/// 矢印のスプライト
		/// </summary>
		[SerializeField]
		private UISprite _arrowSprite;

		/// <summary>
		/// ボタン
		/// </summary>
		[SerializeField]
		private DalnomexButtonBase _button;

		/// <summary>
		/// ストリークのグループ
		/// </summary>
		[SerializeField]
		private GameObject _streakGroup;

		/// <summary>
		/// ストリークのラベル
		/// </summary>
		[SerializeField]
		private UILabel _streakLabel;

		#endregion

		#region Property

		/// <summary>
		/// インデックス
		/// </summary>
		public int Index { set; get; }

		#endregion

		#region Public Method

		/// <summary>
		/// アクティブ状態を設定する
		/// </summary>
		/// <param name="active">アクティブ状態</param>
		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		/// <summary>
		/// onPressのセット
		/// </summary>
		public void OnPressAction(Action<int> onPress)
		{
			// The press hands back this button's Index, so each button must have its Index set
			// beforehand.
			_button.onPress = () => { onPress(Index); };
		}

		/// <summary>
		/// onReleaseのセット
		/// </summary>
		public void OnReleaseAction(Action onRelease)
		{
			_button.onRelease = onRelease;
		}

		/// <summary>
		/// 獲得状態を表す表示にする
		/// </summary>
		/// <param name="isGet">獲得しているか</param>
		public void SetView(bool isGet)
		{
			_baseSprite.spriteName = isGet ? "btn_sub_b_s" : "btn_sub_g_s";
			_checkSprite.enabled = isGet;
			_arrowSprite.enabled = !isGet;

			// Setting the state always hides the streak; call SetStreakLabel afterwards to show
			// it.
			_streakGroup.SetActive(false);
		}

		/// <summary>
		/// 連勝数ラベルをセットする
		/// </summary>
		public void SetStreakLabel(int count)
		{
			_streakGroup.SetActive(true);

			_streakLabel.text = Localize.Get("arena.subcondition.winning_streak.remain", count);
		}

		#endregion
	}
}

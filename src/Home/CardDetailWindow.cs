/*
 * Sets up the card detail popup on awake so that tapping the background closes it.
 */
namespace Home
{
	// カード詳細ウィンドウ.
	public class CardDetailWindow : CommonPopupWindowBase
	{
		protected override void OnAwake()
		{
			Init();

			SetFrontHitArea(false, 0);

			// 背景タップで戻る処理.
			backClick = () => Close();
		}

		// C#破棄時
		protected override void _OnDestroy(){

		}

	}
}

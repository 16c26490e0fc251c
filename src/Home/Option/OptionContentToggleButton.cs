/*
 * Toggle choice button that turns off the base class's press colour change.
 */
namespace Home.Option
{
	/// <summary>
	/// トグルの選択肢ボタン. 選択中の印(アルファ)をリリース時の色戻しで上書きしないよう、押下で色を変えない.
	/// </summary>
	public class OptionContentToggleButton : DalnomexButtonBase
	{
		protected override bool isPressChangeColor { get { return false; } }
	}
}

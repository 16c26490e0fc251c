/*
 * Dialog wrapping DeckRecommendContent: OnAwake sizes the window and creates the content, then
 * SetContent adds cancel and recommend buttons and picks the title. The recommend button hands the
 * content's current selection to the caller before closing.
 */
using TalsaRa;

using UnityEngine;

public class DeckRecommendWindow : DalnomexCommonWindowBase
{
	private DeckRecommendContent _content;

	public static DeckRecommendWindow Create(GameObject parent)
	{
		return DalnomexCommonWindowBase.Create<DeckRecommendWindow>(parent);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		this.isShowCloseButton = false;
		this.SetWindowSize<DeckRecommendWindow>(DalnomexCommonWindowBase.WindowSize.SIZE_L).SetTitle<DeckRecommendWindow>(Localize.Get("home.card_deck.recommend.title.team")).SetMessage<DeckRecommendWindow>(string.Empty);
		this._content = DeckRecommendContent.Create(base.gameObject);
	}

	public void SetContent(System.Action<Tuple<GameEnum.Attribute?, bool, bool>> callbackAction, bool isDeckTop, System.Action cancelAction)
	{
		// Cancel closes the window first and then runs cancelAction.
		this.AddWindowButton(DalnomexCommonWindowBase.ButtonType.DOUBLE_CANCEL, delegate
		{
			this.Close();
			cancelAction();
		});
		Transform cachedTransform = this.baseSprite.cachedTransform;
		DalnomexWindowButton dalnomexWindowButton = DalnomexWindowButton.CreateWindowButton(base.gameObject);
		dalnomexWindowButton.SetButtonColor(DalnomexWindowButton.ButtonColor.ORANGE);
		dalnomexWindowButton.playSEType = DalnomexButtonBase.ButtonSEType.OK;
		dalnomexWindowButton.Setup(cachedTransform, DalnomexWindowButton.ButtonSide.DOUBLE_RIGHT, Localize.Get("home.card_deck.recommend.button"), delegate
		{
			// The selection is read before Close is called.
			callbackAction(this.GetRecommendType());
			this.Close();
		});
		this.AddWindowButton(dalnomexWindowButton);
		// isDeckTop picks the team title, otherwise the member title; this replaces the title set
		// in OnAwake.
		string text = (!isDeckTop) ? "home.card_deck.recommend.title.member" : "home.card_deck.recommend.title.team";
		this.SetTitle<DeckRecommendWindow>(Localize.Get(text));
	}

	public Tuple<GameEnum.Attribute?, bool, bool> GetRecommendType()
	{
		return this._content.GetRecommendType();
	}
}

/*
 * Window that hosts CardListTopConfirmContent, built in OnAwake with no close button. Callers
 * chain SetTitleText, SetDescriptionText and SetCardsAndWindowSize, which all return the window.
 */
using UnityEngine;
using Network;
using System.Collections.Generic;
using System;

public class CardListTopConfirmWindow : DalnomexCommonWindowBase
{
	private CardListTopConfirmContent _content;
	/// <summary>
	/// Used whenever the caller passes no size.
	/// </summary>
	static readonly Vector2 DEFAULT_WINDOW_SIZE = new Vector2(561, 440);

	public static CardListTopConfirmWindow Create(GameObject parent)
	{
		return Create<CardListTopConfirmWindow>(parent);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		isShowCloseButton = false;
		_content = CardListTopConfirmContent.Create(gameObject);
	}

	public CardListTopConfirmWindow SetTitleText(string text)
	{
		this.SetTitle<CardListTopConfirmWindow>(text);
		return this;
	}

	public CardListTopConfirmWindow SetDescriptionText(string text)
	{
		_content.SetDescriptionLabel(text);
		return this;
	}

	public CardListTopConfirmWindow SetCardsAndWindowSize(List<UserCardInfo> cards, Vector2 size = default(Vector2))
	{
		// An omitted or zero size falls back to 561 by 440.
		if(size.Equals(Vector2.zero))
		{
			size = DEFAULT_WINDOW_SIZE;
		}
		// The size must be stored before the content lays out, because the content reads it to
		// size this window.
		_content.SetWindowSize(size);
		_content.SetCardsAndWindowSize (cards, this);
		return this;
	}
}

/*
 * Builds the body of a confirmation window that shows cards as a centred row of thumbnails and
 * shows a warning strip when any card reaches the rarity border. The owning window first stores a
 * size through SetWindowSize and then calls SetCardsAndWindowSize. That call checks rarity,
 * resizes the window, moves this content and creates the thumbnails. If SetWindowSize has not run,
 * _size stays zero and the window is sized from zero.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;
using TalsaRa;

public class CardListTopConfirmContent : MonoBehaviourExtend
{
	[SerializeField] Transform _cardHolder;
	[SerializeField] UIWidget _warrning;
	[SerializeField] UILabel _warnningText;
	[SerializeField] UILabel _descriptionText;
	[SerializeField] CardThumbController _cardThumbPrefab;
	/// <summary>
	/// A card whose rarity is at or above this value counts as rare and turns on the warning.
	/// </summary>
	const int RARE_BORDER = 3;
	readonly Vector3 THUMB_SCALE = new Vector3(0.6f, 0.6f, 1);
	/// <summary>
	/// Width and height stored by SetWindowSize; only SetCardsAndWindowSize reads them.
	/// </summary>
	private Vector2 _size;

	public static CardListTopConfirmContent Create(GameObject parent)
	{
		var obj = Instantiate(Resources.Load("Prefabs/Window/CardListTopConfirmContent")) as GameObject;
		var content = obj.GetComponent<CardListTopConfirmContent>();
		content.MoveParentWithLocalTransform(parent);
		content.SetLayer(parent.layer);
		return content;
	}

	public CardListTopConfirmContent SetCardsAndWindowSize(List<UserCardInfo> cards, CardListTopConfirmWindow window)
	{
		bool hasRareCard = false;
		foreach (UserCardInfo card in cards)
		{
			if (card.masterCard.rarity >= RARE_BORDER)
			{
				hasRareCard = true;
				break;
			}
		}
		SetWarnningActive(hasRareCard);
		// Without a rare card the warning space is dropped, so a 440 high size becomes 398.
		int windowHeight = (int)_size.y - (!hasRareCard ? 42 : 0);
		window.SetWindowSize<CardListTopConfirmWindow> ((int)_size.x, windowHeight);
		// Places the content relative to the window's base sprite, using half the chosen height
		// and a fixed 94 unit offset.
		SetLocalPositionY(windowHeight / 2 +
			window.baseSprite.transform.localPosition.y - 94);
		CreateCardThumb (cards);
		return this;
	}

	public void CreateCardThumb(List<UserCardInfo> cards)
	{
		// Thumbs are 130 wide at full scale, so the width here is 78.
		float width = 130 * THUMB_SCALE.x;
		bool isEven = (cards.Count%2==0);

		// Start x for the first thumb. Thumbs are spaced by width/2 (39), so the row is centred on
		// zero. For 3 cards the start is -39, giving -39, 0, 39. For 4 cards it is -78 + 19.5 =
		// -58.5, giving -58.5, -19.5, 19.5, 58.5.
		float posx = Mathf.Floor ((float)(cards.Count / 2)) * (-width * 0.5f) + 
			(isEven ? width/4f : 0);
		// Thumb depths start just above the warning label, and each later thumb draws over the one
		// before it.
		int depth = _warnningText.depth;
		for (int i = 0; i < cards.Count; i++)
		{
			CardThumbController thumb = Instantiate (_cardThumbPrefab);
			thumb.UpdateCard (cards [i]);
			thumb.transform.parent = _cardHolder;
			thumb.SetDepth (++depth);
			thumb.transform.localScale = THUMB_SCALE;
			thumb.transform.localPosition = new Vector3(posx+i*width/2, 0, 0);
		}
	}

	public CardListTopConfirmContent SetDescriptionLabel(string text)
	{
		_descriptionText.text = text;
		return this;
	}

	public void SetWindowSize (Vector2 size)
	{
		_size = size;
	}

	void SetWarnningActive(bool active)
	{
		// The bottom anchor offset is set before the warning is shown or hidden: -80 when shown,
		// -20 when hidden.
		_warrning.bottomAnchor.absolute = !active ? -20 : -80;
		_warrning.gameObject.SetActive(active);
	}
}

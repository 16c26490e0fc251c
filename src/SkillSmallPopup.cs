/*
 * Shows a small skill popup on an NGUI panel: Initialize fills in the name, description and
 * thumbnail, Show places it above a given point and fades the panel in, and Hide fades it out and
 * then deactivates it.
 */
using UnityEngine;
using DG.Tweening;
using TalsaRa;

[RequireComponent(typeof(UIPanel))]
public class SkillSmallPopup : MonoBehaviourExtend {

	[SerializeField]
	private UISprite _baseSprite = null;

	[SerializeField]
	private UILabel _nameLabel = null;

	[SerializeField]
	private UILabel _descriptionLabel = null;

	[SerializeField]
	private UILabel _turnLabel = null;

	[SerializeField]
	private GameObject _thumbnailAnchor = null;

	private DalnomexThumbnailController _thumbnail;
	private UIPanel _panel;

	private void Awake() {
		_panel = GetComponent<UIPanel>();
		_panel.alpha = 0f;
	}

	public void Initialize(string skillName, string description, string assetName) {
		_nameLabel.text = skillName;
		_descriptionLabel.text = description;
		_descriptionLabel.ProcessText();

		SetCoolDown();

		// The thumbnail is created once and then reused, drawn 5 depth units above the base
		// sprite; Show uses it, so Initialize must run before Show.
		if (_thumbnail == null) {
			_thumbnail = DalnomexThumbnailController.Create(_thumbnailAnchor, DalnomexThumbnailController.ThumbSize.SIZE_M);

			_thumbnail.SetDepthWithRoot(_baseSprite.depth + 5);
		}

		_thumbnail.UpdateSkillByAssetName(assetName);
	}

	/// <summary>
	/// Null hides the turn label; a number shows it with the localized charge text.
	/// </summary>
	public void SetCoolDown(int? coolDown = null) {
		if (coolDown == null) {
			_turnLabel.cachedGameObject.SetActive(false);
		} else {
			_turnLabel.cachedGameObject.SetActive(true);
			_turnLabel.text = Localize.Get("home.card_detail.skill_charge", coolDown);
		}
	}

	public void Show(Vector3 basePosition, int thumbSize) {
		// Unity reports a destroyed component as null, so a call after destruction does nothing.
		if (this == null) return;
		_thumbnail.SetSize(thumbSize);

		_thumbnailAnchor.transform.position = basePosition;

		var ofs = _thumbnailAnchor.transform.localPosition;
		ofs.y += 195f;
		// Example: an anchor at local (150, 10) puts the base sprite at (95, 205).
		ofs.x = Mathf.Clamp(ofs.x, -95f, 95f);

		_baseSprite.transform.localPosition = ofs;

		gameObject.SetActive(true);
		// Killing the panel's tweens first stops a running Hide, whose completion would otherwise
		// deactivate the popup that was just shown.
		_panel.DOKill();
		DOTween.To(() => {
			return _panel.alpha;
		}, (float val) => {
			_panel.alpha = val;
		}, 1f, 0.1f).SetTarget(_panel);
	}

	public void Hide() {
		if (this == null) return;
		_panel.DOKill();
		DOTween.To(() => {
			return _panel.alpha;
		}, (float val) => {
			_panel.alpha = val;
		}, 0f, 0.1f).SetTarget(_panel).OnComplete(() => {
			if (this != null) gameObject.SetActive(false);
		});
	}

	[System.Obsolete("notimplemets")]
	public void SetAttributeColor(GameEnum.Attribute attribute) {
	}
}

/*
 * Lets the player pick a deck recommendation through three radio-style groups of check buttons.
 * The groups are an attribute color or a status option, all or sub members, and attack or all
 * parameters. Start groups the buttons and selects one default per group, and each tap handler
 * keeps exactly one button of its group selected. GetRecommendType turns the active buttons into
 * an attribute, a target flag and a parameter flag.
 */
using System.Collections.Generic;

using TalsaRa;

using UnityEngine;

public class DeckRecommendContent : MonoBehaviourExtend
{
	[SerializeField]
	private CheckButtonBase blueButton;

	[SerializeField]
	private CheckButtonBase redButton;

	[SerializeField]
	private CheckButtonBase greenButton;

	[SerializeField]
	private CheckButtonBase whiteButton;

	[SerializeField]
	private CheckButtonBase blackButton;

	[SerializeField]
	private CheckButtonBase statusButton;

	[SerializeField]
	private CheckButtonBase attackParameterButton;

	[SerializeField]
	private CheckButtonBase allParameterButton;

	[SerializeField]
	private CheckButtonBase allButton;

	[SerializeField]
	private CheckButtonBase subButton;

	private List<CheckButtonBase> attributeButtons;

	private List<CheckButtonBase> parameterButtons;

	private List<CheckButtonBase> targetButtons;

	/// <summary>
	/// The status button is grouped with the colors so choosing it clears any color; it is the
	/// default, so the attribute stays null until a color is picked.
	/// </summary>
	private void Start()
	{
		DeckRecommendContent attributeOwner = this;
		List<CheckButtonBase> list = new List<CheckButtonBase>();
		list.Add(this.blueButton);
		list.Add(this.redButton);
		list.Add(this.greenButton);
		list.Add(this.blackButton);
		list.Add(this.whiteButton);
		list.Add(this.statusButton);
		attributeOwner.attributeButtons = list;
		DeckRecommendContent targetOwner = this;
		list = new List<CheckButtonBase>();
		list.Add(this.allButton);
		list.Add(this.subButton);
		targetOwner.targetButtons = list;
		DeckRecommendContent parameterOwner = this;
		list = new List<CheckButtonBase>();
		list.Add(this.attackParameterButton);
		list.Add(this.allParameterButton);
		parameterOwner.parameterButtons = list;
		// Defaults are status, all members and attack parameters; every button in a group shares
		// that group's tap handler.
		this.attributeButtons.ForEach(delegate(CheckButtonBase b)
		{
			b.SetStatus(b == this.statusButton);
			b.callback = new System.Action<CheckButtonBase, bool>(this.OnTapAttributeButton);
		});
		this.targetButtons.ForEach(delegate(CheckButtonBase b)
		{
			b.SetStatus(b == this.allButton);
			b.callback = new System.Action<CheckButtonBase, bool>(this.OnTapTargetButton);
		});
		this.parameterButtons.ForEach(delegate(CheckButtonBase b)
		{
			b.SetStatus(b == this.attackParameterButton);
			b.callback = new System.Action<CheckButtonBase, bool>(this.OnTapParameterButton);
		});
	}

	/// <summary>
	/// The tapped button becomes the only active one and its collider is turned off, so tapping it
	/// again cannot deselect it; the other buttons stay tappable. The two handlers below follow the
	/// same rule.
	/// </summary>
	public void OnTapAttributeButton(CheckButtonBase button, bool active)
	{
		this.attributeButtons.ForEach(delegate(CheckButtonBase b)
		{
			b.SetStatus(b == button);
			b.checkButton.enabledCollider = (b != button);
		});
	}

	public void OnTapTargetButton(CheckButtonBase button, bool active)
	{
		this.targetButtons.ForEach(delegate(CheckButtonBase b)
		{
			b.SetStatus(b == button);
			b.checkButton.enabledCollider = (b != button);
		});
	}

	public void OnTapParameterButton(CheckButtonBase button, bool active)
	{
		this.parameterButtons.ForEach(delegate(CheckButtonBase b)
		{
			b.SetStatus(b == button);
			b.checkButton.enabledCollider = (b != button);
		});
	}

	/// <summary>
	/// Loads the prefab from Resources, reparents it under parent keeping its local transform, and
	/// copies the parent's layer.
	/// </summary>
	public static DeckRecommendContent Create(GameObject parent)
	{
		GameObject gameObject = Object.Instantiate(Resources.Load("Prefabs/Window/DeckRecommendContent")) as GameObject;
		DeckRecommendContent component = gameObject.GetComponent<DeckRecommendContent>();
		component.MoveParentWithLocalTransform(parent);
		component.SetLayer(parent.layer);
		return component;
	}

	/// <summary>
	/// Find returns the first active button or null, and a group with nothing active leaves true,
	/// true and no attribute. Example: red, sub and all-parameter active gives (RED, false, false);
	/// status active gives a null attribute.
	/// </summary>
	public Tuple<GameEnum.Attribute?, bool, bool> GetRecommendType()
	{
		CheckButtonBase attributeButton = this.attributeButtons.Find((CheckButtonBase b) => b.active);
		CheckButtonBase targetButton = this.targetButtons.Find((CheckButtonBase b) => b.active);
		CheckButtonBase parameterButton = this.parameterButtons.Find((CheckButtonBase b) => b.active);
		bool isAllTarget = true;
		if (targetButton == this.subButton)
		{
			isAllTarget = false;
		}
		bool isAttackParameter = true;
		if (parameterButton == this.allParameterButton)
		{
			isAttackParameter = false;
		}
		GameEnum.Attribute? attribute = null;
		if (attributeButton == this.redButton)
		{
			attribute = new GameEnum.Attribute?(GameEnum.Attribute.RED);
		}
		else if (attributeButton == this.blueButton)
		{
			attribute = new GameEnum.Attribute?(GameEnum.Attribute.BLUE);
		}
		else if (attributeButton == this.greenButton)
		{
			attribute = new GameEnum.Attribute?(GameEnum.Attribute.GREEN);
		}
		else if (attributeButton == this.whiteButton)
		{
			attribute = new GameEnum.Attribute?(GameEnum.Attribute.WHITE);
		}
		else if (attributeButton == this.blackButton)
		{
			attribute = new GameEnum.Attribute?(GameEnum.Attribute.BLACK);
		}
		return new Tuple<GameEnum.Attribute?, bool, bool>(attribute, isAllTarget, isAttackParameter);
	}
}

/*
 * Shows a localized contract button that opens the contract mailer with null arguments, and tears
 * down the mailer when this menu is destroyed.
 */
using TalsaRa;

using UnityEngine;

public class ContractMenu : MonoBehaviourExtend
{
	[SerializeField]
	private DalnomexButtonBase _contractBtn;

	[SerializeField]
	private UILabel _contractLbl;

	private void Awake()
	{
		this._contractLbl.text = Localize.Get("contract.window.contract_button");
		this._contractBtn.onClick = new System.Action(this.OnClickContract);
	}

	private void OnDestroy()
	{
		DalnomexMailHelper.DestoryMailer();
	}

	private void OnClickContract()
	{
		DalnomexMailHelper.ShowContractMailer(null, null);
	}
}

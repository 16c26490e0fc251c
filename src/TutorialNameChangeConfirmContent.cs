/*
 * Sets the label in the name-change confirmation content to the given user name.
 */
using TalsaRa;
using UnityEngine;

/// <summary>
/// 名前変更確認ウィンドウのコンテント
/// </summary>
public class TutorialNameChangeConfirmContent : MonoBehaviourExtend
{
	[SerializeField] private UILabel _name;

	public void SetName(string userName)
	{
		_name.text = userName;
	}
}

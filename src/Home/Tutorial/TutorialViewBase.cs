/*
 * Base for the tutorial subviews. Visibility toggles the GameObject, and position switches between
 * local origin and an off-screen x of 1000.
 */
using UnityEngine;
using TalsaRa;

namespace Home.Tutorial
{
public class TutorialViewBase: MonoBehaviourExtend
{
	public bool IsActive
	{
		get { return this.gameObject.activeSelf; }
	}

	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

	private readonly Vector3 HIDE_POS = new Vector3(1000.0f, 0.0f, 0.0f);
	private readonly Vector3 SHOW_POS = Vector3.zero;

	public void SetActivePosition(bool active)
	{
		this.transform.localPosition = active == true ? this.SHOW_POS : this.HIDE_POS;
	}
}
}

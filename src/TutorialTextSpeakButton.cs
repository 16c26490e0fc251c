/*
 * Button whose isPressChangeColor override returns false.
 */
using UnityEngine;

public class TutorialTextSpeakButton : DalnomexButtonBase
{
	override protected bool isPressChangeColor
	{
		get
		{
			return false;
		}
	}

}

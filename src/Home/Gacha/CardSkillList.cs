/*
 * Empty component built on MonoBehaviourExtend that adds no fields or behaviour.
 */
using UnityEngine;

namespace Home.Gacha
{
	public class CardSkillList : TalsaRa.MonoBehaviourExtend
	{

	}
}

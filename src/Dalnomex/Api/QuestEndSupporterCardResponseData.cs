/*
 * The supporter's cards: one main card object plus an array of sub cards, which have a different
 * shape.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestEndSupporterCardResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public QuestEndSupporterCardMainResponseData main;
		[MsgPack.Serialization.MessagePackMember(1)]
		public QuestEndSupporterCardSubResponseData[] sub;
	}
}

/*
 * Describes a stage model: ids for the model and its resource, an arena flag, and four separate
 * x/y/z objects for position, angle, animation position and animation angle. All four share one
 * shape, yet each is its own type, so values cannot be passed between them without copying fields.
 */
using UnityEngine;

namespace Dalnomex.Api {
	[System.Serializable]
	public class QuestStartStageModelResponseData {
		[MsgPack.Serialization.MessagePackMember(0)]
		public string stage_model_id;
		[MsgPack.Serialization.MessagePackMember(1)]
		public string resource_id;
		[MsgPack.Serialization.MessagePackMember(2)]
		public bool is_arena_model;
		[MsgPack.Serialization.MessagePackMember(3)]
		public QuestStartStageModelPositionResponseData position;
		[MsgPack.Serialization.MessagePackMember(4)]
		public QuestStartStageModelAngleResponseData angle;
		[MsgPack.Serialization.MessagePackMember(5)]
		public QuestStartStageModelAnimationPositionResponseData animation_position;
		[MsgPack.Serialization.MessagePackMember(6)]
		public QuestStartStageModelAnimationAngleResponseData animation_angle;
	}
}

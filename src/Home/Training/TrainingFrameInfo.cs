/*
 * Identifies one character placed in a numbered training frame, optionally with the training it
 * holds; the two-argument constructor leaves TrainingId null.
 */
using UnityEngine;

namespace Home.Training
{
	public class TrainingFrameInfo
	{
		public string CharacterId { get; private set; }
		public string FrameId { get; private set; }

		public string TrainingId { get; private set; }

		public Slot slot {
			get{
				// FrameId is one-based text, so "1" gives slot 0; non-numeric text makes int.Parse
				// throw.
				return (Slot)( int.Parse(FrameId) - 1 );
			}
		}

		public TrainingFrameInfo( string characterId, string frameId )
		{
			this.CharacterId = characterId;
			this.FrameId = frameId;
		}

		public TrainingFrameInfo( string characterId, string frameId, string trainingId )
		{
			CharacterId = characterId;
			FrameId = frameId;
			TrainingId = trainingId;
		}

	}
}

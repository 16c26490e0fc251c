using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// What a ListDragObject reads each frame: the touch, and how its drag feels. clickDistance is
	/// compared with the squared distance moved; edgeOffsetScale slows a drag past an end of the
	/// list; dampenScale is what is left of the momentum after each frame; springPower is the
	/// strength of the spring back to an end.
	/// </summary>
	public abstract class ListDragObjectSettingBase
	{
		public abstract bool inputDown { get; }

		public abstract bool inputFirstDown { get; }

		public abstract Vector2 inputPosition { get; }

		public abstract Vector2 inputDelta { get; }

		public virtual float clickDistance
		{
			get { return 100f; }
		}

		public virtual float edgeOffsetScale
		{
			get { return 0.5f; }
		}

		public virtual float dampenScale
		{
			get { return 0.9f; }
		}

		public virtual float springPower
		{
			get { return 13f; }
		}
	}
}

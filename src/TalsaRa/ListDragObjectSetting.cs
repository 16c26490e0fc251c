using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// The list drag settings that read the touch from InputManager.
	/// </summary>
	public class ListDragObjectSetting : ListDragObjectSettingBase
	{
		public override bool inputDown
		{
			get { return InputManager.isDown; }
		}

		public override bool inputFirstDown
		{
			get { return InputManager.isFirstDown; }
		}

		public override Vector2 inputPosition
		{
			get { return InputManager.position; }
		}

		public override Vector2 inputDelta
		{
			get { return InputManager.delta; }
		}
	}
}

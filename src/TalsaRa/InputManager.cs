using System;
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// Follows the one touch (or mouse button) each frame: where it is in the UI's base
	/// coordinates (centre 0,0), how far it moved this frame and since the press, and how long it
	/// has been held. A release that travelled at least flickThresholdDistance counts as a flick
	/// and is reported to FlickCallback.
	/// </summary>
	public class InputManager : MonoBehaviourSingleton<InputManager>
	{
		[Flags]
		public enum Direction
		{
			LEFT = 1,
			RIGHT = 2,
			VERTICAL = 4,
		}

		public static bool isDown { get; private set; }

		/// <summary>
		/// True in the one frame in which the touch begins.
		/// </summary>
		public static bool isFirstDown { get; private set; }

		/// <summary>
		/// True in the one frame in which the touch is let go.
		/// </summary>
		public static bool isFirstUp { get; private set; }

		public static Vector2 position { get; private set; }

		public static Vector2 delta { get; private set; }

		public static Vector2 totalDelta { get; private set; }

		/// <summary>
		/// Seconds held, in game time.
		/// </summary>
		public static float pressTime { get; private set; }

		/// <summary>
		/// Seconds held, in real time.
		/// </summary>
		public static float pressRealTime { get; private set; }

		public Action<Direction> FlickCallback;

		/// <summary>
		/// Called each frame the held touch moves: the way it has gone since the press, where it
		/// was pressed and where it is now.
		/// </summary>
		public Action<Direction, Vector2, Vector2> onSwipeCallback;

		public bool flickEnable = true;

		public float flickThresholdDistance = 50f;

		private Vector2 _pressPosition;

		private void Update()
		{
			bool down = Input.GetMouseButton(0);
			Vector2 current = ScreenManager.ConvertScreenToBase(Input.mousePosition) - ScreenManager.ScreenHalfSize;

			isFirstUp = isDown && !down;
			isFirstDown = down && !isDown;
			if (down && !isDown)
			{
				_pressPosition = current;
				position = current;
				pressTime = 0f;
				pressRealTime = 0f;
				totalDelta = Vector2.zero;
			}

			delta = down || isFirstUp ? current - position : Vector2.zero;
			if (down)
			{
				position = current;
				totalDelta = current - _pressPosition;
				pressTime += Time.deltaTime;
				pressRealTime += Time.unscaledDeltaTime;
			}
			isDown = down;

			if (down && delta != Vector2.zero && onSwipeCallback != null)
			{
				onSwipeCallback(GetDirection(totalDelta), _pressPosition, position);
			}

			if (isFirstUp)
			{
				Flick(totalDelta);
			}
		}

		/// <summary>
		/// Drops every flick listener, e.g. when the screen that added them goes away.
		/// </summary>
		public void ResetFlickCallback()
		{
			FlickCallback = null;
		}

		private static Direction GetDirection(Vector2 move)
		{
			if (Mathf.Abs(move.y) > Mathf.Abs(move.x))
			{
				return Direction.VERTICAL;
			}
			return move.x < 0 ? Direction.LEFT : Direction.RIGHT;
		}

		private void Flick(Vector2 move)
		{
			if (!flickEnable || FlickCallback == null || move.magnitude < flickThresholdDistance)
			{
				return;
			}
			FlickCallback(GetDirection(move));
		}
	}
}

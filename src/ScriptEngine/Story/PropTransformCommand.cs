/*
 * Moves and rotates a stage prop found by id. The prop's current local position and Euler angles
 * are passed to GetToValue together with the axis parameters. According to the parameter defaults,
 * an omitted axis keeps its current value.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// proptransform.
	/// 3Dオブジェクトの位置、回転設定
	/// </summary>
	[CommandAttribute("3d", "proptransform", "3Dオブジェクトの位置、回転設定")]
	public class PropTransformCommand : AbstractTransformCommand
	{
		/// <summary>
		/// 対象のID
		/// </summary>
		[RequiredParameter("対象のID")]
		public StringParameter id;
		/// <summary>
		/// x座標値
		/// </summary>
		[OptionalParameter("x座標値", "現在値")]
		public FloatParameter x;
		/// <summary>
		/// y座標値
		/// </summary>
		[OptionalParameter("y座標値", "現在値")]
		public FloatParameter y;
		/// <summary>
		/// z座標値
		/// </summary>
		[OptionalParameter("z座標値", "現在値")]
		public FloatParameter z;
		/// <summary>
		/// x軸の角度
		/// </summary>
		[OptionalParameter("x軸の角度", "現在値")]
		public FloatParameter rx;
		/// <summary>
		/// y軸の角度
		/// </summary>
		[OptionalParameter("y軸の角度", "現在値")]
		public FloatParameter ry;
		/// <summary>
		/// z軸の角度
		/// </summary>
		[OptionalParameter("z軸の角度", "現在値")]
		public FloatParameter rz;

		public PropTransformCommand ()
		{
		}

		public override void Execute ()
		{
			GameObject obj = Engine.Stage.GetProp (id);
			// An unknown id ends the command without any change.
			if (obj == null) {
				return;
			}
			obj.transform.localPosition = GetToValue (obj.transform.localPosition, x, y, z);
			// Rotation is applied as local Euler angles, so rx, ry and rz are in degrees.
			obj.transform.localEulerAngles = GetToValue (obj.transform.localEulerAngles, rx, ry, rz);
		}
	}
}

/*
 * Stops the Spine animation with the given id, or every Spine animation when no id is set.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	/// <summary>
	/// spinestop.
	/// Spineアニメーションの停止
	/// </summary>
	[CommandAttribute("spine", "spinestop", "Spineアニメーションの停止")]
	public class SpineStopCommand : AbstractCommand<StoryEngine>
	{
		/// <summary>
		/// 対象のID(省略した場合は全てのSpineアニメーション)
		/// </summary>
		[OptionalParameter("対象のID(省略した場合は全てのSpineアニメーション)")]
		public StringParameter id;

		public SpineStopCommand ()
		{
		}

		public override void Execute ()
		{
			if (id.HasValue) {
				Engine.Spine.StopAnimation (id);
			} else {
				Engine.Spine.StopAnimationAll ();
			}
		}
	}
}

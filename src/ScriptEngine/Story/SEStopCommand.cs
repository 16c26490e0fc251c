/*
 * Stops the sound effect with the given id, or every sound effect when no id is given.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// sestop.
	/// SEの停止
	/// </summary>
	[CommandAttribute("sound", "sestop", "SEの停止")]
	public class SEStopCommand : AbstractCommand<StoryEngine>
	{
		/// <summary>
		/// 対象のID(省略した場合は全てのSE)
		/// </summary>
		[OptionalParameter("対象のID(省略した場合は全てのSE)")]
		public StringParameter id;

		public SEStopCommand ()
		{
		}

		public override void Execute ()
		{
			if (id.HasValue) {
				Engine.Sound.StopSE (id);
			} else {
				Engine.Sound.StopSEAll ();
			}
		}
	}
}

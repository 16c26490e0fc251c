/*
 * Hides parts of a loaded 3D background by disabling renderers under the stage object. With target
 * names given, only renderers whose GameObject name matches exactly are hidden; with none, every
 * renderer is hidden. An unknown stage id does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// stagehide.
	/// 3D背景の一部を非表示
	/// </summary>
	[CommandAttribute("3d", "stagehide", "3D背景の一部を非表示")]
	public class StageHideCommand : AbstractCommand<StoryEngine>
	{
		/// <summary>
		/// 対象のID
		/// </summary>
		[RequiredParameter("対象のID")]
		public StringParameter id;
		/// <summary>
		/// 非表示にするオブジェクト名(省略した場合は全てのオブジェクト)
		/// </summary>
		[OptionalParameter("非表示にするオブジェクト名(省略した場合は全てのオブジェクト)")]
		public StringListParameter targets;

		public StageHideCommand ()
		{
		}

		public override void Execute ()
		{
			StageController stage = Engine.Stage.GetStage (id);
			if (stage == null) {
				return;
			}
			List<string> names = targets.GetValue ();
			// An empty target list goes to the branch that hides every renderer.
			if (names.Count > 0) {
				// Called without arguments, GetComponentsInChildren skips renderers on inactive
				// objects.
				foreach (Renderer renderer in stage.GetComponentsInChildren<Renderer>()) {
					// The renderer is copied to a local so the lambda reads this iteration's
					// renderer.
					Renderer currentRenderer = renderer;
					if (names.Exists (x => x == currentRenderer.gameObject.name)) {
						renderer.enabled = false;
					}
				}
			} else {
				foreach (Renderer renderer in stage.GetComponentsInChildren<Renderer>()) {
					renderer.enabled = false;
				}
			}
		}
	}
}

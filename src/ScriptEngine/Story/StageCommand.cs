/*
 * Loads a 3D background. PreExecute registers the stage's asset bundle, named through
 * StageController.GetAssetBundleName. Execute runs the load as ExecutionRoutine, so the script
 * waits until the stage has loaded. The stage is registered under id, which defaults to the src
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// stage.
	/// 3D背景の表示
	/// </summary>
	[CommandAttribute("3d", "stage", "3D背景の表示")]
	public class StageCommand : AbstractCommand<StoryEngine>
	{
		/// <summary>
		/// 表示する3D背景
		/// </summary>
		[RequiredParameter("表示する3D背景")]
		public StringParameter src;
		/// <summary>
		/// 識別するためのID
		/// </summary>
		[OptionalParameter("識別するためのID", "srcで指定した文字列")]
		public StringParameter id;

		string _stageId;

		public StageCommand ()
		{
		}

		public override void PreExecute ()
		{
			_stageId = src.GetValue ();
			Engine.Resource.Register (StageController.GetAssetBundleName (_stageId), null, true);
		}

		public override void Execute ()
		{
			ExecutionRoutine = LoadStage ();
		}

		IEnumerator LoadStage ()
		{
			yield return Engine.Stage.LoadStage (id.GetValue (_stageId), _stageId);
		}
	}
}

/*
 * Registers the 3D object named by src during preloading, then adds it to the stage under id,
 * which defaults to the src name. If the asset cannot be found when Execute runs, nothing is
 * added.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine.Story
{
	/// <summary>
	/// prop.
	/// 3Dオブジェクトの表示
	/// </summary>
	[CommandAttribute("3d", "prop", "3Dオブジェクトの表示")]
	public class PropCommand : AbstractCommand<StoryEngine>
	{
		/// <summary>
		/// 表示する3Dオブジェクト
		/// </summary>
		[RequiredParameter("表示する3Dオブジェクト")]
		public StringParameter src;
		/// <summary>
		/// 識別するためのID
		/// </summary>
		[OptionalParameter("識別するためのID", "srcで指定した文字列")]
		public StringParameter id;

		string _propId;

		public PropCommand ()
		{
		}

		public override void PreExecute ()
		{
			_propId = src.GetValue ();
			// Registering here in PreExecute lets Execute fetch the asset with GetAsset.
			Engine.Resource.Register (_propId, null, false);
		}

		public override void Execute ()
		{
			GameObject asset = Engine.Resource.GetAsset<GameObject> (_propId);
			if (asset == null) {
				return;
			}
			Engine.Stage.AddProp (id.GetValue (_propId), asset);
		}
	}
}

/*
 * Sets the shared GameLightController's direction, color and intensity for the story. It remembers
 * the last values set through these properties so RestoreLightSetting can apply them again.
 */
using UnityEngine;

namespace ScriptEngine.Story
{
	using TalsaRa;

	public class LightManager : AbstractManager<StoryEngine>
	{
		//========================================
		#region === fields ===
		//========================================
		protected GameLightController _controller;
		public GameLightController Controller
		{
			get
			{
				if (this._controller == null)
				{
					this._controller = GameLightController.Instance;
				}
				return this._controller;
			}
		}

		private Vector3 _eulerAngles;
		public Vector3 EulerAngles
		{
			// Getters read the controller's current values; setters also store the new value in
			// the backing field.
			get { return this.Controller.eulerAngles; }
			set { this.Controller.eulerAngles = this._eulerAngles = value; }
		}

		private Color _color;
		public Color Color
		{
			get { return this.Controller.color; }
			set { this.Controller.color = this._color = value; }
		}

		private float _intensity;
		public float Intensity
		{
			get { return this.Controller.intensity; }
			set { this.Controller.intensity = this._intensity = value; }
		}
		#endregion Fields

		//========================================
		#region === methods ===
		//========================================
		public void RestoreLightSetting()
		{
			// Before any setter has run, these fields hold C# defaults: zero angles, fully
			// transparent black and intensity 0.
			this.Controller.eulerAngles = this._eulerAngles;
			this.Controller.color = this._color;
			this.Controller.intensity = this._intensity;
		}

		public void ResetLight()
		{
			// The values are set through the properties, so they also become the remembered
			// setting.
			this.EulerAngles = new Vector3(40.0f, 150.0f, 155.0f);
			this.Color = Color.white;
			this.Intensity = 1.0f;
		}


		protected override void OnClear()
		{
			// Calls the controller's own ResetLight rather than the method above, so the
			// remembered values stay unchanged.
			this.Controller.ResetLight();
		}
		#endregion
	}
}

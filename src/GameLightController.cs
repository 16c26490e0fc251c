/*
 * Configures the attached Light as a directional light with a fixed culling mask, shadow bias and
 * shadow strength on Awake, and exposes its rotation, color and intensity as pass-through
 * properties. ResetLight returns those three to zero rotation, intensity 1 and white. The static
 * accessors reach the instance through Game3DManager.
 */
using UnityEngine;
using TalsaRa;

[RequireComponent(typeof(Light))]
public class GameLightController : MonoBehaviourExtend
{

	private Light _directionalLight = null;
	/// <summary>
	/// Looks up the Light once and reuses the cached reference on later reads.
	/// </summary>
	public Light directionalLight {
		get {
			if (_directionalLight == null) {
				_directionalLight = GetComponent<Light>();
			}
			return _directionalLight;
		}
	}

	void Awake(){
		WeakAddComponent<Light>(gameObject);
		directionalLight.type = LightType.Directional;
		directionalLight.cullingMask = (1 << 12);
		directionalLight.shadowBias = 0.02f;
		directionalLight.shadowNormalBias = 0f;
        directionalLight.shadows = LightShadows.None;
        directionalLight.shadowStrength = 0.5f;
	}

	public void ResetLight(){
		if (directionalLight  != null) {
			directionalLight.transform.eulerAngles = Vector3.zero;
			directionalLight.intensity = 1;
			directionalLight.color = Color.white;
		}
    }

	public Vector3 eulerAngles{
		get{return directionalLight.transform.eulerAngles;}
		set{directionalLight.transform.eulerAngles = value;}
	}

	public Color color{
		get{return directionalLight.color;}
		set{directionalLight.color = value;}
	}
	
	public float intensity{
		get{return directionalLight.intensity;}
		set{directionalLight.intensity = value;}
	}

    public static bool HasInstance { get { return Game3DManager.HasInstance; } }
    public static GameLightController Instance { get { return Game3DManager.Instance.GetLightController(); } }

  
}

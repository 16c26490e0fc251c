using UnityEngine;

public class AnimatorEffectCreater : TalsaRa.MonoBehaviourExtend
{
	void Start()
	{
	}
	
	void Update()
	{
	}

	/// <summary>
	/// Each call loads the "Test/Star" prefab from Resources and spawns one new copy; the
	/// AnimationEvent parameter lets an animation clip event call it.
	/// </summary>
	public void Play(AnimationEvent e)
	{
		GameObject prefab = Resources.Load<GameObject>("Test/Star");
		GameObject obj = Instantiate(prefab);
		SetLayer(obj, gameObject.layer);
		AddChildWithLocalTransform(obj);
	}
}

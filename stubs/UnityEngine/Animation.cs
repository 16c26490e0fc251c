// Stands in for the engine's animation types: Animator (states, parameters, layers; a played state's normalized time
// follows the frame clock over its clip's length), RuntimeAnimatorController, AnimatorOverrideController, AnimationClip,
// legacy Animation/AnimationState, StateMachineBehaviour, Avatar; nothing is posed or drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2, BasedOnRenderers = 1 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
    public enum AvatarIKHint { LeftKnee = 0, RightKnee = 1, LeftElbow = 2, RightElbow = 3 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
    public enum HumanBodyBones
    {
        Hips = 0, LeftUpperLeg = 1, RightUpperLeg = 2, LeftLowerLeg = 3, RightLowerLeg = 4, LeftFoot = 5, RightFoot = 6, Spine = 7, Chest = 8, Neck = 9, Head = 10,
        LeftShoulder = 11, RightShoulder = 12, LeftUpperArm = 13, RightUpperArm = 14, LeftLowerArm = 15, RightLowerArm = 16, LeftHand = 17, RightHand = 18,
        LeftToes = 19, RightToes = 20, LeftEye = 21, RightEye = 22, Jaw = 23, LeftThumbProximal = 24, LeftThumbIntermediate = 25, LeftThumbDistal = 26,
        LeftIndexProximal = 27, LeftIndexIntermediate = 28, LeftIndexDistal = 29, LeftMiddleProximal = 30, LeftMiddleIntermediate = 31, LeftMiddleDistal = 32,
        LeftRingProximal = 33, LeftRingIntermediate = 34, LeftRingDistal = 35, LeftLittleProximal = 36, LeftLittleIntermediate = 37, LeftLittleDistal = 38,
        RightThumbProximal = 39, RightThumbIntermediate = 40, RightThumbDistal = 41, RightIndexProximal = 42, RightIndexIntermediate = 43, RightIndexDistal = 44,
        RightMiddleProximal = 45, RightMiddleIntermediate = 46, RightMiddleDistal = 47, RightRingProximal = 48, RightRingIntermediate = 49, RightRingDistal = 50,
        RightLittleProximal = 51, RightLittleIntermediate = 52, RightLittleDistal = 53, UpperChest = 54, LastBone = 55
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_Path, m_Tag; internal float m_Time, m_Length, m_Speed; internal bool m_Loop;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Name || h == m_Path; }
        public bool IsTag(string tag) => Animator.StringToHash(tag) == m_Tag;
        public int fullPathHash => m_Path;
        [Obsolete] public int nameHash => m_Path;
        public int shortNameHash => m_Name;
        public float normalizedTime => m_Time;
        public float length => m_Length;
        public float speed => m_Speed;
        public float speedMultiplier => 1f;
        public int tagHash => m_Tag;
        public bool loop => m_Loop;
    }
    public struct AnimatorTransitionInfo { public bool IsName(string name) => false; public float normalizedTime => 0f; public bool anyState => false; }
    public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }
    public class AnimatorControllerParameter { public string name { get; set; } public AnimatorControllerParameterType type { get; set; } public int nameHash => Animator.StringToHash(name); public float defaultFloat { get; set; } public int defaultInt { get; set; } public bool defaultBool { get; set; } }

    public class Avatar : Object
    {
        internal bool m_Human;
        internal HumanDescription m_Description;
        public bool isValid => true;
        public bool isHuman => m_Human;
        public HumanDescription humanDescription => m_Description;
    }
    public struct HumanLimit
    {
        public bool useDefaultValues { get; set; }
        public Vector3 min { get; set; }
        public Vector3 max { get; set; }
        public Vector3 center { get; set; }
        public float axisLength { get; set; }
    }
    public struct HumanBone { public string boneName { get; set; } public string humanName { get; set; } public HumanLimit limit; }
    public struct SkeletonBone { public string name { get; set; } public Vector3 position; public Quaternion rotation; public Vector3 scale; }
    public struct HumanDescription
    {
        public HumanBone[] human;
        public SkeletonBone[] skeleton;
        public float upperArmTwist, lowerArmTwist, upperLegTwist, lowerLegTwist, armStretch, legStretch, feetSpacing;
        public bool hasTranslationDoF;
    }
    /// <summary>Builds a plain Avatar that keeps the description it was given.</summary>
    public class AvatarBuilder
    {
        public static Avatar BuildHumanAvatar(GameObject go, HumanDescription humanDescription) => new Avatar { m_Human = true, m_Description = humanDescription };
        public static Avatar BuildGenericAvatar(GameObject go, string rootMotionTransformName) => new Avatar { m_Human = false };
    }
    public class Motion : Object { public bool isLooping { get; set; } public float averageDuration => 0f; }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        public AnimationState animationState { get; internal set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
    }

    public sealed class AnimationClip : Motion
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool empty => false;
        public Bounds localBounds { get; set; }
        public bool humanMotion => false;
        public AnimationEvent[] events { get => m_Events.ToArray(); set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) => m_Events.Add(evt);
        /// <summary>
        /// SetCurve stores nothing and only stretches the clip's length out to the curve's last key
        /// time, while Unity keeps the curve and animates with it.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { if (curve != null && curve.length > 0) length = Math.Max(length, curve[curve.length - 1].time); }
        public void ClearCurves() { }
        public void EnsureQuaternionContinuity() { }
        /// <summary>
        /// Does nothing here, unlike Unity, which poses the object as the clip stands at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] m_Clips = new AnimationClip[0];
        public AnimationClip[] animationClips => (AnimationClip[])m_Clips.Clone();
        internal virtual AnimationClip FindClip(string name) { foreach (var c in m_Clips) if (c != null && c.name == name) return c; return null; }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
        RuntimeAnimatorController m_Base;
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get => m_Base; set { m_Base = value; m_Clips = value != null ? value.animationClips : new AnimationClip[0]; } }
        public AnimationClip this[string name] { get => m_Overrides.TryGetValue(name, out var c) ? c : m_Base?.FindClip(name); set => m_Overrides[name] = value; }
        public AnimationClip this[AnimationClip clip] { get => clip == null ? null : this[clip.name]; set { if (clip != null) m_Overrides[clip.name] = value; } }
        public int overridesCount => m_Clips.Length;
        internal override AnimationClip FindClip(string name) => m_Overrides.TryGetValue(name, out var c) ? c : m_Base?.FindClip(name);
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear(); foreach (var c in m_Clips) overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(c, c != null && m_Overrides.TryGetValue(c.name, out var o) ? o : null));
        }
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides) { foreach (var kv in overrides) if (kv.Key != null) m_Overrides[kv.Key.name] = kv.Value; }
        [Obsolete] public AnimationClipPair[] clips
        {
            get { var l = new List<AnimationClipPair>(); foreach (var c in m_Clips) l.Add(new AnimationClipPair { originalClip = c, overrideClip = this[c] }); return l.ToArray(); }
            set { foreach (var p in value) this[p.originalClip] = p.overrideClip; }
        }
    }
    [Obsolete] public class AnimationClipPair { public AnimationClip originalClip; public AnimationClip overrideClip; }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    public class Animator : Behaviour
    {
        class Layer { public int state; public string stateName; public float start; public float offset; public float weight = 1f; public float length = 1f; public bool loop; }
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        readonly Dictionary<int, Layer> m_Layers = new Dictionary<int, Layer>();
        readonly List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
        float m_Clock;   // animator time, advanced by the frame clock times speed
        float m_LastFrameTime = -1f;
        RuntimeAnimatorController m_Controller;

        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            unchecked { uint h = 2166136261; foreach (char c in name) { h ^= c; h *= 16777619; } return (int)h; }
        }
        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set { m_Controller = value; m_Layers.Clear(); } }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        /// <summary>
        /// Any avatar counts as human here, whereas Unity also requires the avatar to be humanoid.
        /// </summary>
        public bool isHuman => avatar != null;
        public bool isInitialized => true;
        public bool hasBoundPlayables => false;
        public bool logWarnings { get; set; } = true;
        public bool fireEvents { get; set; } = true;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        /// <summary>
        /// Counts the layers that any call has touched, at least one, since L creates a layer even
        /// on a read, instead of the controller's layers as in Unity.
        /// </summary>
        public int layerCount => Math.Max(1, m_Layers.Count);
        public float playbackTime { get; set; }
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        public Vector3 rootPosition { get => transform.position; set => transform.position = value; }
        public Quaternion rootRotation { get => transform.rotation; set => transform.rotation = value; }
        public Vector3 bodyPosition { get; set; }
        public Quaternion bodyRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// Always empty here, where Unity lists the controller's parameters.
        /// </summary>
        public AnimatorControllerParameter[] parameters => new AnimatorControllerParameter[0];
        public int parameterCount => 0;

        float Now { get { Tick(); return m_Clock; } }
        void Tick()
        {
            float t = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
            if (m_LastFrameTime < 0f) m_LastFrameTime = t;
            if (isActiveAndEnabled) m_Clock += (t - m_LastFrameTime) * speed;
            m_LastFrameTime = t;
        }
        Layer L(int layer) { if (layer < 0) layer = 0; if (!m_Layers.TryGetValue(layer, out var l)) { l = new Layer(); m_Layers[layer] = l; } return l; }

        void Enter(int layer, int hash, string name, float normalizedTime)
        {
            var l = L(layer);
            var clip = name != null ? m_Controller?.FindClip(name) : null;
            l.state = hash; l.stateName = name; l.length = clip != null && clip.length > 0 ? clip.length : 1f;
            l.loop = clip != null && (clip.wrapMode == WrapMode.Loop || clip.isLooping);
            l.start = Now; l.offset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            var info = GetCurrentAnimatorStateInfo(layer);
            foreach (var b in m_Behaviours.ToArray()) b.OnStateEnter(this, info, layer);
            // On blank art a state has no clip: where the controller's states go on to one exit state, it is entered on
            // the next frame (EngineHost.SetBlankStateExit).
            if (clip == null && m_BlankExit != null && hash != StringToHash(m_BlankExit))
                EngineLoop.PostToMainThread(() => { if (this != null && l.state == hash) Play(m_BlankExit, layer); });
        }
        internal string m_BlankExit;
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime) { var n = stateName; int dot = n?.LastIndexOf('.') ?? -1; if (dot >= 0) n = n.Substring(dot + 1); Enter(layer, StringToHash(stateName), n, normalizedTime); }
        public void Play(int stateNameHash) => Play(stateNameHash, -1, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, float.NegativeInfinity);
        public void Play(int stateNameHash, int layer, float normalizedTime) => Enter(layer, stateNameHash, null, normalizedTime);
        /// <summary>
        /// Any given fixedTime restarts the state at normalized time 0, while Unity starts it that
        /// many seconds in.
        /// </summary>
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateName, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : 0f);
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) => Play(stateNameHash, layer, float.IsNegativeInfinity(fixedTime) ? fixedTime : 0f);
        /// <summary>
        /// Every cross-fade jumps straight into the target state and ignores the duration, where
        /// Unity blends over it.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName, -1, float.NegativeInfinity);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) => Play(stateHashName, -1, float.NegativeInfinity);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer) => Play(stateHashName, layer, float.NegativeInfinity);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Play(stateName);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) => Play(stateName, layer);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration) => Play(stateHashName);
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer) => Play(stateHashName, layer);
        /// <summary>
        /// True for any state id whenever a controller is set, while Unity reports only states that
        /// exist on that layer.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) => m_Layers.TryGetValue(Math.Max(0, layerIndex), out var l) && l.state == stateID || m_Controller != null;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = L(layerIndex);
            float t = l.offset + (Now - l.start) / Math.Max(1e-4f, l.length);
            return new AnimatorStateInfo { m_Name = l.stateName != null ? StringToHash(l.stateName) : l.state, m_Path = l.state, m_Time = t, m_Length = l.length, m_Speed = speed, m_Loop = l.loop };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default(AnimatorStateInfo);
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => default(AnimatorTransitionInfo);
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var l = L(layerIndex); var clip = l.stateName != null ? m_Controller?.FindClip(l.stateName) : null;
            return clip != null ? new[] { new AnimatorClipInfo { clip = clip, weight = 1f } } : new AnimatorClipInfo[0];
        }
        public void GetCurrentAnimatorClipInfo(int layerIndex, List<AnimatorClipInfo> clips) { clips.Clear(); clips.AddRange(GetCurrentAnimatorClipInfo(layerIndex)); }
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) => GetCurrentAnimatorClipInfo(layerIndex).Length;
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        /// <summary>
        /// Always false since no transitions run, unlike Unity, which is true while a blend is in
        /// progress.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
        public void Update(float deltaTime) { Tick(); m_Clock += deltaTime * speed; }
        public void Rebind() { foreach (var k in new List<int>(m_Layers.Keys)) { var l = m_Layers[k]; l.start = Now; l.offset = 0f; } }
        [Obsolete] public void Stop() { speed = 0f; }
        /// <summary>Sets the animator clock (seconds) so the current states sit at that time.</summary>
        [Obsolete] public void SetTime(double time) { Tick(); foreach (var l in m_Layers.Values) { l.start = m_Clock - (float)time; l.offset = 0f; } }
        public void StartPlayback() { }
        public void StopPlayback() { }
        public void StartRecording(int frameCount) { }
        public void StopRecording() { }

        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => m_Floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        /// <summary>
        /// The value is set at once and the damping arguments are ignored, where Unity moves it
        /// toward the value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => m_Floats[id] = value;
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => m_Floats[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => m_Ints.TryGetValue(id, out var v) ? v : 0;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => m_Ints[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => m_Bools.TryGetValue(id, out var v) && v;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => m_Bools[id] = value;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        /// <summary>
        /// A trigger stays set until ResetTrigger, as no transition consumes it the way Unity's do.
        /// </summary>
        public void SetTrigger(int id) => m_Bools[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => m_Bools[id] = false;
        public bool IsParameterControlledByCurve(string name) => false;

        /// <summary>
        /// Only "Base Layer" is known, so any other name gives -1 even where Unity's controller has
        /// that layer.
        /// </summary>
        public int GetLayerIndex(string layerName) => layerName == "Base Layer" ? 0 : -1;
        public string GetLayerName(int layerIndex) => layerIndex == 0 ? "Base Layer" : "";
        public float GetLayerWeight(int layerIndex) => layerIndex == 0 ? 1f : (m_Layers.TryGetValue(layerIndex, out var l) ? l.weight : 0f);
        public void SetLayerWeight(int layerIndex, float weight) => L(layerIndex).weight = weight;

        readonly Dictionary<int, (Vector3 p, Quaternion r, float pw, float rw)> m_IK = new Dictionary<int, (Vector3, Quaternion, float, float)>();
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IK.TryGetValue((int)goal, out var v); v.p = goalPosition; m_IK[(int)goal] = v; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) => m_IK.TryGetValue((int)goal, out var v) ? v.p : Vector3.zero;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { m_IK.TryGetValue((int)goal, out var v); v.r = goalRotation; m_IK[(int)goal] = v; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) => m_IK.TryGetValue((int)goal, out var v) ? v.r : Quaternion.identity;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IK.TryGetValue((int)goal, out var v); v.pw = value; m_IK[(int)goal] = v; }
        public float GetIKPositionWeight(AvatarIKGoal goal) => m_IK.TryGetValue((int)goal, out var v) ? v.pw : 0f;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { m_IK.TryGetValue((int)goal, out var v); v.rw = value; m_IK[(int)goal] = v; }
        public float GetIKRotationWeight(AvatarIKGoal goal) => m_IK.TryGetValue((int)goal, out var v) ? v.rw : 0f;
        /// <summary>
        /// Hints, look-at and MatchTarget below are ignored, while Unity applies them to the pose.
        /// </summary>
        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition) { }
        public void SetIKHintPositionWeight(AvatarIKHint hint, float value) { }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        public void SetLookAtWeight(float weight, float bodyWeight) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) { }
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }
        /// <summary>
        /// Always null here, while Unity returns the bone's Transform on a humanoid rig.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime) { }

        /// <summary>The controller's behaviour of type T; a blank one is made the first time it is asked for.</summary>
        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            // Unity returns null when the controller holds no such behaviour, where this stub
            // creates and keeps one.
            foreach (var b in m_Behaviours) if (b is T t) return t;
            if (typeof(T).IsAbstract) return null;
            var n = ScriptableObject.CreateInstance<T>(); m_Behaviours.Add(n); return n;
        }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { var l = new List<T>(); foreach (var b in m_Behaviours) if (b is T t) l.Add(t); if (l.Count == 0) { var n = GetBehaviour<T>(); if (n != null) l.Add(n); } return l.ToArray(); }
    }
    public enum AvatarTarget { Root = 0, Body = 1, LeftFoot = 2, RightFoot = 3, LeftHand = 4, RightHand = 5 }
    public struct MatchTargetWeightMask { public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; this.rotationWeight = rotationWeight; } public Vector3 positionXYZWeight { get; set; } public float rotationWeight { get; set; } }

    public sealed class AnimationState : TrackedReference
    {
        internal Animation m_Owner; internal bool m_Playing; internal float m_Start;
        public bool enabled { get => m_Playing; set => m_Playing = value; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float time { get => m_Playing ? (Time.time - m_Start) * speed : 0f; set => m_Start = Time.time - value / (speed == 0 ? 1 : speed); }
        public float normalizedTime { get => length > 0 ? time / length : 1f; set => time = value * length; }
        public float speed { get; set; } = 1f;
        public float normalizedSpeed { get => length > 0 ? speed / length : speed; set => speed = value * length; }
        public float length => clip != null ? clip.length : 0f;
        public int layer { get; set; }
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
        internal bool Finished => m_Playing && wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever && (clip == null || clip.wrapMode != WrapMode.Loop) && time >= length;
    }
    public class TrackedReference { public static implicit operator bool(TrackedReference exists) => !ReferenceEquals(exists, null); }

    /// <summary>Legacy Animation: holds clips by name; a played state runs on the frame clock until its clip's length.</summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();
        AnimationClip m_Clip;
        public AnimationClip clip { get => m_Clip; set { m_Clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }
        public int GetClipCount() => m_States.Count;
        AnimationState GetState(string name) { foreach (var s in m_States) if (s.name == name) return s; return null; }
        public AnimationState this[string name] => GetState(name);
        public bool isPlaying { get { foreach (var s in m_States) if (s.m_Playing && !s.Finished) return true; return false; } }
        public bool IsPlaying(string name) { var s = GetState(name); return s != null && s.m_Playing && !s.Finished; }
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            var s = GetState(newName);
            if (s == null) { s = new AnimationState { m_Owner = this, name = newName }; m_States.Add(s); }
            s.clip = clip; s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
        }
        /// <summary>
        /// The frame range is ignored and the whole clip is used, where Unity cuts those frames
        /// out.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName);
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) => AddClip(clip, newName);
        public void RemoveClip(AnimationClip clip) => m_States.RemoveAll(s => s.clip == clip);
        public void RemoveClip(string clipName) => m_States.RemoveAll(s => s.name == clipName);
        public bool Play() => m_Clip != null && Play(m_Clip.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var s = GetState(animation); if (s == null) return false;
            foreach (var o in m_States) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.m_Playing = false;
            s.m_Playing = true; s.m_Start = Time.time; return true;
        }
        /// <summary>
        /// No fade takes place, and the state simply plays at once.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        /// <summary>
        /// Blending here stops other states on the same layer through Play, while Unity fades this
        /// state's weight and leaves the others running.
        /// </summary>
        public void Blend(string animation) => Play(animation);
        public void Blend(string animation, float targetWeight) => Play(animation);
        public void Blend(string animation, float targetWeight, float fadeLength) => Play(animation);
        /// <summary>
        /// The state plays at once instead of waiting for the current ones to finish as in Unity.
        /// </summary>
        public AnimationState PlayQueued(string animation) { Play(animation); return GetState(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return GetState(animation); }
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { Play(animation, mode); return GetState(animation); }
        public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) => PlayQueued(animation, queue, mode);
        public void Stop() { foreach (var s in m_States) s.m_Playing = false; }
        public void Stop(string name) { var s = GetState(name); if (s != null) s.m_Playing = false; }
        public void Rewind() { foreach (var s in m_States) s.m_Start = Time.time; }
        public void Rewind(string name) { var s = GetState(name); if (s != null) s.m_Start = Time.time; }
        /// <summary>
        /// Does nothing here, while Unity samples the current states onto the object.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { }
        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
    }
}

// Stands in for the engine's rendering, physics and audio components: Renderer family, MeshFilter, Camera, Light,
// colliders, Rigidbody, Physics, AudioClip/AudioSource/AudioListener — plain objects holding what is set on them;
// nothing is drawn, simulated or played (an AudioSource's time advances while it "plays").
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{


    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Depends only on enabled and active state here, not on being seen by any camera as in
        /// Unity.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        public Material sharedMaterial { get => m_Materials.Length > 0 ? m_Materials[0] : null; set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        public Material material
        {
            // Unlike Unity, which on first access swaps in a renderer-owned copy of the shared
            // material, this getter hands back the shared material itself, so edits through it
            // reach every renderer sharing it; only an empty list gets a new Standard material.
            get { if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) }; return m_Materials[0]; }
            set => sharedMaterial = value;
        }
        /// <summary>
        /// Returns a fresh array holding the same shared materials, not per-renderer copies as
        /// Unity does.
        /// </summary>
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; }
        /// <summary>
        /// Always a zero-size box at the transform's position, whereas Unity gives the world-space
        /// box around the rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool useLightProbes { get; set; }
        public uint renderingLayerMask { get; set; } = 1;
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        MaterialPropertyBlock m_Block;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties; }
        /// <summary>
        /// Leaves dest untouched, while Unity copies the renderer's property values into it.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest) { }
        public bool HasPropertyBlock() => m_Block != null;
    }
    public class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }
    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> m_Weights = new Dictionary<int, float>();
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }
        public float GetBlendShapeWeight(int index) => m_Weights.TryGetValue(index, out var w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) => m_Weights[index] = value;
        /// <summary>
        /// Leaves the mesh untouched, unlike Unity, which writes the current skinned pose into it.
        /// </summary>
        public void BakeMesh(Mesh mesh) { }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; }
    }
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, value); }
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) => m_Positions = (Vector3[])positions.Clone();
        [Obsolete] public void SetVertexCount(int count) => positionCount = count;
        [Obsolete] public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        [Obsolete] public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
    public class TrailRenderer : Renderer { public float time { get; set; } = 5; public float startWidth { get; set; } = 1; public float endWidth { get; set; } = 1; public void Clear() { } }
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Returns the shared mesh itself, creating one if none is set, instead of Unity's
        /// per-filter copy made on first access, so edits through it reach every user of that mesh.
        /// </summary>
        public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set => sharedMesh = value; }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    public enum OpaqueSortMode { Default = 0, FrontToBack = 1, NoDistanceSort = 2 }
    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2, CustomAxis = 3 }
    public enum StereoTargetEyeMask { None = 0, Left = 1, Right = 2, Both = 3 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull, onPreRender, onPostRender;
        public Camera() { s_All.Add(this); }
        public static Camera main { get { foreach (var c in s_All) if (c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c; return null; } }
        /// <summary>
        /// Always the main camera here; Unity gives the camera now rendering, which is null outside
        /// rendering callbacks.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => s_All.FindAll(c => c && c.isActiveAndEnabled).ToArray();
        public static int allCamerasCount => allCameras.Length;
        public static int GetAllCameras(Camera[] cameras) { var a = allCameras; Array.Copy(a, cameras, Math.Min(a.Length, cameras.Length)); return Math.Min(a.Length, cameras.Length); }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public float aspect { get => m_Aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); set => m_Aspect = value; }
        float? m_Aspect;
        public void ResetAspect() { m_Aspect = null; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        public int pixelWidth => (int)(rect.width * Screen.width);
        public int pixelHeight => (int)(rect.height * Screen.height);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderingPath actualRenderingPath => RenderingPath.Forward;
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public bool stereoEnabled => false;
        public StereoTargetEyeMask stereoTargetEye { get; set; }
        public OpaqueSortMode opaqueSortMode { get; set; }
        public TransparencySortMode transparencySortMode { get; set; }
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        // The camera's view: its position and rotation (not its scale, as the engine's), z flipped.
        public Matrix4x4 worldToCameraMatrix { get => m_W2C ?? Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; set => m_W2C = value; }
        Matrix4x4? m_W2C, m_Proj;
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        public Matrix4x4 projectionMatrix
        {
            get => m_Proj ?? (orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane));
            set => m_Proj = value;
        }
        public void ResetProjectionMatrix() { m_Proj = null; }
        public void ResetWorldToCameraMatrix() { m_W2C = null; }
        public Vector3 velocity => Vector3.zero;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var vp = projectionMatrix * worldToCameraMatrix;
            var c = vp * new Vector4(position.x, position.y, position.z, 1f);
            float w = c.w == 0 ? 1 : c.w;
            return new Vector3((c.x / w + 1f) * 0.5f, (c.y / w + 1f) * 0.5f, -(worldToCameraMatrix.MultiplyPoint(position)).z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float z = position.z;
            var near = inv.MultiplyPoint(new Vector3(position.x * 2 - 1, position.y * 2 - 1, -1));
            var far = inv.MultiplyPoint(new Vector3(position.x * 2 - 1, position.y * 2 - 1, 1));
            var dir = (far - near).normalized;
            var camPos = transform.position;
            if (orthographic) return near + dir * (z - nearClipPlane);
            var fwd = transform.forward; float d = Vector3.Dot(dir, fwd); if (Math.Abs(d) < 1e-6f) d = 1;
            return camPos + dir * (z / d);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { var v = WorldToViewportPoint(position); return new Vector3(v.x * pixelWidth + pixelRect.x, v.y * pixelHeight + pixelRect.y, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3((position.x - pixelRect.x) / Math.Max(1, pixelWidth), (position.y - pixelRect.y) / Math.Max(1, pixelHeight), position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth + pixelRect.x, position.y * pixelHeight + pixelRect.y, position.z);
        public Ray ViewportPointToRay(Vector3 position)
        {
            var a = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var b = ViewportToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(a, b - a);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
        /// <summary>
        /// Renders nothing, and the replacement-shader calls below are likewise empty.
        /// </summary>
        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
        public void CopyFrom(Camera other) { if (other == null) return; fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; orthographic = other.orthographic; orthographicSize = other.orthographicSize; depth = other.depth; cullingMask = other.cullingMask; backgroundColor = other.backgroundColor; clearFlags = other.clearFlags; rect = other.rect; targetTexture = other.targetTexture; }
        readonly List<(Rendering.CameraEvent, Rendering.CommandBuffer)> m_Buffers = new List<(Rendering.CameraEvent, Rendering.CommandBuffer)>();
        public void AddCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer) => m_Buffers.Add((evt, buffer));
        public void RemoveCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer) => m_Buffers.Remove((evt, buffer));
        public void RemoveCommandBuffers(Rendering.CameraEvent evt) => m_Buffers.RemoveAll(b => b.Item1 == evt);
        public void RemoveAllCommandBuffers() => m_Buffers.Clear();
        public Rendering.CommandBuffer[] GetCommandBuffers(Rendering.CameraEvent evt) => m_Buffers.FindAll(b => b.Item1 == evt).ConvertAll(b => b.Item2).ToArray();
        public int commandBufferCount => m_Buffers.Count;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
        public Texture2D shadowMask { get; set; }
        [Obsolete] public Texture2D lightmapLight { get => lightmapColor; set => lightmapColor = value; }
        [Obsolete] public Texture2D lightmapFar { get => lightmapColor; set => lightmapColor = value; }
        [Obsolete] public Texture2D lightmapNear { get => lightmapDir; set => lightmapDir = value; }
    }
    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }
    public sealed class LightmapSettings : Object
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; }
    }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public int cullingMask { get; set; } = -1;
        public LightRenderMode renderMode { get; set; }
        public float bounceIntensity { get; set; } = 1f;
        public Texture cookie { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Vector2 textureCoord => Vector2.zero;
        public int triangleIndex => -1;
    }
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public float contactOffset { get; set; } = 0.01f;
        /// <summary>
        /// Measured against the collider's bounds box, not its actual shape as in Unity.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
        /// <summary>
        /// Hits the bounds box rather than the shape; the hit normal is always the reversed ray
        /// direction, and a ray starting inside the box reports distance 0 at its origin.
        /// </summary>
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            if (!enabled || !bounds.IntersectRay(ray, out var d) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, normal = -ray.direction, collider = this };
            return true;
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>
        /// Rotation is ignored: the box keeps the world axes and only the lossy scale stretches it,
        /// whereas Unity's bounds enclose the rotated box.
        /// </summary>
        public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z))); } }
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { var s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2); } }
    }
    /// <summary>
    /// No bounds override, so in ray casts and overlap tests it acts as a zero-size box at its
    /// transform's position; MeshCollider likewise.
    /// </summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
    }
    public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }
    public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } public float staticFriction { get; set; } }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// Only Impulse and VelocityChange take effect, at once: force (2, 0, 0) as an impulse on
        /// mass 4 adds 0.5 to velocity.x. Force and Acceleration change nothing here, and no step
        /// ever applies velocity, drag or gravity to the transform.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { if (mode == ForceMode.Impulse) velocity += force / mass; else if (mode == ForceMode.VelocityChange) velocity += force; }
        public void AddTorque(Vector3 torque) { }
        public void Sleep() { }
        public void WakeUp() { }
        public bool IsSleeping() => false;
    }
    public class Rigidbody2D : Component { public Vector2 velocity { get; set; } public float gravityScale { get; set; } = 1f; public bool isKinematic { get; set; } }
    public class Collider2D : Component { public bool enabled { get; set; } = true; public bool isTrigger { get; set; } }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; public Vector2 offset { get; set; } }
    public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; public Vector2 offset { get; set; } }
    public class Collision { public GameObject gameObject => collider?.gameObject; public Collider collider { get; internal set; } public Transform transform => collider?.transform; public Rigidbody rigidbody => collider?.attachedRigidbody; public Vector3 relativeVelocity { get; internal set; } }
    public class Collision2D { public GameObject gameObject { get; internal set; } }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    /// <summary>Ray casts test the ray against every enabled collider's bounds.</summary>
    public class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;
        static IEnumerable<Collider> Colliders(int mask)
        {
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
                if (c.enabled && ((1 << c.gameObject.layer) & mask) != 0) yield return c;
        }
        /// <summary>
        /// The trigger argument and queriesHitTriggers are ignored, so triggers are always hit,
        /// unlike Unity with QueryTriggerInteraction.Ignore.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask)) if (c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask); int n = Math.Min(hits.Length, results.Length); Array.Copy(hits, results, n); return n;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            // Compares the squared distance from the position to each collider's bounds box with
            // radius squared, where Unity tests the real shapes; e.g. a unit box at the origin and
            // a sphere at (1, 0, 0) with radius 1 gives closest point (0.5, 0, 0), 0.25 <= 1, a
            // hit.
            var l = new List<Collider>(); foreach (var c in Colliders(layerMask)) if (c.bounds.SqrDistance(position) <= radius * radius) l.Add(c); return l.ToArray();
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => OverlapSphere(position, radius, layerMask).Length > 0;
        /// <summary>
        /// These three do nothing, while Unity changes collision filtering or steps the simulation.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
        public static void IgnoreCollision(Collider c1, Collider c2, bool ignore = true) { }
        public static void Simulate(float step) { }
    }
    public class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
    }

    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }
    public enum AudioSpeakerMode { Raw = 0, Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }

    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
    public sealed class AudioClip : Object
    {
        public AudioClipLoadType loadType { get; set; }
        float[] m_Data = new float[0];
        public float length => frequency > 0 && channels > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public AudioDataLoadState loadState { get; private set; } = AudioDataLoadState.Loaded;
        public bool preloadAudioData => true;
        public bool loadInBackground => false;
        [Obsolete] public bool isReadyToPlay => true;
        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { loadState = AudioDataLoadState.Unloaded; return true; }
        public bool GetData(float[] data, int offsetSamples) { Array.Copy(m_Data, Math.Min(offsetSamples, m_Data.Length), data, 0, Math.Max(0, Math.Min(data.Length, m_Data.Length - offsetSamples))); return true; }
        public bool SetData(float[] data, int offsetSamples) { int need = offsetSamples + data.Length; if (m_Data.Length < need) Array.Resize(ref m_Data, need); Array.Copy(data, 0, m_Data, offsetSamples, data.Length); return true; }
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_Data = new float[lengthSamples * channels] };
        /// <summary>
        /// The stream flag and callbacks are ignored, so the data starts as zeros and is never
        /// filled by the reader callback as in Unity.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback) => Create(name, lengthSamples, channels, frequency, stream);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback) => Create(name, lengthSamples, channels, frequency, stream);
    }

    /// <summary>Plays nothing; while "playing" its time follows the frame clock and it stops at the clip's end unless looping.</summary>
    public class AudioSource : Behaviour
    {
        bool m_Playing, m_Paused;
        float m_StartTime, m_Offset;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public bool bypassEffects { get; set; }
        public bool spatialize { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        float Elapsed => (Time.unscaledTime - m_StartTime) * pitch + m_Offset;
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!loop && clip != null && clip.length > 0 && Elapsed >= clip.length) m_Playing = false;
                if (!loop && (clip == null || clip.length <= 0) && Time.unscaledTime > m_StartTime) m_Playing = false;
                return m_Playing;
            }
        }
        public float time
        {
            get { if (!m_Playing) return m_Offset; float t = Elapsed; return clip != null && clip.length > 0 ? (loop ? t % clip.length : Math.Min(t, clip.length)) : 0f; }
            set { m_Offset = value; m_StartTime = Time.unscaledTime; }
        }
        public int timeSamples { get => clip != null ? (int)(time * clip.frequency) : 0; set => time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; }
        public void Play() { m_Playing = true; m_Paused = false; m_StartTime = Time.unscaledTime; m_Offset = 0f; }
        /// <summary>
        /// The delay is ignored and playback starts at once; PlayScheduled below likewise ignores
        /// its start time.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) { Play(); m_Offset = -delay; }
        public void PlayScheduled(double time) => Play();
        public void SetScheduledEndTime(double time) { }
        public void Stop() { m_Playing = false; m_Paused = false; m_Offset = 0f; }
        public void Pause() { if (m_Playing && !m_Paused) { m_Offset = Elapsed; m_Paused = true; } }
        public void UnPause() { if (m_Paused) { m_Paused = false; m_StartTime = Time.unscaledTime; } }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
        /// <summary>
        /// Always returns zeros, as nothing is mixed; the spectrum and listener versions do the
        /// same.
        /// </summary>
        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }
    public struct AudioConfiguration { public AudioSpeakerMode speakerMode; public int dspBufferSize; public int sampleRate; public int numRealVoices; public int numVirtualVoices; }
    public sealed class AudioSettings
    {
        static AudioConfiguration s_Config = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo, dspBufferSize = 1024, sampleRate = 44100, numRealVoices = 32, numVirtualVoices = 512 };
        /// <summary>
        /// Follows the frame clock's unscaled time, not Unity's count of samples processed by the
        /// audio system.
        /// </summary>
        public static double dspTime => Time.unscaledTime;
        public static int outputSampleRate { get; set; } = 44100;
        public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;
        public static AudioSpeakerMode driverCapabilities => AudioSpeakerMode.Stereo;
        public static AudioConfiguration GetConfiguration() => s_Config;
        /// <summary>
        /// Stores the configuration without raising OnAudioConfigurationChanged, which Unity raises
        /// after a reset.
        /// </summary>
        public static bool Reset(AudioConfiguration config) { s_Config = config; return true; }
        public static void GetDSPBufferSize(out int bufferLength, out int numBuffers) { bufferLength = s_Config.dspBufferSize; numBuffers = 4; }
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);
        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> m_Params = new System.Collections.Generic.Dictionary<string, float>();
        /// <summary>
        /// Accepts any name, and GetFloat returns only what was set, whereas Unity accepts only
        /// parameters the mixer exposes.
        /// </summary>
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
        public bool ClearFloat(string name) => m_Params.Remove(name);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new AudioMixerGroup[0];
        /// <summary>
        /// Always a new snapshot with the given name, where Unity returns null for a name the mixer
        /// lacks.
        /// </summary>
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name };
    }
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
    public class AudioMixerSnapshot : Object { public void TransitionTo(float timeToReach) { } }
}

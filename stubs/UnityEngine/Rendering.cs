// Stands in for the engine's UnityEngine.Rendering: CommandBuffer records its commands (nothing is drawn), enums.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum CameraEvent { BeforeDepthTexture = 0, AfterDepthTexture = 1, BeforeDepthNormalsTexture = 2, AfterDepthNormalsTexture = 3, BeforeGBuffer = 4, AfterGBuffer = 5, BeforeLighting = 6, AfterLighting = 7, BeforeFinalPass = 8, AfterFinalPass = 9, BeforeForwardOpaque = 10, AfterForwardOpaque = 11, BeforeImageEffectsOpaque = 12, AfterImageEffectsOpaque = 13, BeforeSkybox = 14, AfterSkybox = 15, BeforeForwardAlpha = 16, AfterForwardAlpha = 17, BeforeImageEffects = 18, AfterImageEffects = 19, AfterEverything = 20, BeforeReflections = 21, AfterReflections = 22 }
    public enum BuiltinRenderTextureType { None = 0, CurrentActive = 1, CameraTarget = 2, Depth = 3, DepthNormals = 4, PrepassNormalsSpec = 7, PrepassLight = 8, PrepassLightSpec = 9, GBuffer0 = 10, GBuffer1 = 11, GBuffer2 = 12, GBuffer3 = 13, Reflections = 14, MotionVectors = 15 }
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum CullMode { Off = 0, Front = 1, Back = 2 }
    public enum StencilOp { Keep = 0, Zero = 1, Replace = 2, IncrementSaturate = 3, DecrementSaturate = 4, Invert = 5, IncrementWrap = 6, DecrementWrap = 7 }
    [Flags] public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
    public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
    public enum OpaqueSortMode { Default = 0, FrontToBack = 1, NoDistanceSort = 2 }

    public struct RenderTargetIdentifier
    {
        internal BuiltinRenderTextureType m_Type; internal int m_NameID; internal Texture m_Texture;
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { m_Type = type; m_NameID = -1; m_Texture = null; }
        public RenderTargetIdentifier(string name) { m_Type = BuiltinRenderTextureType.None; m_NameID = Shader.PropertyToID(name); m_Texture = null; }
        public RenderTargetIdentifier(int nameID) { m_Type = BuiltinRenderTextureType.None; m_NameID = nameID; m_Texture = null; }
        public RenderTargetIdentifier(Texture tex) { m_Type = BuiltinRenderTextureType.None; m_NameID = -1; m_Texture = tex; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(string name) => new RenderTargetIdentifier(name);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);
        public override string ToString() => m_Texture != null ? m_Texture.name : m_NameID >= 0 ? "#" + m_NameID : m_Type.ToString();
    }

    /// <summary>Records each command by name; nothing is rendered.</summary>
    public class CommandBuffer : IDisposable
    {
        readonly List<string> m_Commands = new List<string>();
        public string name { get; set; } = "";
        /// <summary>
        /// This is a fixed 16 bytes per recorded command, not the size Unity reports for the
        /// buffer's real command data.
        /// </summary>
        public int sizeInBytes => m_Commands.Count * 16;
        public IList<string> Commands => m_Commands.AsReadOnly();
        void Add(string s) => m_Commands.Add(s);
        public void Clear() => m_Commands.Clear();
        public void Release() => m_Commands.Clear();
        public void Dispose() => Release();
        public void Blit(Texture source, RenderTargetIdentifier dest) => Add("Blit " + (source ? source.name : "null") + " -> " + dest);
        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat) => Add("Blit " + (source ? source.name : "null") + " -> " + dest);
        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat, int pass) => Add("Blit " + (source ? source.name : "null") + " -> " + dest);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) => Add("Blit " + source + " -> " + dest);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) => Add("Blit " + source + " -> " + dest);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) => Add("Blit " + source + " -> " + dest);
        public void GetTemporaryRT(int nameID, int width, int height) => Add("GetTemporaryRT " + nameID);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer) => Add("GetTemporaryRT " + nameID);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) => Add("GetTemporaryRT " + nameID);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format) => Add("GetTemporaryRT " + nameID);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format, RenderTextureReadWrite readWrite) => Add("GetTemporaryRT " + nameID);
        public void ReleaseTemporaryRT(int nameID) => Add("ReleaseTemporaryRT " + nameID);
        public void SetRenderTarget(RenderTargetIdentifier rt) => Add("SetRenderTarget " + rt);
        public void SetRenderTarget(RenderTargetIdentifier color, RenderTargetIdentifier depth) => Add("SetRenderTarget " + color);
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) => Add("ClearRenderTarget");
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth) => Add("ClearRenderTarget");
        public void DrawRenderer(Renderer renderer, Material material) => Add("DrawRenderer");
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex) => Add("DrawRenderer");
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass) => Add("DrawRenderer");
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) => Add("DrawMesh");
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex) => Add("DrawMesh");
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass) => Add("DrawMesh");
        /// <summary>
        /// The float, color, vector and matrix global setters write to Shader at once, when called.
        /// Unity applies them only when the buffer executes, so here their order against the
        /// recorded commands, and Clear, have no effect on them.
        /// </summary>
        public void SetGlobalFloat(string name, float value) => Shader.SetGlobalFloat(name, value);
        public void SetGlobalFloat(int nameID, float value) => Shader.SetGlobalFloat(nameID, value);
        public void SetGlobalColor(string name, Color value) => Shader.SetGlobalColor(name, value);
        public void SetGlobalColor(int nameID, Color value) => Shader.SetGlobalColor(nameID, value);
        public void SetGlobalVector(string name, Vector4 value) => Shader.SetGlobalVector(name, value);
        public void SetGlobalVector(int nameID, Vector4 value) => Shader.SetGlobalVector(nameID, value);
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) => Add("SetGlobalTexture " + name);
        public void SetGlobalTexture(int nameID, RenderTargetIdentifier value) => Add("SetGlobalTexture " + nameID);
        public void SetGlobalMatrix(string name, Matrix4x4 value) => Shader.SetGlobalMatrix(name, value);
        public void SetViewProjectionMatrices(Matrix4x4 view, Matrix4x4 proj) => Add("SetViewProjectionMatrices");
        public void SetViewport(Rect pixelRect) => Add("SetViewport");
    }

    public sealed class GraphicsSettings
    {
        public static bool lightsUseLinearIntensity { get; set; }
    }
}

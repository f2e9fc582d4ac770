// A plain stand-in for URP and its RenderGraph, not a renderer: the types that PipeVision.cs names.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering.RenderGraphModule;

namespace UnityEngine.Rendering
{
    public enum RTClearFlags { Depth = 2, All = 7 }
    public enum IndexFormat { UInt32 = 1 }
    public enum VertexAttribute { TexCoord0 = 4, TexCoord1, TexCoord2 }
    public enum VertexAttributeFormat { Float32, UInt32 = 9 }
    [Flags] public enum MeshUpdateFlags { DontValidateIndices = 1, DontResetBoneBounds = 2, DontNotifyMeshUsers = 4, DontRecalculateBounds = 8, DontValidateLodRanges = 16 }
    public record struct VertexAttributeDescriptor(VertexAttribute attribute, VertexAttributeFormat format, int dimension);
    public record struct SubMeshDescriptor(int indexStart, int indexCount, MeshTopology topology);
    public struct ScriptableRenderContext { }

    public static class RenderPipelineManager
    {
        public static Action<ScriptableRenderContext, Camera> beginCameraRendering;
    }

    public class ContextContainer
    {
        readonly Dictionary<Type, object> items = new();

        public T Get<T>() where T : class, new() => (T)(items.TryGetValue(typeof(T), out object item) ? item : items[typeof(T)] = new T());
    }

    public class RasterCommandBuffer
    {
        internal List<object> drawn;

        public void ClearRenderTarget(RTClearFlags clearFlags, Color color, float depth, uint stencil) => drawn.Add(clearFlags);
        /// <summary>
        /// Only the buffers and material are recorded; the matrix and submesh index are ignored,
        /// unlike URP, which draws the mesh with them.
        /// </summary>
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex) => drawn.Add(new DrawnMesh(mesh.vertexData, mesh.indexData, material));
    }
}

namespace UnityEngine.Rendering.RenderGraphModule
{
    public enum AccessFlags { Write = 2 }
    public struct TextureHandle { }
    public delegate void BaseRenderFunc<PassData, ContextType>(PassData data, ContextType context) where PassData : class, new();

    public class RasterGraphContext
    {
        public RasterCommandBuffer cmd;
    }

    public class RenderGraph
    {
        internal readonly List<Action<RasterGraphContext>> renderFunctions = new();

        public RasterRenderGraphBuilder AddRasterRenderPass<PassData>(string passName, out PassData passData) where PassData : class, new()
            => new RasterRenderGraphBuilder { renderGraph = this, passData = passData = new PassData() };
    }

    public class RasterRenderGraphBuilder : IDisposable
    {
        internal RenderGraph renderGraph;
        internal object passData;

        /// <summary>
        /// Attachments are ignored here, so every pass records into the camera's drawn list, unlike
        /// URP, where they bind the target textures.
        /// </summary>
        public void SetRenderAttachment(TextureHandle texture, int index, AccessFlags flags) { }
        public void SetRenderAttachmentDepth(TextureHandle texture, AccessFlags flags) { }
        public void Dispose() { }

        public void SetRenderFunc<PassData>(BaseRenderFunc<PassData, RasterGraphContext> renderFunc) where PassData : class, new()
            => renderGraph.renderFunctions.Add(context => renderFunc((PassData)passData, context));
    }
}

namespace UnityEngine.Rendering.Universal
{
    public enum RenderPassEvent { AfterRendering = 1000 }

    public struct RenderTextureDescriptor
    {
        public int width, height;
    }

    public class UniversalCameraData
    {
        public Camera camera;
        public RenderTextureDescriptor cameraTargetDescriptor;
    }

    public class UniversalResourceData
    {
        public TextureHandle activeColorTexture, activeDepthTexture;
    }

    public class ScriptableRenderPass
    {
        public RenderPassEvent renderPassEvent;

        public virtual void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData) { }
    }

    public class ScriptableRenderer
    {
        internal readonly List<ScriptableRenderPass> passes = new();

        public void EnqueuePass(ScriptableRenderPass pass) => passes.Add(pass);
    }

    public class UniversalAdditionalCameraData
    {
        public readonly ScriptableRenderer scriptableRenderer = new();
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera) => camera.universalData;
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    static class UnsafeUtility { }
}

// A plain stand-in for the Unity engine and URP, not a renderer: Camera.Render runs the passes
// enqueued on the camera and keeps what they ask for in Camera.drawn, where it can be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering.Universal;

namespace UnityEngine;

public enum MeshTopology { Triangles }

public record DrawnMesh(byte[] vertices, uint[] indices, Material material);

public class Camera : Behaviour
{
    // The RTClearFlags of each clear and the DrawnMesh of each draw, of every Render.
    public readonly List<object> drawn = new();
    internal readonly UniversalAdditionalCameraData universalData = new();

    public void Render()
    {
        RenderPipelineManager.beginCameraRendering?.Invoke(new ScriptableRenderContext(), this);
        var frameData = new ContextContainer();
        frameData.Get<UniversalCameraData>().camera = this;
        var context = new RasterGraphContext { cmd = new RasterCommandBuffer { drawn = drawn } };
        foreach (ScriptableRenderPass pass in universalData.scriptableRenderer.passes)
        {
            var renderGraph = new RenderGraph();
            pass.RecordRenderGraph(renderGraph, frameData);
            renderGraph.renderFunctions.ForEach(render => render(context));
        }
        universalData.scriptableRenderer.passes.Clear();
    }
}

public class Shader : Object
{
    public string name;

    // Finds a .shader file of the build output by the name that it declares.
    public static Shader Find(string name)
    {
        foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.shader", SearchOption.AllDirectories))
        {
            if (Regex.Match(File.ReadAllText(file), "Shader\\s*\"([^\"]*)\"").Groups[1].Value == name)
            {
                return new Shader { name = name };
            }
        }
        return null;
    }
}

public class Material : Object
{
    public readonly Shader shader;

    public Material(Shader shader) => this.shader = shader ?? throw new ArgumentNullException(nameof(shader));
}

public class Mesh : Object
{
    internal byte[] vertexData;
    internal uint[] indexData;
    public int subMeshCount;

    public void MarkDynamic() { }
    public void SetVertexBufferParams(int vertexCount, params VertexAttributeDescriptor[] attributes) { }
    public void SetIndexBufferParams(int indexCount, IndexFormat format) { }
    public void SetSubMesh(int index, SubMeshDescriptor descriptor, MeshUpdateFlags flags) { }

    public void SetVertexBufferData<T>(List<T> data, int dataStart, int meshBufferStart, int count, int stream, MeshUpdateFlags flags) where T : struct
        => vertexData = MemoryMarshal.AsBytes(CollectionsMarshal.AsSpan(data).Slice(dataStart, count)).ToArray();

    public void SetIndexBufferData<T>(List<T> data, int dataStart, int meshBufferStart, int count, MeshUpdateFlags flags) where T : struct
        => indexData = MemoryMarshal.Cast<T, uint>(CollectionsMarshal.AsSpan(data).Slice(dataStart, count)).ToArray();
}

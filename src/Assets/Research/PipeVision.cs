/*
 * Draws a full-screen overlay for one camera that wipes the rendered scene and shows red scan
 * strokes with gold and aquamarine outlines of the pipe network. PipeVision hooks URP's
 * beginCameraRendering and enqueues one long-lived PipeVisionRenderPass onto its own camera's
 * renderer. That pass records a raster render-graph pass whose render function casts random
 * physics rays, keeps a rolling sample of hit points and fills two Batch meshes. Each Batch
 * collects Vertex records and indices on the CPU between start() and end(), then uploads them into
 * a dynamic Mesh and issues one DrawMesh; the scanner batch draws first, depth is cleared, then
 * the pipes batch draws on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;
using UnityEngine.Rendering.RenderGraphModule;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Vector3 = UnityEngine.Vector3;


/// <summary>
/// Must sit on a GameObject with a Camera, because only that camera receives the pass.
/// </summary>
public class PipeVision : MonoBehaviour
{
    /// <summary>
    /// Created on the first OnEnable and reused across disable and enable cycles, so the hit-point
    /// history kept inside it survives toggling.
    /// </summary>
    PipeVisionRenderPass renderPass;
    Camera thisCamera;

    public void OnEnable()
    {
        if(this.renderPass == null)
        {
            this.renderPass = new PipeVisionRenderPass();
        }
        this.thisCamera = GetComponent<Camera>();
        // Paired with the unsubscribe in OnDisable, so the pass is enqueued only while this
        // component is enabled.
        RenderPipelineManager.beginCameraRendering += this.InjectRenderPass;
    }

    void OnDisable()
    {
        RenderPipelineManager.beginCameraRendering -= this.InjectRenderPass;
    }

    /// <summary>
    /// Called for every camera URP renders, once per camera per frame, so the pass is enqueued
    /// again each frame it should draw.
    /// </summary>
    void InjectRenderPass(ScriptableRenderContext context, Camera camera)
    {
        if(camera != this.thisCamera)
        {
            return;
        }
        camera.GetUniversalAdditionalCameraData().scriptableRenderer.EnqueuePass(this.renderPass);
    }
}

/// <summary>
/// One instance persists across frames, so hits, hitPoints, random and both batches carry over
/// between executions.
/// </summary>
public class PipeVisionRenderPass : ScriptableRenderPass
{
    UniversalCameraData cameraData;
    Camera camera;
    int screenWidth;
    int screenHeight;
    Batch scannerBatch;
    Batch pipesBatch;

    /// <summary>
    /// Shared scratch buffer for every raycast in ExecutePass; RaycastNonAlloc writes at most 64
    /// hits and drops any beyond that, and each cast overwrites the previous results.
    /// </summary>
    RaycastHit[] hits = new RaycastHit[64];
    RaycastHitComparer raycastHitComparer = new RaycastHitComparer();

    System.Random random = new System.Random();
    /// <summary>
    /// Rolling sample of scanned surface points: each new hit overwrites a random slot, so old
    /// points fade out gradually rather than in order, and every slot is drawn each frame,
    /// including slots not yet written.
    /// </summary>
    Vector3[] hitPoints = new Vector3[30000];
    double lastHitPointsUpdate = -999;

    public PipeVisionRenderPass()
    {
        // AfterRendering runs the pass after URP has drawn the camera, so the clear in ExecutePass
        // discards what URP drew into the bound color target.
        renderPassEvent = RenderPassEvent.AfterRendering;
    }

    /// <summary>
    /// Runs each frame the pass is enqueued: caches camera data on the instance for ExecutePass,
    /// binds the active color and depth textures as write attachments and registers ExecutePass as
    /// the render function.
    /// </summary>
    public override void RecordRenderGraph(RenderGraph renderGraph, ContextContainer frameData)
    {
        // PassData carries nothing; ExecutePass reads instance fields instead, which works because
        // the lambda captures this.
        using var builder = renderGraph.AddRasterRenderPass<PassData>("PipeVision pass", out var passData);
        UniversalCameraData cameraData = frameData.Get<UniversalCameraData>();
        this.cameraData = cameraData;
        var targetDesc = cameraData.cameraTargetDescriptor;
        this.screenWidth = targetDesc.width;
        this.screenHeight = targetDesc.height;
        this.camera = cameraData.camera;
        UniversalResourceData resourceData = frameData.Get<UniversalResourceData>();
        // Write access is declared for both attachments because ExecutePass clears and draws into
        // each of them.
        builder.SetRenderAttachment(resourceData.activeColorTexture, 0, AccessFlags.Write);
        builder.SetRenderAttachmentDepth(resourceData.activeDepthTexture, AccessFlags.Write);
        builder.SetRenderFunc((PassData data, RasterGraphContext context) => this.ExecutePass(data, context));
    }

    /// <summary>
    /// Unsafe because prop, node and connection data is read through raw pointers.
    /// </summary>
    unsafe void ExecutePass(PassData data, RasterGraphContext context)
    {
        // Both batches are created together on the first execution, so checking one of them covers
        // both.
        if(this.scannerBatch == null)
        {
            this.scannerBatch = new Batch(Shader.Find("Custom/PipeViewShader"));
            this.pipesBatch = new Batch(Shader.Find("Custom/PipeViewShader"));
        }

        /* Scoot camera to be closer to whatever it's looking at */

        double now = Time.realtimeSinceStartupAsDouble;

        // Starts at the camera and is moved only when the forward ray hits something within 100
        // units.
        Vector3 position = camera.transform.position;
	    int num = Physics.RaycastNonAlloc(new Ray(camera.transform.position, camera.transform.forward), hits, 100f);
        if (num > 0)
	    {
		    // RaycastNonAlloc returns hits in no guaranteed order, so the first num entries are
		    // sorted with raycastHitComparer before hits[0] is used.
		    Array.Sort(hits, 0, num, raycastHitComparer);
		    Vector3 normalized = (camera.transform.position - hits[0].point).normalized;
		    // Places the origin 1.5 units back from the hit toward the camera; for example, a
		    // camera at (0,0,0) and a hit at (0,0,10) give (0,0,8.5).
		    position = hits[0].point + normalized * 1.5f;
	    }

        /* Send out scanning rays */

        {
            // Only 20 rays per frame, so the 30000-slot buffer fills over many frames.
            int maxRayCount = 20;
            for(int i = 0; i < maxRayCount; i ++)
            {
                // Each component is uniform in [-1,1), so directions fall inside a cube; Ray
                // normalizes the direction.
                Vector3 direction = new Vector3((float)(random.NextDouble() * 2 - 1), (float)(random.NextDouble() * 2 - 1), (float)(random.NextDouble() * 2 - 1));
                // maxRayCount / 6 is integer division giving 3, so rays 0 to 3 (four of twenty)
                // start from the moved position and the other sixteen start from the camera.
                int hitCount = Physics.RaycastNonAlloc(new Ray(i <= maxRayCount / 6? position : camera.transform.position, direction), hits, 100f);
                for(int j = 0; j < hitCount; j++)
                {
                    // Every hit along the ray is recorded, not only the nearest, and each lands in
                    // a random slot, possibly overwriting a point written earlier this frame.
                    this.hitPoints[random.Next(0, this.hitPoints.Length)] = hits[j].point;
                }
            }
        }
        this.lastHitPointsUpdate = now;
        // Each of the 30000 points becomes a 0.1-unit vertical stroke 5 px wide, which is 120000
        // vertices and 180000 indices per frame.
        for(int i = 0; i < this.hitPoints.Length; i ++)
        {
            this.scannerBatch.strokeLineWorld(this.hitPoints[i], this.hitPoints[i] + new Vector3(0, 0.1f, 0), 5f, Color.red);
        }

        // Clears color to black, depth to 1 and stencil to 0 before the scanner batch draws.
        context.cmd.ClearRenderTarget(RTClearFlags.All, Color.black, 1, 0);
        this.scannerBatch.end(context);

        // Clearing depth again lets the pipe layer draw over the scan strokes regardless of their
        // depth.
        context.cmd.ClearRenderTarget(RTClearFlags.Depth, Color.black, 1, 0);

        this.pipesBatch.start();
        // Each directed connection becomes a gold line between the world positions of its two
        // endpoints.
        foreach(ConnectionPair connection in SystemHolder.instance.world.directedConnections)
        {
            Vector3 a = connection.a.p->getPosition(SystemHolder.instance.world);
            Vector3 b = connection.b.p->getPosition(SystemHolder.instance.world);
            this.pipesBatch.strokeLineWorld(a, b, 5f, Color.gold);
        }

        // Walks every slab index, skipping unallocated slots and intermediate pipe spheres.
        for (int i = 0; i < SystemHolder.instance.world.props.slabs.size; i ++)
		{
			Prop* prop = SystemHolder.instance.world.props.slabs.get(i);
			if (prop->slabHeader.allocated && prop->prototypeId != PropPrototypeId.IntermediatePipeSphere)
			{
				bool anyConnections = false;
				// Stops at the first connection point whose connectedTo is non-null; the check
				// after the inner loop breaks the node loop as well.
				for (int j = 0; j < prop->nodeCount; j ++){
                    Node* node = prop->getNode(j).p;
                    for(int k = 0; k < node->connectionPointCount; k ++){
                        ConnectionPoint* cp = node->getConnectionPoint(k).p;
                        if (cp->connectedTo != null)
					    {
						    anyConnections = true;
						    break;
					    }
                    }
                    if (anyConnections){
                        break;
                    }
				}
                if (anyConnections)
					{
						Vector3 propPosition = prop->position;
						Quaternion propRotation = Quaternion.Euler(prop->eulerRotation);
						// Prototype bounds are local to the prop, so drawPropBounds rotates and
						// offsets them by the prop's transform.
						PropBounds bounds = PropPrototypes.instance[prop->prototypeId].bounds;


                        this.pipesBatch.drawPropBounds(propPosition, propRotation, bounds, Color.aquamarine);
					}
            }
            
        }

        this.pipesBatch.end(context);

        // Empties the scanner lists after drawing so the next frame's strokes start fresh; the
        // pipes batch is emptied by its own start() earlier in this method.
        this.scannerBatch.start();
    }

    /// <summary>
    /// Order and formats must match the Vertex struct field for field, two float4 values then one
    /// uint (36 bytes per vertex), because vertex data is uploaded straight from the struct list.
    /// </summary>
    static VertexAttributeDescriptor[] vertexAttributes = {
        new VertexAttributeDescriptor(VertexAttribute.TexCoord0, VertexAttributeFormat.Float32, 4), // posA posB
        new VertexAttributeDescriptor(VertexAttribute.TexCoord1, VertexAttributeFormat.Float32, 4), // unused width
        new VertexAttributeDescriptor(VertexAttribute.TexCoord2, VertexAttributeFormat.UInt32, 1), // flags color
	};

    /// <summary>
    /// Line vertices set the active bit and carry both segment endpoints; solid vertices leave
    /// active clear and f1 zero.
    /// </summary>
    private struct Vertex
	{
		public Vector4 f0;
		public Vector4 f1;
		public uint u0;

        public Vertex(Vector3 posA, Vector3 posB, bool selectAB, bool sign, float widthInPx, Color color)
		{
			this.f0 = new Vector4(posA.x, posA.y, posA.z, 0);
			this.f1 = new Vector4(posB.x, posB.y, posB.z, widthInPx);

            uint selectAB_uint = selectAB? 1u : 0u;
            uint sign_uint = sign? 1u : 0u;
            uint active_uint = 1u;
			// RGB goes into the top three bytes and the flags into the low byte (bit 0 active, bit
			// 1 sign, bit 2 selectAB); alpha is not stored. For example, Color.red with selectAB
			// true and sign false gives 0xFF000000 | 0b101 = 0xFF000005.
			this.u0 = (uint)(color.r * 255) << 24 | (uint)(color.g * 255) << 16 | (uint)(color.b * 255) << 8 | ((selectAB_uint << 2) | (sign_uint << 1) | active_uint);
		}

        /// <summary>
        /// Solid-face vertex: only position and color are set, with every flag bit zero.
        /// </summary>
        public Vertex(Vector3 pos, Color color)
        {
            this.f0 = new Vector4(pos.x, pos.y, pos.z, 0);
            this.f1 = Vector4.zero;
            uint selectAB_uint = 0u;
            uint sign_uint = 0u;
            uint active_uint = 0u;
            this.u0 = (uint)(color.r * 255) << 24 | (uint)(color.g * 255) << 16 | (uint)(color.b * 255) << 8 | (selectAB_uint << 2) | (sign_uint << 1) | active_uint;
        }
    }

    /// <summary>
    /// Accumulates geometry between start() and end(); without start() before a new frame's adds,
    /// the previous frame's data stays in the lists and is drawn again.
    /// </summary>
    public class Batch
    {
        Mesh mesh;
        Material material;

        /// <summary>
        /// Last sizes given to the mesh buffers, compared against the lists' capacities so the
        /// buffers are resized only when the lists have grown.
        /// </summary>
        int vertexCapacity = 0;
        int indexCapacity = 0;

        List<Vertex> verticesList = new();
        List<UInt32> indicesList = new();

        public Batch(Shader shader)
        {
            this.mesh = new Mesh();
            this.mesh.MarkDynamic();
            this.material = new Material(shader);
        }

        public void start()
        {
            verticesList.Clear();
            indicesList.Clear();
        }

        public void end(RasterGraphContext context)
        {
            // Compares Capacity, not Count: a List grows in doubling steps and does not shrink on
            // Clear, so GPU buffers are reallocated rarely and always hold the uploaded data.
            if(verticesList.Capacity != this.vertexCapacity)
            {
                this.mesh.SetVertexBufferParams(verticesList.Capacity, PipeVisionRenderPass.vertexAttributes);
                this.vertexCapacity = verticesList.Capacity;
            }
            if(indicesList.Capacity != this.indexCapacity)
            {
                this.mesh.SetIndexBufferParams(indicesList.Capacity, IndexFormat.UInt32);
                this.indexCapacity = indicesList.Capacity;
            }

            // Skips bounds recalculation and index and LOD validation on every upload.
            var flags = MeshUpdateFlags.DontRecalculateBounds | MeshUpdateFlags.DontResetBoneBounds | MeshUpdateFlags.DontValidateIndices | MeshUpdateFlags.DontNotifyMeshUsers | MeshUpdateFlags.DontValidateLodRanges;
            mesh.SetVertexBufferData(this.verticesList, 0, 0, this.verticesList.Count, 0, flags);
            mesh.SetIndexBufferData(this.indicesList, 0, 0, this.indicesList.Count, flags);

            this.mesh.subMeshCount = 1;
            this.mesh.SetSubMesh(0, new SubMeshDescriptor(0, this.indicesList.Count, MeshTopology.Triangles), flags);
            // An identity matrix is used because every vertex position is already in world space.
            context.cmd.DrawMesh(this.mesh, Matrix4x4.identity, this.material, 0);
        }

        /// <summary>
        /// Appends one line as a quad: four vertices that share both endpoints and the width and
        /// differ only in the selectAB and sign flags, joined by triangles (0,1,2) and (1,3,2).
        /// </summary>
        public void strokeLineWorld(Vector3 a, Vector3 b, float widthInPx, Color color)
		{
			// Indices are offset from the current vertex count, so strokes and boxes can be
			// appended in any mix within one batch.
			uint startIndex = (uint)this.verticesList.Count;
			this.verticesList.Add(new Vertex(a, b, false, true, widthInPx, color));
			this.verticesList.Add(new Vertex(a, b, false, false, widthInPx, color));
			this.verticesList.Add(new Vertex(a, b, true, true, widthInPx, color));
			this.verticesList.Add(new Vertex(a, b, true, false, widthInPx, color));

			this.indicesList.Add(startIndex + 0u);
			this.indicesList.Add(startIndex + 1u);
			this.indicesList.Add(startIndex + 2u);
			this.indicesList.Add(startIndex + 1u);
			this.indicesList.Add(startIndex + 3u);
			this.indicesList.Add(startIndex + 2u);
		}

        /// <summary>
        /// Draws an oriented box as 12 edge strokes plus black solid faces on 8 corner vertices,
        /// adding 56 vertices and 108 indices per prop.
        /// </summary>
        public void drawPropBounds(Vector3 pos, Quaternion rot, PropBounds bounds, Color color)
        {
            // v0 to v3 lie on the xMax side and v4 to v7 on xMin; within each group, index bit 0
            // picks zMax and bit 1 picks yMax, and the edge and face indices below depend on this
            // layout.
            Vector3 v0 = pos + rot * new Vector3(bounds.xMax, bounds.yMin, bounds.zMin);
            Vector3 v1 = pos + rot * new Vector3(bounds.xMax, bounds.yMin, bounds.zMax);
            Vector3 v2 = pos + rot * new Vector3(bounds.xMax, bounds.yMax, bounds.zMin);
            Vector3 v3 = pos + rot * new Vector3(bounds.xMax, bounds.yMax, bounds.zMax);
            Vector3 v4 = pos + rot * new Vector3(bounds.xMin, bounds.yMin, bounds.zMin);
            Vector3 v5 = pos + rot * new Vector3(bounds.xMin, bounds.yMin, bounds.zMax);
            Vector3 v6 = pos + rot * new Vector3(bounds.xMin, bounds.yMax, bounds.zMin);
            Vector3 v7 = pos + rot * new Vector3(bounds.xMin, bounds.yMax, bounds.zMax);

            float widthInPx = 3;
            {
                strokeLineWorld(v0, v1, widthInPx, color);
                strokeLineWorld(v1, v3, widthInPx, color);
                strokeLineWorld(v3, v2, widthInPx, color);
                strokeLineWorld(v2, v0, widthInPx, color);

                strokeLineWorld(v0, v4, widthInPx, color);
                strokeLineWorld(v1, v5, widthInPx, color);
                strokeLineWorld(v2, v6, widthInPx, color);
                strokeLineWorld(v3, v7, widthInPx, color);

                strokeLineWorld(v4, v6, widthInPx, color);
                strokeLineWorld(v6, v7, widthInPx, color);
                strokeLineWorld(v5, v7, widthInPx, color);
                strokeLineWorld(v4, v5, widthInPx, color);
            }

            // solid faces
            {
                // The corners are added again as solid vertices, so the face triangles index them
                // separately from the edge quads.
                uint startIndex = (uint)this.verticesList.Count;
                this.verticesList.Add(new Vertex(v0, Color.black));
                this.verticesList.Add(new Vertex(v1, Color.black));
                this.verticesList.Add(new Vertex(v2, Color.black));
                this.verticesList.Add(new Vertex(v3, Color.black));
                this.verticesList.Add(new Vertex(v4, Color.black));
                this.verticesList.Add(new Vertex(v5, Color.black));
                this.verticesList.Add(new Vertex(v6, Color.black));
                this.verticesList.Add(new Vertex(v7, Color.black));

                // front face
                indicesList.Add(startIndex);
                indicesList.Add(startIndex + 1);
                indicesList.Add(startIndex + 2);

                indicesList.Add(startIndex + 2);
                indicesList.Add(startIndex + 1);
                indicesList.Add(startIndex + 3);

                // bottom face
               indicesList.Add(startIndex);
                indicesList.Add(startIndex + 1);
                indicesList.Add(startIndex + 5);

                indicesList.Add(startIndex + 5);
                indicesList.Add(startIndex + 4);
                indicesList.Add(startIndex);

                // left face
                indicesList.Add(startIndex);
                indicesList.Add(startIndex + 2);
                indicesList.Add(startIndex + 6);

                indicesList.Add(startIndex + 6);
                indicesList.Add(startIndex + 4);
                indicesList.Add(startIndex);


                // top face
                indicesList.Add(startIndex + 6);
                indicesList.Add(startIndex + 4);
                indicesList.Add(startIndex + 5);

                indicesList.Add(startIndex + 5);
                indicesList.Add(startIndex + 7);
                indicesList.Add(startIndex + 6);

                // right face
                indicesList.Add(startIndex + 5);
                indicesList.Add(startIndex + 1);
                indicesList.Add(startIndex + 3);

                indicesList.Add(startIndex + 3);
                indicesList.Add(startIndex + 7);
                indicesList.Add(startIndex + 5);

                // back face
                indicesList.Add(startIndex + 2);
                indicesList.Add(startIndex + 3);
                indicesList.Add(startIndex + 6);

                indicesList.Add(startIndex + 6);
                indicesList.Add(startIndex + 7);
                indicesList.Add(startIndex + 3);
            }
        }


    }
    

    /// <summary>
    /// Empty because ExecutePass reads everything from the pass instance, but AddRasterRenderPass
    /// still needs a data type.
    /// </summary>
    private class PassData
	{
	}
}

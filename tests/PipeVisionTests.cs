/*
 * Checks that choosing pipe-vision mode makes the next camera Render clear twice and draw a
 * scanner mesh plus a mesh of pipe connections and boxes around connected props, and that drawing
 * stops once another mode is chosen. A second test checks that a mode whose research is locked is
 * refused and the current mode kept.
 */
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;
using static PropPrototypeId;

public class PipeVisionTests : Scene
{
    /// <summary>
    /// Puts r, g and b as bytes in the top three bytes and flags in the lowest: red with 0b111
    /// gives 0xFF000007.
    /// </summary>
    static uint packed(Color c, uint flags) => (uint)(c.r * 255) << 24 | (uint)(c.g * 255) << 16 | (uint)(c.b * 255) << 8 | flags;

    [Fact]
    public unsafe void PipeVisionModeDrawsConnectionsAndConnectedPropsUntilSwitchedOff()
    {
        var camera = add<Camera>();
        var pipeVision = camera.gameObject.AddComponent<PipeVision>();
        pipeVision.enabled = false;
        var selector = add<InteractionModeSelector>();
        // Turned 90° about y, the vat's connection point (1, 0.5, 0) becomes (0, 0.5, -1), so it
        // sits at (0, 0.5, 4), the gold line's first end below.
        PropHandle vat = world.createProp(BioVat, new Vector3(0, 0, 5), new Vector3(0, 90, 0));
        world.connect(point(vat), point(world.createProp(IntermediatePipeSphere, new Vector3(3, 0, 5), Vector3.zero)));
        // The cauldron, connected to nothing, adds no box: the vertex count below covers only the
        // vat's.
        world.createProp(Cauldron, new Vector3(9, 0, 5), Vector3.zero);

        selector.SkipToMode(add<PipeVisionInteractionMode>());
        camera.Render();
        Assert.Equal(new object[] { RTClearFlags.All, RTClearFlags.Depth }, camera.drawn.Where(d => d is RTClearFlags));
        DrawnMesh[] meshes = camera.drawn.OfType<DrawnMesh>().ToArray();
        Assert.Equal("Custom/PipeViewShader", meshes[1].material.shader.name);
        uint[] scanner = MemoryMarshal.Cast<byte, uint>(meshes[0].vertices).ToArray();
        // 120000 scanner vertices of nine values each; value 8 of vertex 2 holds the red colour
        // and flags.
        Assert.Equal((30000 * 4 * 9, packed(Color.red, 0b111)), (scanner.Length, scanner[2 * 9 + 8]));
        float[] f = MemoryMarshal.Cast<byte, float>(meshes[1].vertices).ToArray();
        uint[] u = MemoryMarshal.Cast<byte, uint>(meshes[1].vertices).ToArray();
        // b = 4 reads a vertex's second endpoint.
        Vector3 end(int vertex, int b = 0) => new Vector3(f[vertex * 9 + b], f[vertex * 9 + b + 1], f[vertex * 9 + b + 2]);
        // 60 vertices: four for the gold line, four for each of the 12 box edges and one for each
        // of 8 corners.
        Assert.Equal(4 + 12 * 4 + 8, f.Length / 9); // a gold line; the vat's box: 12 aquamarine lines, 8 black corners
        AssertNear(new Vector3(0, 0.5f, 4), end(0));
        AssertNear(new Vector3(3, 0, 5), end(0, 4));
        Assert.Equal((5f, packed(Color.gold, 0b011)), (f[7], u[8]));
        // The box of half-width 1 around (0, 0, 5), turned 90°, has its first edge from (-1, 0, 4)
        // to (1, 0, 4).
        AssertNear(new Vector3(-1, 0, 4), end(4));
        AssertNear(new Vector3(1, 0, 4), end(4, 4));
        Assert.Equal(packed(Color.aquamarine, 0b011), u[4 * 9 + 8]);
        AssertNear(new Vector3(1, 2, 6), end(59));
        Assert.Equal(0u, u[59 * 9 + 8]);

        // After leaving pipe-vision, the next Render must add neither a clear nor a mesh.
        int drawn = camera.drawn.Count;
        selector.SkipToMode(add<ObjectPlacerInteraction>());
        camera.Render();
        Assert.False(pipeVision.enabled);
        Assert.Equal(drawn, camera.drawn.Count);
    }

    [Fact]
    public void AModeWhoseResearchIsLockedIsRefused()
    {
        var selector = add<InteractionModeSelector>();
        var placer = add<ObjectPlacerInteraction>();
        selector.SkipToMode(placer);
        // Removing Base research makes SkipToMode keep the placer.
        world.data.researchData.unlocked.Remove(ResearchId.Base);
        selector.SkipToMode(add<PipeVisionInteractionMode>());
        Assert.Same(placer, selector.currentMode);
    }
}

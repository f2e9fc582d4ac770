/*
 * Checks World directly: tryGet returns a prop only for an allocated slot of the asked prototype,
 * and connect joins two connection points both ways and records one directed connection. One tick
 * then advances the tick counter and satisfies only the nodes that are connected.
 */
using UnityEngine;
using Xunit;
using static PropPrototypeId;

public unsafe class WorldTests : Scene
{
    [Fact]
    public void TryGetGivesOnlyAnAllocatedPropOfThatPrototype()
    {
        PropHandle vat = world.createProp(BioVat, Vector3.zero, Vector3.zero);
        Assert.True(world.tryGet(vat, BioVat) == vat.p);
        Assert.True(world.tryGet(vat, Cauldron) == null);
        // Slab slot 1 was never allocated, and a default handle points at nothing; both should
        // give null.
        Assert.True(world.tryGet(new PropHandle { p = world.props.slabs.get(1) }, BioVat) == null);
        Assert.True(world.tryGet(default, BioVat) == null);
    }

    [Fact]
    public void ConnectJoinsBothPointsAndATickSatisfiesOnlyConnectedNodes()
    {
        PropHandle vat = world.createProp(BioVat, new Vector3(1, 0, 0), new Vector3(0, 90, 0));
        PropHandle pipe = world.createProp(IntermediatePipeSphere, new Vector3(4, 0, 0), Vector3.zero);
        PropHandle cauldron = world.createProp(Cauldron, Vector3.zero, Vector3.zero);
        // b is the pipe sphere's second connection point.
        ConnectionPointHandle a = point(vat), b = pipe.p->getNode(0).p->getConnectionPoint(1);
        world.connect(a, b);
        Assert.True(a.p->connectedTo == b.p && b.p->connectedTo == a.p);
        Assert.True(world.directedConnections.Count == 1 && world.directedConnections[0].a.p == a.p && world.directedConnections[0].b.p == b.p);
        // The vat at (1, 0, 0) turned 90°: its offset (1, 0.5, 0) becomes (0, 0.5, -1), giving (1,
        // 0.5, -1).
        AssertNear(new Vector3(1, 0.5f, -1), a.p->getPosition(world));

        // The tick moves currentTick from 0 to 1; the cauldron, connected to nothing, stays
        // unsatisfied.
        world.tick();
        Assert.Equal(1ul, world.data.currentTick);
        Assert.Equal((true, true, false), (vat.p->getNode(0).p->satisfied, pipe.p->getNode(0).p->satisfied, cauldron.p->getNode(0).p->satisfied));
    }
}

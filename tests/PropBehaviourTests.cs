/*
 * Checks that prop behaviours build their visuals from their props once registered with the prop
 * syncer. It covers platforms' strips and landings before and after a neighbour moves, vat and
 * cauldron tooltips after one tick, a broken pipe showing one pipe object, and loot standing at
 * its props.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static PropPrototypeId;

public unsafe class PropBehaviourTests : Scene
{
    [Fact]
    public void PlatformsShowTheirStripToTheNextAndTurnTheirLandingToTheLowerNeighbour()
    {
        Vector3[] places = { new Vector3(0, 2, 0), new Vector3(4, 1, 0), new Vector3(4, 3, 4) };
        PropHandle[] props = places.Select(p => world.createProp(Platform, p, Vector3.zero)).ToArray();
        // Chains the three platforms as 0, 1, 2 before registration, so registering alone lays out
        // the strips.
        for (int i = 0; i < 2; i++)
        {
            (props[i].p->data.platform.next, props[i + 1].p->data.platform.previous) = (props[i + 1], props[i]);
        }
        PlatformBehaviour[] platforms = props.Select(p => add<PlatformBehaviour>()).ToArray();
        for (int i = 0; i < 3; i++)
        {
            (platforms[i].strip, platforms[i].landing) = (new GameObject(), new GameObject());
            systems.syncer.propSyncer.register(platforms[i], props[i]);
        }
        Transform strip = platforms[0].strip.transform;
        // From (0, 2, 0) to (4, 1, 0) the strip starts 0.9 along x and faces 90°; the 4-unit gap
        // minus 0.9 at each end leaves 2.2, and with the drop of 1 the length is the square root
        // of 2.2² + 1², about 2.417.
        AssertNear(new Vector3(0.9f, 2, 0), strip.position);
        Assert.Equal((90f, 2.417f), (MathF.Round(strip.eulerAngles.y), MathF.Round(strip.localScale.z, 3)));
        AssertNear(new Vector3(4, 1, 0.5f), platforms[1].strip.transform.position);
        // The last platform has no next one, so its strip is hidden.
        Assert.False(platforms[2].strip.activeSelf);
        Assert.Equal(new[] { 90f, 270f }, platforms.Take(2).Select(p => MathF.Round(p.landing.transform.eulerAngles.y)));

        // With platform 1 moved to (0, 1, 4), resetting platform 1 alone is expected to turn
        // platform 0's strip to 0°.
        props[1].p->position = new Vector3(0, 1, 4);
        platforms[1].resetVisualisation(false);
        Assert.Equal((0f, 270f), (MathF.Round(strip.eulerAngles.y), MathF.Round(platforms[2].landing.transform.eulerAngles.y)));

        props[1].p->position = new Vector3(4, 1, 0);
        // Update at tick instanceID + 1 leaves the strip at 0° although platform 1 moved back,
        // while Update 11 ticks later redraws it to 90°.
        world.data.currentTick = (ulong)platforms[0].gameObject.GetInstanceID() + 1;
        platforms[0].Update();
        Assert.Equal(0f, MathF.Round(strip.eulerAngles.y));
        world.data.currentTick += 11;
        platforms[0].Update();
        Assert.Equal(90f, MathF.Round(strip.eulerAngles.y));
    }

    [Fact]
    public void BioVatAndCauldronTooltipsShowWhetherTheirNeedIsMetAfterATick()
    {
        var bioVat = add<BioVatBehaviour>();
        var cauldron = add<CauldronBehaviour>();
        PropHandle bioVatProp = show(bioVat, BioVat, Vector3.zero);
        show(cauldron, Cauldron, new Vector3(5, 0, 0));
        // Only the vat is piped to something; the single Update sent to the systems holder is
        // expected to run a tick that meets the vat's need but not the cauldron's.
        world.connect(point(bioVatProp), point(world.createProp(IntermediatePipeSphere, new Vector3(2, 0, 0), Vector3.zero)));
        Assert.True(bioVat.GetHandle().p == bioVatProp.p);
        systems.gameObject.SendMessage("Update");
        foreach (var (behaviour, met) in new (PropBehaviour, bool)[] { (bioVat, true), (cauldron, false) })
        {
            TooltipElement tooltip = behaviour.createTooltip();
            behaviour.updateTooltip(tooltip);
            StatusElement status = tooltip.Q<StatusElement>("satisfied"), need = tooltip.Q<StatusElement>("fluidNeed");
            Assert.Equal((met ? "Active" : "Inactive", met), (status.status, status.correct));
            Assert.Equal(("Needs fluid", met ? "Met" : "Not met", met), (need.label, need.status, need.correct));
        }
    }

    [Fact]
    public void BrokenPipeShowsOnlyThePipeOfItsMeshIndex()
    {
        var pipe = add<BrokenPipeBehaviour>();
        pipe.pipeObjects = new[] { new GameObject(), new GameObject(), new GameObject() };
        PropHandle handle = world.createProp(BrokenPipe, Vector3.zero, Vector3.zero);
        // Mesh index 1 should leave only the second pipe object active.
        handle.p->data.junk.meshIndex = 1;
        systems.syncer.propSyncer.register(pipe, handle);
        Assert.Equal(new[] { false, true, false }, pipe.pipeObjects.Select(o => o.activeSelf));
    }

    [Fact]
    public void CollectablesAndLootStandAtTheirProps()
    {
        PropBehaviour[] loot = { add<CollectableCarbineBehaviour>(), add<CollectableDroneBehavior>(), add<CollectableComponentBehavior>(), add<CanisterRackBehavior>(), add<BoxCrateBehavior>() };
        Assert.Equal(new[] { CollectableCarbine, CollectableDrone, CollectableComponent, CanisterRack, BoxCrate }, loot.Select(l => l.prototypeId));
        for (int i = 0; i < loot.Length; i++)
        {
            // tryGet should map each returned handle back to its behaviour, whose transform stands
            // at (i, 1, 2).
            Assert.Same(loot[i], systems.syncer.propSyncer.tryGet(show(loot[i], loot[i].prototypeId, new Vector3(i, 1, 2))));
            AssertNear(new Vector3(i, 1, 2), loot[i].transform.position);
        }
    }
}

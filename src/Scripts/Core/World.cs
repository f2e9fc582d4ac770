/*
 * Keeps the simulation state in unmanaged memory. Props sit in one fixed block of slabs; each prop
 * owns its own array of nodes, and each node owns an array of connection points that record their
 * prop by slab index. Handles are bare pointers into this memory. connect links two points in both
 * directions and records the pair. tick advances the tick counter and recomputes every node's
 * satisfied flag from those links. PropSyncer maps a prop's address to the Unity behaviour that
 * shows it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public struct SlabHeader
{
    public bool allocated;
}

// One block of native memory: what it holds keeps its address while the world lives.
public unsafe class Slabs<T> where T : unmanaged
{
    const int capacity = 4096;
    /// <summary>
    /// AllocZeroed makes every unused slab start with allocated false, zero counts and null
    /// pointers.
    /// </summary>
    readonly T* block = (T*)NativeMemory.AllocZeroed(capacity, (nuint)sizeof(T));
    public int size;

    public T* get(int i) => this.block + i;

    public T* add()
    {
        // The block holds 4096 props; the next add throws through SUtil.ReleaseAssert instead of
        // writing past the end.
        SUtil.ReleaseAssert(this.size < capacity, "No room for another slab");
        // Returns the slot at the old size and then increments size, so props get indices 0, 1, 2
        // and so on in creation order.
        return this.block + this.size++;
    }
}

public class SlabAllocator<T> where T : unmanaged
{
    public readonly Slabs<T> slabs = new();
}

public unsafe struct PropHandle
{
    public Prop* p;
}

public unsafe struct NodeHandle
{
    public Node* p;
}

public unsafe struct ConnectionPointHandle
{
    public ConnectionPoint* p;
}

public struct ConnectionPair
{
    public ConnectionPointHandle a;
    public ConnectionPointHandle b;
}

public struct PlatformData
{
    public PropHandle next;
    public PropHandle previous;
}

public struct JunkData
{
    public int meshIndex;
}

/// <summary>
/// Both members start at offset 0 and share the same bytes, so a prop holds one or the other;
/// writing junk.meshIndex overwrites the first bytes of platform.next.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
public struct PropData
{
    [FieldOffset(0)] public PlatformData platform;
    [FieldOffset(0)] public JunkData junk;
}

public unsafe struct Prop
{
    public SlabHeader slabHeader;
    public PropPrototypeId prototypeId;
    public Vector3 position;
    public Vector3 eulerRotation;
    public int nodeCount;
    public Node* nodes;
    public PropData data;

    public NodeHandle getNode(int j) => new NodeHandle { p = this.nodes + j };
}

public unsafe struct Node
{
    public int connectionPointCount;
    public ConnectionPoint* connectionPoints;
    public bool satisfied;

    public ConnectionPointHandle getConnectionPoint(int k) => new ConnectionPointHandle { p = this.connectionPoints + k };
}

public unsafe struct ConnectionPoint
{
    public ConnectionPoint* connectedTo;
    /// <summary>
    /// The slab index of the owning prop, set by createProp, so the point can find the prop's
    /// current position and rotation.
    /// </summary>
    public int propIndex;
    public Vector3 offset;

    public Vector3 getPosition(World world)
    {
        Prop* prop = world.props.slabs.get(this.propIndex);
        // The offset is rotated by the prop's Euler angles and then added to its position; for
        // example, offset (1,0,0) on a prop at (5,0,0) turned 90° about y gives about (5,0,-1).
        return prop->position + Quaternion.Euler(prop->eulerRotation) * this.offset;
    }
}

public unsafe class World
{
    public readonly WorldData data = new();
    public readonly SlabAllocator<Prop> props = new();
    public readonly List<ConnectionPair> directedConnections = new();

    public Prop* tryGet(PropHandle handle, PropPrototypeId prototypeId)
    {
        Prop* prop = handle.p;
        // Gives null unless the handle points at an allocated slab of the expected prototype, so
        // callers can check what kind of prop a handle refers to.
        return prop != null && prop->slabHeader.allocated && prop->prototypeId == prototypeId ? prop : null;
    }

    public PropHandle createProp(PropPrototypeId prototypeId, Vector3 position, Vector3 eulerRotation)
    {
        // Each inner array is one node, and each Vector3 in it is the offset of one connection
        // point.
        Vector3[][] nodes = PropPrototypes.instance[prototypeId].nodes;
        // Read before add, because add returns the slot at exactly this index.
        int propIndex = this.props.slabs.size;
        Prop* prop = this.props.slabs.add();
        *prop = new Prop { slabHeader = new SlabHeader { allocated = true }, prototypeId = prototypeId, position = position, eulerRotation = eulerRotation, nodeCount = nodes.Length };
        // Set after the whole-struct write above, since that write leaves nodes null.
        prop->nodes = (Node*)NativeMemory.AllocZeroed((nuint)nodes.Length, (nuint)sizeof(Node));
        for (int j = 0; j < nodes.Length; j++)
        {
            Node* node = prop->nodes + j;
            *node = new Node { connectionPointCount = nodes[j].Length, connectionPoints = (ConnectionPoint*)NativeMemory.AllocZeroed((nuint)nodes[j].Length, (nuint)sizeof(ConnectionPoint)) };
            for (int k = 0; k < nodes[j].Length; k++)
            {
                node->connectionPoints[k] = new ConnectionPoint { propIndex = propIndex, offset = nodes[j][k] };
            }
        }
        return new PropHandle { p = prop };
    }

    public void connect(ConnectionPointHandle a, ConnectionPointHandle b)
    {
        // Each end points at the other; directedConnections keeps the pair in the order given.
        a.p->connectedTo = b.p;
        b.p->connectedTo = a.p;
        this.directedConnections.Add(new ConnectionPair { a = a, b = b });
    }

    // A node is satisfied while one of its connection points is connected.
    public void tick()
    {
        this.data.currentTick++;
        for (int i = 0; i < this.props.slabs.size; i++)
        {
            Prop* prop = this.props.slabs.get(i);
            for (int j = 0; j < prop->nodeCount; j++)
            {
                Node* node = prop->getNode(j).p;
                // Cleared and then ORed over the points, so a node with no connection points stays
                // unsatisfied.
                node->satisfied = false;
                for (int k = 0; k < node->connectionPointCount; k++)
                {
                    node->satisfied |= node->getConnectionPoint(k).p->connectedTo != null;
                }
            }
        }
    }
}

public class WorldData
{
    public readonly ResearchData researchData = new();
    public readonly Inventory inventory = new();
    public ulong currentTick;
}

public class ResearchData
{
    public readonly HashSet<ResearchId> unlocked = new() { ResearchId.Base };

    public bool getUnlocked(ResearchId id) => this.unlocked.Contains(id);
}

public class Inventory
{
    public readonly Dictionary<InventoryItemPrototypeId, int> counts = new();

    public int getCount(InventoryItemPrototypeId id) => this.counts.GetValueOrDefault(id);
}

public class Syncer
{
    public readonly PropSyncer propSyncer = new();
}

public unsafe class PropSyncer
{
    /// <summary>
    /// Keyed by the prop's native address, which does not change, so every handle to the same prop
    /// finds the same behaviour.
    /// </summary>
    readonly Dictionary<IntPtr, PropBehaviour> behaviours = new();

    public void register(PropBehaviour behaviour, PropHandle handle)
    {
        behaviour.propHandle = handle;
        // A second register for the same prop replaces the first behaviour in the map.
        this.behaviours[(IntPtr)handle.p] = behaviour;
        behaviour.resetVisualisation(true);
    }

    /// <summary>
    /// Gives null when no behaviour is registered for that prop.
    /// </summary>
    public PropBehaviour tryGet(PropHandle handle) => this.behaviours.GetValueOrDefault((IntPtr)handle.p);
}

public static class SUtil
{
    public static void ReleaseAssert(bool condition, string message)
    {
        if (!condition)
        {
            throw new Exception(message);
        }
    }
}

public class RaycastHitComparer : IComparer<RaycastHit>
{
    /// <summary>
    /// Sorting with this puts the nearest hit first.
    /// </summary>
    public int Compare(RaycastHit a, RaycastHit b) => a.distance.CompareTo(b.distance);
}

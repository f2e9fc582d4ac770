/*
 * Base for the test classes: its constructor clears the shared scene and adds a fresh SystemHolder
 * whose world every test uses. Helpers make components, create a prop and register it with a
 * behaviour, reach a prop's first connection point, and compare vectors within a tolerance.
 */
using UnityEngine;
using Xunit;

// The tests share the stand-in's one scene, so they run one at a time, each from an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Scene
{
    protected readonly SystemHolder systems;
    protected World world => systems.world;

    public Scene()
    {
        GameObject.scene.Clear();
        systems = add<SystemHolder>();
    }

    protected static T add<T>() where T : Component, new() => new GameObject().AddComponent<T>();

    protected PropHandle show(PropBehaviour behaviour, PropPrototypeId id, Vector3 position)
    {
        PropHandle handle = world.createProp(id, position, Vector3.zero);
        systems.syncer.propSyncer.register(behaviour, handle);
        return handle;
    }

    /// <summary>
    /// The first connection point of the prop's first node.
    /// </summary>
    protected static unsafe ConnectionPointHandle point(PropHandle prop) => prop.p->getNode(0).p->getConnectionPoint(0);

    /// <summary>
    /// Passes when the two vectors lie less than 0.001 apart.
    /// </summary>
    protected static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"expected {expected}, got {actual}");
}

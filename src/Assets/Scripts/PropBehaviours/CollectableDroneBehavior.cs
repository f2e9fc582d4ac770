/*
 * Binds the CollectableDrone prototype to the MultiPartCollectable base, which supplies all
 * behaviour.
 */
using UnityEngine;

public class CollectableDroneBehavior : MultiPartCollectable
{
    public CollectableDroneBehavior() : base(PropPrototypeId.CollectableDrone)
    {

    }
}

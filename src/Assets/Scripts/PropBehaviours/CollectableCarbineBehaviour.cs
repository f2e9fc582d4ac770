/*
 * Binds the CollectableCarbine prototype to the MultiPartCollectable base, which supplies all
 * behaviour.
 */
using UnityEngine;

public class CollectableCarbineBehaviour : MultiPartCollectable
{
    public CollectableCarbineBehaviour() : base(PropPrototypeId.CollectableCarbine)
    {

    }
}

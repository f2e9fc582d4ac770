/*
 * On each visualisation reset, shows only the pipe object whose index equals the prop's stored
 * junk meshIndex and hides the rest; an index outside the array hides all of them.
 */
using UnityEngine;

public class BrokenPipeBehaviour : PropBehaviour
{
    public BrokenPipeBehaviour() : base(PropPrototypeId.BrokenPipe)
    {

    }

    public GameObject[] pipeObjects;
    public int meshIndex;

    public override unsafe void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        var prop = SystemHolder.instance.world.tryGet(this.propHandle, PropPrototypeId.BrokenPipe);
        for (int i = 0; i < pipeObjects.Length; i ++)
        {
            pipeObjects[i].SetActive(prop->data.junk.meshIndex == i);
        }
    }
}

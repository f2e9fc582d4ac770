/*
 * Gives a world prop its view in the scene: a PropBehaviour keeps a raw handle into the world's
 * native prop memory, copies that prop's position and rotation onto its transform, and builds
 * tooltip rows that it fills later from the prop's state. The fluid rows work as a pair, because
 * updateFluidOnlyNeedTooltip looks up by name the row that addFluidOnlyNeedTooltip added. The four
 * subclasses only pass their prototype id to the base constructor.
 */
using UnityEngine;

public class PropBehaviour : MonoBehaviour
{
    public readonly PropPrototypeId prototypeId;
    public PropHandle propHandle;

    public PropBehaviour(PropPrototypeId prototypeId)
    {
        this.prototypeId = prototypeId;
    }

    public virtual unsafe void resetVisualisation(bool isNewlyCreated)
    {
        // Reads through the raw handle, so propHandle must be set first, as PropSyncer.register
        // does just before it calls this.
        this.transform.position = this.propHandle.p->position;
        this.transform.eulerAngles = this.propHandle.p->eulerRotation;
    }

    public virtual TooltipElement createTooltip()
    {
        return new TooltipElement { title = this.prototypeId.ToString() };
    }

    public virtual void updateTooltip(TooltipElement tooltip)
    {
    }

    public void addActiveStatusTooltip(TooltipElement tooltip)
    {
        tooltip.addLine("satisfied", "Status", "");
    }

    public void addFluidOnlyNeedTooltip(TooltipElement tooltip, bool required)
    {
        tooltip.addLine("fluidNeed", required ? "Needs fluid" : "Takes fluid", "");
    }

    public unsafe void updateFluidOnlyNeedTooltip(TooltipElement tooltip)
    {
        // Only node 0 is read, so the prop needs at least one node; this is the flag that
        // World.tick recomputes.
        bool met = this.propHandle.p->getNode(0).p->satisfied;
        StatusElement line = tooltip.Q<StatusElement>("fluidNeed", null);
        line.status = met ? "Met" : "Not met";
        line.SetCorrectness(met);
    }
}

public interface IAmMovable
{
    PropHandle GetHandle();
    GameObject GetGameObject();
}

public class MultiPartCollectable : PropBehaviour
{
    public MultiPartCollectable(PropPrototypeId prototypeId) : base(prototypeId)
    {
    }
}

public class CollectableItemBehavior : PropBehaviour
{
    public CollectableItemBehavior(PropPrototypeId prototypeId) : base(prototypeId)
    {
    }
}

public class RefreshableLootBehavior : PropBehaviour
{
    public RefreshableLootBehavior(PropPrototypeId prototypeId) : base(prototypeId)
    {
    }
}

public class OpenableBehavior : PropBehaviour
{
    public OpenableBehavior(PropPrototypeId prototypeId) : base(prototypeId)
    {
    }
}

/*
 * Movable BioVat prop whose tooltip shows its fluid need and whether it is currently active.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class BioVatBehaviour : PropBehaviour, IAmMovable, TooltipProvider
{
    public BioVatBehaviour() : base(PropPrototypeId.BioVat)
    {
    }

    public PropHandle GetHandle()
    {
        return this.propHandle;
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    public override TooltipElement createTooltip()
    {
        TooltipElement result = base.createTooltip();
        this.addActiveStatusTooltip(result);
        this.addFluidOnlyNeedTooltip(result, true);
        return result;
    }

    public unsafe override void updateTooltip(TooltipElement tooltip)
    {
        base.updateTooltip(tooltip);
        this.updateFluidOnlyNeedTooltip(tooltip);
        // Reads node 0's satisfied flag and shows it as Active or Inactive with matching
        // correctness, so the tooltip must contain an element named satisfied.
        Node* node = this.propHandle.p->getNode(0).p;
        tooltip.Q<StatusElement>("satisfied", null).status = (node->satisfied ? "Active" : "Inactive");
        tooltip.Q<StatusElement>("satisfied", null).SetCorrectness(node->satisfied);
    }
}

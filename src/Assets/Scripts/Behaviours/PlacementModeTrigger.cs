/*
 * Clickable trigger that starts placement of one prop prototype once its research is unlocked and
 * enough Obtainium is held. Update computes a three-way state each frame, and SetState shows the
 * one matching object out of three optional ones. Interact hands the prototype to the
 * ObjectPlacerInteraction and switches to that mode.
 */
using UnityEngine;

public class PlacementModeTrigger : MonoBehaviour, IInteractable, TooltipProvider
{
    public ResearchId enablingResearch = ResearchId.Base;
    public PropPrototypeId whatToPlace;
    public GameObject availableObject;
    public GameObject lockedObject;
    public GameObject cantAffordGameObject;

    /// <summary>
    /// 0 means locked, 1 means unlocked but short of Obtainium, and 2 means affordable; the -1 set
    /// on enable matches none of these and hides all three objects.
    /// </summary>
    public int lastState;

    void OnEnable()
    {
        this.SetState(-1, true);
    }

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage)
    {
        text = "Start Placing";
        WorldData save = SystemHolder.instance.world.data;
        // Enabled only when the research is unlocked and the Obtainium count is strictly greater
        // than the craft cost.
        actionEnabled = save.researchData.getUnlocked(this.enablingResearch) && save.inventory.getCount(InventoryItemPrototypeId.Obtainium) > PropPrototypes.instance[this.whatToPlace].craftCost;
        errorMessage = "";
    }

    public void Interact(InteractionMode interactionMode)
    {
        // The placer's fields are set before SkipToMode so that the mode starts with the chosen
        // prototype.
        var objectPlacer = GameObject.FindObjectOfType<ObjectPlacerInteraction>();
        objectPlacer.cameFromSuperTool = true;
        objectPlacer.currentlyPlacing = this.whatToPlace;
        GameObject.FindObjectOfType<InteractionModeSelector>().SkipToMode(objectPlacer);
    }

    public bool IsInteractable(InteractionMode interactionMode)
    {
        WorldData save = SystemHolder.instance.world.data;
        return save.researchData.getUnlocked(this.enablingResearch) && save.inventory.getCount(InventoryItemPrototypeId.Obtainium) > PropPrototypes.instance[this.whatToPlace].craftCost;
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    void Update()
    {
        World world = SystemHolder.instance.world;
        int craftCost = PropPrototypes.instance[this.whatToPlace].craftCost;
        // With a craft cost of 10: locked research gives 0, unlocked with 9 Obtainium gives 1, and
        // unlocked with 10 or more gives 2.
        int state = !world.data.researchData.getUnlocked(this.enablingResearch) ? 0 : (world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium) >= craftCost? 2 : 1);
        this.SetState(state);
    }

    void SetState(int newState, bool force = false)
    {
        if(this.lastState != newState || force)
        {
            this.lastState = newState;
        }

        // Each object is optional; a null one is skipped and the others still update.
        if(this.availableObject != null)
        {
            this.availableObject.SetActive(newState == 2);
        }

        if(this.cantAffordGameObject != null)
        {
            this.cantAffordGameObject.SetActive(newState == 1);
        }

        if(this.lockedObject != null)
        {
            this.lockedObject.SetActive(newState == 0);
        }
    }

    public TooltipElement createTooltip()
    {
        var tooltip = new TooltipElement();

        PropPrototypes.AddPropTooltipWithCostAndTech(tooltip, this.whatToPlace, this.enablingResearch, PropPrototypes.instance[this.whatToPlace].craftCost);
        return tooltip;
    }

    public void updateTooltip(TooltipElement tooltip)
    {
    }
}

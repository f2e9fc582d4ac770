/*
 * Interaction modes are components that InteractionModeSelector switches on and off while it keeps
 * one current mode. SkipToMode ignores a mode whose required research is still locked. Otherwise
 * it deactivates the old mode before it activates the new one. The base class activates and
 * deactivates a mode only by toggling its enabled flag.
 */
using UnityEngine;

public abstract class InteractionMode : MonoBehaviour
{
    public virtual ResearchId requiredResearch => ResearchId.Base;

    public abstract string GetUIID();

    public abstract string GetEnglishName();

    public virtual void ActivateMode()
    {
        this.enabled = true;
    }

    public virtual void DeactivateMode()
    {
        this.enabled = false;
    }
}

public class InteractionModeSelector : MonoBehaviour
{
    public InteractionMode currentMode;

    public void SkipToMode(InteractionMode mode)
    {
        // Needs SystemHolder.instance and its world, which SystemHolder.Awake creates; a locked
        // mode leaves the current mode active.
        if (!SystemHolder.instance.world.data.researchData.getUnlocked(mode.requiredResearch))
        {
            return;
        }
        // Null on first use, when no mode has been set yet.
        if (this.currentMode != null)
        {
            this.currentMode.DeactivateMode();
        }
        this.currentMode = mode;
        mode.ActivateMode();
    }
}

public class ObjectPlacerInteraction : InteractionMode
{
    public bool cameFromSuperTool;
    public PropPrototypeId currentlyPlacing;

    public override string GetUIID()
    {
        return "object-placer-mode";
    }

    public override string GetEnglishName()
    {
        return "Placing " + this.currentlyPlacing;
    }
}

public interface IInteractable
{
    void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage);
    void Interact(InteractionMode interactionMode);
    bool IsInteractable(InteractionMode interactionMode);
    GameObject GetGameObject();
}

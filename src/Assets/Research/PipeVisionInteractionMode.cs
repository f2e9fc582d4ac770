/*
 * Interaction mode that turns the PipeVision overlay on when activated and off when deactivated,
 * after the base class's own handling.
 */
using UnityEngine;


public class PipeVisionInteractionMode : InteractionMode
{
    public override string GetUIID()
    {
        return "pipevision-mode";
    }

    public override string GetEnglishName()
    {
        return "Pipe-Vision mode";
    }

    public override ResearchId requiredResearch => ResearchId.Base;


    public override void ActivateMode()
    {
        base.ActivateMode();
        // Inactive objects are included, so the PipeVision is found even while its GameObject is
        // inactive.
        var pipeVision = GameObject.FindFirstObjectByType<PipeVision>(FindObjectsInactive.Include);
        pipeVision.enabled = true;
    }

    public override void DeactivateMode()
    {
        base.DeactivateMode();
        var pipeVision = GameObject.FindFirstObjectByType<PipeVision>(FindObjectsInactive.Include);
        pipeVision.enabled = false;
    }
}

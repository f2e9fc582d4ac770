/*
 * Checks that a placement trigger switches to the object placer with its prop and builds a
 * cost-and-research tooltip. It also checks that Update shows exactly one of its locked,
 * can't-afford and available objects, enabling the "Start Placing" verb only when the prop is
 * available.
 */
using UnityEngine;
using Xunit;
using static PropPrototypeId;

public class TriggerTests : Scene
{
    readonly PlacementModeTrigger trigger;

    /// <summary>
    /// The base constructor runs first, so each test's trigger is made in a freshly cleared scene.
    /// </summary>
    public TriggerTests() => trigger = add<PlacementModeTrigger>();

    [Fact]
    public void InteractPlacesTheTriggersPropFromTheSuperTool()
    {
        var selector = add<InteractionModeSelector>();
        var placer = add<ObjectPlacerInteraction>();
        trigger.whatToPlace = BioVat;
        trigger.Interact(null);
        Assert.Equal((placer, BioVat, true), (selector.currentMode, placer.currentlyPlacing, placer.cameFromSuperTool));
        TooltipElement tooltip = trigger.createTooltip();
        Assert.Equal(("BioVat", "50 Obtainium", "Base"), (tooltip.title, tooltip.Q<StatusElement>("cost").status, tooltip.Q<StatusElement>("research").status));
    }

    /// <summary>
    /// Cases: Biology research is expected to be locked; 20 Obtainium is below the BioVat's cost of
    /// 50; 100 with Base research makes it available.
    /// </summary>
    [Theory]
    [InlineData(ResearchId.Biology, 100, 0, false)]
    [InlineData(ResearchId.Base, 20, 1, false)]
    [InlineData(ResearchId.Base, 100, 2, true)]
    public void UpdateShowsLockedCantAffordOrAvailable(ResearchId research, int obtainium, int state, bool verbEnabled)
    {
        (trigger.lockedObject, trigger.cantAffordGameObject, trigger.availableObject) = (new GameObject(), new GameObject(), new GameObject());
        (trigger.whatToPlace, trigger.enablingResearch) = (BioVat, research);
        world.data.inventory.counts[InventoryItemPrototypeId.Obtainium] = obtainium;
        trigger.gameObject.SendMessage("Update");
        Assert.Equal(new[] { state == 0, state == 1, state == 2 }, new[] { trigger.lockedObject.activeSelf, trigger.cantAffordGameObject.activeSelf, trigger.availableObject.activeSelf });
        trigger.GetPrimaryVerb(out string text, out bool actionEnabled, out _);
        Assert.Equal(("Start Placing", verbEnabled), (text, actionEnabled));
    }
}

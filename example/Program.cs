// Plays the engine's part for one small scene: makes what a scene would hold, runs frames,
// plays the player's part and prints what each script gave back.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using static PlacementTargetProvider;
using static PropPrototypeId;

// Makes a new GameObject with the given name and attaches a T; the name is what shown prints
// later.
T add<T>(string name = "") where T : Component, new() => new GameObject(name).AddComponent<T>();
var systems = add<SystemHolder>();
World world = systems.world;
// 60 Obtainium is more than the BioVat's craft cost of 50 in PropPrototypes.
world.data.inventory.counts[InventoryItemPrototypeId.Obtainium] = 60;
// setup runs before register, so parts such as a platform's strip and landing already exist when
// the behaviour is handed its prop, which is made at (x, y, 9) with no rotation.
T show<T>(float x, float y = 0, Action<T> setup = null) where T : PropBehaviour, new()
{
    var behaviour = add<T>();
    setup?.Invoke(behaviour);
    systems.syncer.propSyncer.register(behaviour, world.createProp(behaviour.prototypeId, new Vector3(x, y, 9), Vector3.zero));
    return behaviour;
}
void say(string text) => Console.WriteLine(text);
// Lists the names of only the active objects, joined by spaces.
string shown(params GameObject[] objects) => string.Join(" ", objects.Where(o => o.activeSelf).Select(o => o.name));

var camera = add<Camera>();
var pipeVision = camera.gameObject.AddComponent<PipeVision>();
pipeVision.enabled = false;
var selector = add<InteractionModeSelector>();
// The trigger places BioVats; it is given can't-afford and available objects but no locked object.
var trigger = add<PlacementModeTrigger>();
(trigger.whatToPlace, trigger.cantAffordGameObject, trigger.availableObject) = (BioVat, new GameObject("can't-afford"), new GameObject("available"));
add<ObjectPlacerInteraction>();
Action<PlatformBehaviour> parts = b => (b.strip, b.landing) = (new GameObject(), new GameObject());
// Two platforms, at (0, 2, 9) and (4, 1, 9).
PlatformBehaviour[] platforms = { show(0, 2, parts), show(4, 1, parts) };
PropBehaviour[] vats = { show<BioVatBehaviour>(-4), show<CauldronBehaviour>(8) };
var brokenPipe = show<BrokenPipeBehaviour>(0, 0, b => b.pipeObjects = new[] { new GameObject("0"), new GameObject("1"), new GameObject("2") });
// The platforms are linked and the pipe's mesh index set after registration, so resetVisualisation
// is called below for platform 1 and the broken pipe.
unsafe
{
    (platforms[0].propHandle.p->data.platform.next, platforms[1].propHandle.p->data.platform.previous) = (platforms[1].propHandle, platforms[0].propHandle);
    brokenPipe.propHandle.p->data.junk.meshIndex = 2;
    // Pipes the vat's first connection point to a new pipe sphere; the cauldron stays connected to
    // nothing.
    world.connect(vats[0].propHandle.p->getNode(0).p->getConnectionPoint(0), world.createProp(IntermediatePipeSphere, Vector3.zero, Vector3.zero).p->getNode(0).p->getConnectionPoint(0));
}
platforms[1].resetVisualisation(false);
brokenPipe.resetVisualisation(false);
PropBehaviour[] loot = { show<CollectableCarbineBehaviour>(1), show<CollectableDroneBehavior>(2), show<CollectableComponentBehavior>(3), show<CanisterRackBehavior>(4), show<BoxCrateBehavior>(5) };
// The line's end object also carries a plain PlacementTargetProvider, read again below.
var line = add<PlacementOnLineProvider>();
(line.start, line.end) = (new GameObject().transform, add<PlacementTargetProvider>().transform);
// The line runs from the origin to (10, 0, 0), so (4, 3, 0) projects to (4, 0, 0) and (14, 0, 0)
// is held at the end, (10, 0, 0).
line.end.position = new Vector3(10, 0, 0);
var midpoint = add<PlaceablePipeMidpoint>("midpoint");
midpoint.gameObject.AddComponent<SphereCollider>();
// The near sphere sits 0.8 from the midpoint's own sphere; both have the default radius 0.5.
add<SphereCollider>("near").transform.position = new Vector3(0.8f, 0, 0);
var spawner = add<PrefabSpawner>();
// Generate keeps only the first child and adds two copies of the rock.
new[] { "first", "old" }.ToList().ForEach(name => new GameObject(name).transform.parent = spawner.transform);
(spawner.prefabs, spawner.quantityOfEach) = (new[] { new GameObject("rock") }, 2);
var document = add<ScreenUIHolder>().gameObject.AddComponent<UIDocument>();
var hud = add<PlayerHudController>();

// Each of the twelve frames sends Update to every object in the scene; ToList copies the scene
// first, so objects added during an Update don't change the list being walked.
for (int frame = 0; frame < 12; frame++)
{
    GameObject.scene.ToList().ForEach(o => o.SendMessage("Update"));
}
selector.SkipToMode(add<PipeVisionInteractionMode>());
camera.Render();
// Each vertex is nine 4-byte values, so the byte length over 36 is the vertex count.
say($"Pipe-Vision {pipeVision.enabled} drew: {string.Join(", ", camera.drawn.Select(d => d is DrawnMesh m ? m.vertices.Length / 36 + " vertices" : d))}");
trigger.GetPrimaryVerb(out string verb, out bool verbEnabled, out _);
say($"Trigger shows {shown(trigger.cantAffordGameObject, trigger.availableObject)}; {verb} {verbEnabled}; costs {trigger.createTooltip().Q<StatusElement>("cost").status}");
trigger.Interact(null);
camera.Render();
// drawn keeps every Render, so its count here still includes the pipe-vision draws.
say($"Now {selector.currentMode.GetEnglishName()}; Pipe-Vision {pipeVision.enabled}, drawn {camera.drawn.Count}");
say($"Strip at {platforms[0].strip.transform.position}, {platforms[0].strip.transform.localScale.z:0.##} long; landing at {platforms[0].landing.transform.eulerAngles.y}°; last strip {platforms[1].strip.activeSelf}");
foreach (PropBehaviour vat in vats)
{
    TooltipElement tooltip = vat.createTooltip();
    vat.updateTooltip(tooltip);
    // The handle comes through IAmMovable, and the syncer should map it back to the same vat.
    say($"{tooltip.title}: {tooltip.Q<StatusElement>("satisfied").status}, fluid {tooltip.Q<StatusElement>("fluidNeed").status}; handle ok {systems.syncer.propSyncer.tryGet(((IAmMovable)vat).GetHandle()) == vat}");
}
say($"Broken pipe shows pipe {shown(brokenPipe.pipeObjects)}");
say($"{string.Join(", ", loot.Select(l => $"{l.prototypeId} at {l.transform.position}"))}");
say($"On the line {line.GetPlacementPosition(new Vector3(4, 3, 0))} {line.GetPlacementPosition(new Vector3(14, 0, 0))}; plain {line.end.GetComponent<PlacementTargetProvider>().GetPlacementPosition(new Vector3(1, 2, 3))}; buildings allowed {line.CanNeededBePlacedHere(PlacementTypes.Buildings)}");
say($"Midpoint collides with {string.Join(" ", midpoint.GetColliding().Select(c => c.gameObject.name))}");
spawner.Generate();
say($"Spawner holds {shown(Enumerable.Range(0, spawner.transform.childCount).Select(i => spawner.transform.GetChild(i).gameObject).ToArray())}");
// True when the HUD holds the very same root element as the screen's document.
say($"HUD root is the screen's {hud.rootVisualElement == document.rootVisualElement}");

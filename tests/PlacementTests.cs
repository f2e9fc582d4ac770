/*
 * Checks placement targets and placeables: a line provider pulls a point onto its segment while a
 * plain provider returns it unchanged, a type check passes only when the asked types share a flag
 * with the allowed ones, a pipe midpoint lists the spheres overlapping it, a spawner replaces all
 * but its first child with copies of its prefabs, and the HUD takes the screen document's root.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;
using static PlacementTargetProvider;

public class PlacementTests : Scene
{
    [Fact]
    public void PlacementTargetsGiveTheirPlaceAndAllowedTypes()
    {
        var line = add<PlacementOnLineProvider>();
        (line.start, line.end) = (new GameObject().transform, new GameObject().transform);
        (line.start.position, line.end.position) = (new Vector3(0, 0, 2), new Vector3(10, 0, 2));
        // A point beside the segment projects onto it, keeping the line's z of 2; points before
        // the start or past the end are held at those ends.
        AssertNear(new Vector3(4, 0, 2), line.GetPlacementPosition(new Vector3(4, 3, 0)));
        AssertNear(new Vector3(0, 0, 2), line.GetPlacementPosition(new Vector3(-4, 0, 0)));
        AssertNear(new Vector3(10, 0, 2), line.GetPlacementPosition(new Vector3(14, 0, 0)));
        AssertNear(new Vector3(1, 2, 3), add<PlacementTargetProvider>().GetPlacementPosition(new Vector3(1, 2, 3)));

        line.AllowedPlacementTypes = PlacementTypes.Pipes;
        var placeable = add<PlaceableObject>();
        placeable.placedOn = PlacementTypes.Buildings;
        // Buildings alone is not among the line's Pipes, so it fails; with Pipes added the two
        // share a flag and it passes.
        Assert.Equal((false, true), (line.CanNeededBePlacedHere(placeable.placedOn), line.CanNeededBePlacedHere(placeable.placedOn | line.AllowedPlacementTypes)));
    }

    [Fact]
    public void PipeMidpointCollidesWithTheSpheresThatOverlapIt()
    {
        var midpoint = add<PlaceablePipeMidpoint>();
        // The offset centre puts this sphere at (5, 0, 1): the sphere at (5, 0.9, 1) is 0.9 from
        // it and is returned, while the one at (5, 0, -0.5) is 1.5 away and is not; the midpoint's
        // own sphere is returned too.
        var sphere = midpoint.gameObject.AddComponent<SphereCollider>();
        (sphere.center, midpoint.transform.position) = (new Vector3(0, 0, 1), new Vector3(5, 0, 0));
        var near = add<SphereCollider>();
        near.transform.position = new Vector3(5, 0.9f, 1);
        add<SphereCollider>().transform.position = new Vector3(5, 0, -0.5f);
        Assert.Equal(new Collider[] { sphere, near }, midpoint.GetColliding());
    }

    [Fact]
    public void PrefabSpawnerKeepsItsFirstChildAndAddsCopiesOfEachPrefab()
    {
        var spawner = add<PrefabSpawner>();
        foreach (string name in new[] { "first", "old", "old" })
        {
            // Both duplicate "old" children are removed, and two of each prefab are added in
            // prefab order.
            new GameObject(name).transform.parent = spawner.transform;
        }
        (spawner.prefabs, spawner.quantityOfEach) = (new[] { new GameObject("rock"), new GameObject("tree") }, 2);
        spawner.Generate();
        Assert.Equal(new[] { "first", "rock", "rock", "tree", "tree" }, Enumerable.Range(0, spawner.transform.childCount).Select(i => spawner.transform.GetChild(i).gameObject.name));
    }

    [Fact]
    public void HudTakesTheRootOfTheScreensDocument()
    {
        var document = add<ScreenUIHolder>().gameObject.AddComponent<UIDocument>();
        Assert.Same(document.rootVisualElement, add<PlayerHudController>().rootVisualElement);
    }
}

/*
 * Defines the ids for research, inventory items and props, and a table that gives each prop
 * prototype a footprint, a craft cost and the local positions of its connection points. Behaviours
 * and tooltips look a prototype up by its PropPrototypeId. AddPropTooltipWithCostAndTech fills a
 * tooltip from a prop id, a research id and a cost, writing named lines that callers later find by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ResearchId
{
    Base,
    Biology
}

public enum InventoryItemPrototypeId
{
    Obtainium
}

public enum PropPrototypeId
{
    IntermediatePipeSphere,
    Platform,
    BioVat,
    BrokenPipe,
    CanisterRack,
    Cauldron,
    CollectableComponent,
    BoxCrate,
    CollectableCarbine,
    CollectableDrone
}

public struct PropBounds
{
    public float xMin, xMax, yMin, yMax, zMin, zMax;
}

public class PropPrototype
{
    public PropBounds bounds;
    public int craftCost;
    public Vector3[][] nodes;

    /// <summary>
    /// The bounds are centred on x and z and rise from the ground: halfWidth 1 and height 2 give x
    /// and z from -1 to 1 and y from 0 to 2. Each inner array of nodes is one node and each vector
    /// in it the local offset of one connection point; the pipe sphere's single node has two
    /// points, both at its centre.
    /// </summary>
    public PropPrototype(float halfWidth, float height, int craftCost, params Vector3[][] nodes)
    {
        this.bounds = new PropBounds { xMin = -halfWidth, xMax = halfWidth, yMin = 0, yMax = height, zMin = -halfWidth, zMax = halfWidth };
        this.craftCost = craftCost;
        this.nodes = nodes;
    }
}

public static class PropPrototypes
{
    /// <summary>
    /// Prototypes passed no node arrays, such as Platform or BrokenPipe, get an empty nodes array.
    /// </summary>
    public static readonly Dictionary<PropPrototypeId, PropPrototype> instance = new()
    {
        [PropPrototypeId.IntermediatePipeSphere] = new(0.25f, 0.5f, 1, new[] { Vector3.zero, Vector3.zero }),
        [PropPrototypeId.Platform] = new(1, 0.2f, 10),
        [PropPrototypeId.BioVat] = new(1, 2, 50, new[] { new Vector3(1, 0.5f, 0) }),
        [PropPrototypeId.BrokenPipe] = new(0.5f, 0.5f, 0),
        [PropPrototypeId.CanisterRack] = new(1, 1.5f, 0),
        [PropPrototypeId.Cauldron] = new(0.75f, 1, 40, new[] { new Vector3(0.75f, 0.5f, 0) }),
        [PropPrototypeId.CollectableComponent] = new(0.25f, 0.25f, 0),
        [PropPrototypeId.BoxCrate] = new(0.5f, 1, 0),
        [PropPrototypeId.CollectableCarbine] = new(0.5f, 0.25f, 0),
        [PropPrototypeId.CollectableDrone] = new(0.5f, 0.5f, 0),
    };

    public static void AddPropTooltipWithCostAndTech(TooltipElement tooltip, PropPrototypeId prop, ResearchId research, int cost)
    {
        tooltip.title = prop.ToString();
        // The line names "cost" and "research" are what tooltip lookups search for, and the cost
        // reads, for a BioVat, "50 Obtainium".
        tooltip.addLine("cost", "Cost", cost + " Obtainium");
        tooltip.addLine("research", "Research", research.ToString());
    }
}

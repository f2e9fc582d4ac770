/*
 * Base component marking a surface as a placement target with a set of allowed placement types; by
 * default the placement position is the hit point unchanged.
 */
using System;
using UnityEngine;

public class PlacementTargetProvider : MonoBehaviour
{
    [Flags]
    public enum PlacementTypes
    {
        None = 0,
        Pipes = 1,
        Buildings = 2
    }

    public PlacementTypes AllowedPlacementTypes;

    void Awake()
    {

    }

    public virtual Vector3 GetPlacementPosition(Vector3 hitPoint)
    {
        return hitPoint;
    }

    public virtual Vector3 GetPlacementNormal(Vector3 hitPoint)
    {
        return hitPoint;
    }

    public bool CanNeededBePlacedHere(PlacementTypes needed)
    {
        // True if any requested bit is allowed: Allowed = Pipes with needed = Pipes|Buildings
        // gives 1 & 3 = 1, which is true.
        return (AllowedPlacementTypes & needed) != 0;
    }

}

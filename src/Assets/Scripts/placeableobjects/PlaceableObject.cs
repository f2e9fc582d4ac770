/*
 * Component holding placement data: a display name, the surface types it is placed on, and whether
 * it has been placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaceableObject : MonoBehaviour
{
   public string placeableName = "default object";
   public PlacementTargetProvider.PlacementTypes placedOn;

   private List<PlaceableObject> currentlyCollidingWith;

   public bool isPlaced;
}

/*
 * A PlaceableObject subtype with no members of its own.
 */
using UnityEngine;

public class PlaceableNodeBody : PlaceableObject
{

}

/*
 * Pipe midpoint with start and end connection bodies; GetColliding returns colliders overlapping
 * its sphere, which can include its own.
 */
using UnityEngine;

public class PlaceablePipeMidpoint : PlaceableNodeBody
{
   public ConnectionPointBody start;
   public ConnectionPointBody end;
   public Collider[] GetColliding()
   { 
       SphereCollider coll = this.GetComponent<SphereCollider>();
       return Physics.OverlapSphere(coll.transform.TransformPoint(coll.center), coll.radius);
   }
}

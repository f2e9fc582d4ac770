using UnityEngine;

public class PlaceablePipeMidpoint : PlaceableNodeBody
{
   public ConnectionPointBody start;
   public ConnectionPointBody end;
   public Collider[] GetColliding()
   { 
       SphereCollider coll = this.GetComponent<SphereCollider>();
       Collider[] colliderList = Physics.OverlapSphere(coll.transform.TransformPoint(coll.center), coll.radius);
       return colliderList;
   }
}

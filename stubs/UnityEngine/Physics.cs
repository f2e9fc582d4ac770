// A plain stand-in for the Unity engine, not the engine: physics over the SphereColliders of active objects.
using System;
using System.Linq;

namespace UnityEngine;

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);
}

public struct RaycastHit
{
    public Vector3 point;
    public float distance;
    public Collider collider;
}

public class Collider : Component
{
}

public class SphereCollider : Collider
{
    public Vector3 center;
    public float radius = 0.5f;
}

public static class Physics
{
    public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance)
    {
        int count = 0;
        foreach (SphereCollider sphere in Object.all<SphereCollider>(false))
        {
            Vector3 offset = ray.origin - sphere.transform.TransformPoint(sphere.center);
            float b = Vector3.Dot(offset, ray.direction);
            float distance = -b - MathF.Sqrt(b * b - Vector3.Dot(offset, offset) + sphere.radius * sphere.radius);
            if (distance >= 0 && distance <= maxDistance && count < results.Length)
            {
                results[count++] = new RaycastHit { point = ray.origin + ray.direction * distance, distance = distance, collider = sphere };
            }
        }
        return count;
    }

    public static Collider[] OverlapSphere(Vector3 position, float radius)
    {
        return Object.all<SphereCollider>(false).Where(s => Vector3.Distance(s.transform.TransformPoint(s.center), position) <= radius + s.radius).ToArray<Collider>();
    }
}

/*
 * Snaps placement to the segment from start to end by projecting the hit point onto it and
 * clamping to the ends.
 */
using UnityEngine;

public class PlacementOnLineProvider : PlacementTargetProvider
{
    public Transform start;
    public Transform end;

    public override Vector3 GetPlacementPosition(Vector3 hitPoint)
    {
        Vector3 direction = end.position - start.position;
        // Example: start (0,0,0), end (10,0,0) and hit (12,3,0) give 1.2, which clamps to 1, so
        // the result is end.
        float hitLineProgress = Vector3.Dot(hitPoint - start.position, direction) / Vector3.Dot(direction, direction);
        hitLineProgress = Mathf.Clamp01(hitLineProgress);
        return start.position + direction * hitLineProgress;
    }

}

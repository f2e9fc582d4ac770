/*
 * Keeps platform visuals in step with a chain of Platform props, each of which stores previous and
 * next handles. updateVisuals stretches the strip object from this platform toward the next one
 * and turns the landing to face the lower of its two neighbours. Update reruns it on a staggered
 * schedule. resetVisualisation reruns it for this platform and for both neighbours, whose visuals
 * depend on this platform's position.
 */
using System;
using UnityEngine;

public class PlatformBehaviour: PropBehaviour
{
    public GameObject strip;
    public GameObject landing;

    public PlatformBehaviour() : base(PropPrototypeId.Platform)
    {

    }

    public void Update()
    {
        ulong frequencyMod = 12;
        // Runs on one tick in 12, offset per object: an instance ID of 30 gives 30 % 12 = 6, so it
        // updates on frames whose tick is 6, 18, 30 and so on, which spreads platforms across
        // ticks.
        if ((ulong)gameObject.GetInstanceID() % frequencyMod != SystemHolder.instance.world.data.currentTick % frequencyMod) {
            return;
        }

        updateVisuals();
    }

    unsafe Prop* tryGetPlatform(PropHandle handle)
    {
        return SystemHolder.instance.world.tryGet(handle, PropPrototypeId.Platform);
    }

    public unsafe override void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);

        updateVisuals();

        // The neighbours are refreshed because the previous platform's strip and the next
        // platform's landing both use this platform's position.
        var me = tryGetPlatform(this.propHandle);
        var next = SystemHolder.instance.syncer.propSyncer.tryGet(me->data.platform.next) as PlatformBehaviour;
        var previous = SystemHolder.instance.syncer.propSyncer.tryGet(me->data.platform.previous) as PlatformBehaviour;

        if(next != null)
        {
            next.updateVisuals();
        }
        if(previous != null)
        {
            previous.updateVisuals();
        }
    }

    unsafe void updateVisuals()
    {
        // local function, sorry
        Prop* getLowerPlatform(Prop* u, Prop* v)
        {
            if (u == null) {
                return v;
            }
            if(v == null) {
                return u;
            }
            if (u->position.y < v->position.y) {
                return u;
            }
            return v;
        }

        Prop* me = null;
        Prop* next = null;
        Prop* previous = null;
        Prop* next_next = null;

        me = this.tryGetPlatform(this.propHandle);
        if (me != null)
        {
            previous = this.tryGetPlatform(me->data.platform.previous);
            next = this.tryGetPlatform(me->data.platform.next);
            if (next != null)
            {
                next_next = this.tryGetPlatform(next->data.platform.next);
            }
        }

        // Hide the strip if it has no next;
        if(me == null || next == null)
        {
            this.strip.SetActive(false);
        }

        // When neither neighbour exists there is nothing to orient; past this check at least one
        // of next and previous is non-null, and the assert below relies on that.
        if (me == null || (next == null && previous == null))
        {
            return;
        }

        Prop* lower = getLowerPlatform(next, previous);
        SUtil.ReleaseAssert(lower != null, "");

        // Update the vector strip
        if (next != null)
        {
            Prop* next_lower = getLowerPlatform(me, next_next);

            // meBack starts at the next platform and nextFront at this one; each is then pulled
            // toward the other along the horizontal direction between them.
            Vector3 meBack = next->position;
            Vector3 nextFront = me->position;
            float meCutOff = 0.5f;
            float nextCutOff = 0.5f;

            Vector3 meBackDirNorm = (me->position - meBack);
            meBackDirNorm.y = 0;
            meBackDirNorm.Normalize();
            Vector3 nextFrontDirNorm = (meBack - me->position);
            nextFrontDirNorm.y = 0;
            nextFrontDirNorm.Normalize();

            // Trim stip if there's a different height before or behind
            if (next_lower == me)
            {
                // Taken when next has no next, or when this platform is lower than the one after
                // next; the end at the next platform is then pulled in by 0.9 instead of 0.5.
                meCutOff = 0.9f;
            }
            if (lower == next)
            {
                // Taken when next is lower than previous or previous is missing; the end at this
                // platform is then pulled in by 0.9.
                nextCutOff = 0.9f;
            }
            // Example: this platform at (0,0,0) and next at (2,1,0) with both cut-offs at 0.5 give
            // nextFront (0.5,0,0) and meBack (1.5,1,0), a strip length of about 1.41.
            meBack += meBackDirNorm * meCutOff;
            nextFront += nextFrontDirNorm * nextCutOff;

            this.strip.SetActive(true);
            this.strip.transform.position = nextFront;
            this.strip.transform.LookAt(meBack);
            // The strip sits at nextFront, aims at meBack and is stretched along its local z to
            // the distance between them.
            this.strip.transform.localScale = new Vector3(1f, 1f, Vector3.Distance(nextFront, meBack));
        }

        // Only the yaw of this rotation is applied, so the landing turns horizontally toward the
        // lower neighbour and keeps its own pitch and roll.
        Quaternion rot = Quaternion.LookRotation(lower->position - me->position);
        Vector3 landingRotation = this.landing.transform.eulerAngles;
        landingRotation.y = rot.eulerAngles.y;
        this.landing.transform.eulerAngles = landingRotation;
    }
}

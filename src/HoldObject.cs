/*
 * Attaches grabbable rigidbodies to a gripper once its joints close, and pins them to this
 * transform while it stays closed. Trigger callbacks count how many colliders of each tagged body
 * are inside the trigger. On the first closed physics step with nothing gripped, FixedUpdate hands
 * those bodies to Hold, nearest local x offset first, and then holds each body at its slot pose.
 * Opening any gripper past its threshold calls Release. GetData exports the grip flag and held
 * object IDs, PutData replays them, and HasData reports when they differ from the last export.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

[RequireComponent(typeof(Collider))]
public class HoldObject : MonoBehaviour, ComponentPuppet, ComponentSerializer, IHoldObject
{
    /// <summary>
    /// Local-space step between slots: slot i is held at axis * i, so slot 0 sits at the
    /// transform's origin.
    /// </summary>
    public Vector3 axis;

    /// <summary>
    /// Null entries are free slots, and the array length caps how many bodies can be held; the
    /// default empty array can hold nothing.
    /// </summary>
    public Rigidbody[] holding = new Rigidbody[0];
	private bool gripped;
    public RobotJoint[] grippers;
    /// <summary>
    /// scales and thresholds are indexed in step with grippers, so each needs at least as many
    /// entries as grippers has.
    /// </summary>
    public float[] scales = new float[] { 1 };
    public float[] thresholds = new float[] { 0.6f };

    /// <summary>
    /// Overlap count per rigidbody, so a body with several colliders stays a candidate until its
    /// last collider leaves the trigger.
    /// </summary>
    Dictionary<Rigidbody, int> contained = new Dictionary<Rigidbody, int>();

    /// <summary>
    /// Grip state and IDs as last sent by GetData; HasData compares the live state against these.
    /// </summary>
    private bool puppetGripped;
    private int[] puppetObj = new int[0];

    private bool once = false;

    public string GetDataName()
    {
        return this.name + ":HoldObject";
    }

    public bool HasData()
    {
        // Free slots map to -1, so a slot filling or emptying changes the sequence just as a
        // different object ID does.
        return puppetGripped != gripped || !(from h in holding select h?h.GetComponent<SharedObjectProperties>().ID:-1).SequenceEqual(puppetObj);
    }

    public object GetData()
    {
        Hashtable h = new Hashtable();
        puppetGripped = gripped;
        h.Add("gripped", puppetGripped);
        // Exporting also refreshes the snapshot, so HasData turns false until the state changes
        // again.
        puppetObj = Array.ConvertAll(holding, rb => rb ? rb.GetComponent<SharedObjectProperties>().ID : -1);
        h.Add("objId", puppetObj);
        return h;
    }

    public void PutData(object data)
    {
        var d = (Hashtable)data;
        // Current holdings are dropped first, so the received state replaces the local one instead
        // of adding to it.
        Release();

        var gripState = (bool)d["gripped"];
        if (gripState)
        {
            int[] objId = (int[])d["objId"];
            var objs = FindObjectsOfType(typeof(SharedObjectProperties)) as SharedObjectProperties[];
            // A negative ID calls Hold(null), which only sets gripped; any other ID takes the
            // first SharedObjectProperties with that ID, and First throws if none matches.
            foreach (int oi in objId)
            {
                if (oi < 0)
                {
                    Hold(null);
                    continue;
                }
                Hold(objs.First(so => so.ID == oi).rigidbody);
            }
        }
    }

    public bool IsClosed()
    {
        for (int i = 0; i < grippers.Length; i++)
        {
            // Closed only when every gripper's scaled position reaches its threshold; with no
            // grippers the loop is skipped and the result is true. E.g. position 0.5, scale 1,
            // threshold 0.6 gives 0.5 < 0.6, so not closed.
            if (grippers[i].Position * scales[i] < thresholds[i])
            {
                return false;
            }
        }
        return true;
    }

    public bool IsAccepting()
    {
        // Accepting needs a closed grip and at least one free slot.
        return IsClosed() && holding.Any(h => !h);
    }

    public IEnumerable<Rigidbody> Held { get { return holding.Where(h => h); } }

    /// <summary>
    /// Overridable filters: HoldRequirement is checked inside Hold, while HoldCondition filters
    /// candidates in FixedUpdate.
    /// </summary>
    virtual protected bool HoldRequirement(Rigidbody obj)
    {
        return true;
    }
    virtual protected bool HoldCondition(Rigidbody obj)
    {
        return true;
    }

    /// <summary>
    /// Puts a tagged rigidbody in the first free slot and drives every gripper to 5% of its range
    /// past its threshold. Returns false on a wrong tag, a failed requirement or no free slot.
    /// </summary>
    public bool Hold(Rigidbody held)
    {
        if (held != null)
        {
            if (!held.CompareTag("Grabbable"))
            {
                return false;
            }
            if (!HoldRequirement(held))
            {
                return false;
            }
            int freeSlot = Array.FindIndex(holding, h => h == null);
            if (freeSlot < 0)
            {
                return false;
            }
            holding[freeSlot] = held;
            var ho = held.GetComponent<HeldObject>();
            if (ho!=null) {
                ho.owner = transform;
            }
            for (int i = 0; i < grippers.Length; i++)
            {
                Debug.Log("Set closed " + grippers[i].name);
                // Target in scaled units is the threshold plus 5% of the range, divided back by
                // scale. E.g. threshold 0.6, limits -180..180, scale 1: 0.6 + 0.05 * 360 = 18.6.
                grippers[i].Position = (thresholds[i] + 0.05f * (grippers[i].MaxPosition - grippers[i].MinPosition)) / scales[i];
            }

            Debug.Log("Holding " + held.name);
            gripped = true;
            return true;
        }

        // A null call still marks the grip as taken, so FixedUpdate stops searching even when
        // nothing was grabbed.
        Debug.Log("Holding 0");
		gripped = true;
        return false;
    }

    public void Release()
    {
        // Does nothing unless gripped, so a second call has no effect.
        if (gripped)
        {
            Debug.Log("Release");
            for (int i = 0; i < holding.Length; i++)
            {
                if (holding[i] != null)
                {
                    var hoComp = holding[i].GetComponent<HeldObject>();
                    if (hoComp!=null) {
                        hoComp.owner = null;
                    }
                    holding[i] = null;
                    GameObject.Destroy(holding[i]);
                    if (hoComp != null) {
                        // Only bodies with a HeldObject are made non-kinematic with gravity, so
                        // they fall once let go.
                        hoComp.rigidbody.isKinematic = false;
                        hoComp.rigidbody.useGravity = true;
                    }
                }
            }
            gripped = false;
        }
    }

    void FixedUpdate()
    {
        if (IsClosed())
        {
            // The candidate search runs only while not yet gripped; the Hold(null) after it sets
            // gripped even when no candidate was taken.
            if (!gripped)
            {
                Debug.Log("Hold candidates: " + contained.Count);
                var candidates = contained.Keys.Where(t => HoldCondition(t));
                if (candidates.Any())
                {
                    // preference for the object with the smallest local x offset
                    foreach (var t in candidates.OrderBy(t=>Mathf.Abs(transform.InverseTransformPoint(t.position).x)))
                    {
                        // Each candidate is tried in turn, and Hold refuses any that come after
                        // the last free slot is filled.
                        Hold(t);
                    }
                }
                Hold(null);
            }
            for (int i = 0; i < holding.Length; i++)
            {
                var h = holding[i];
                if (!h)
                {
                    continue;
                }
                // Every physics step each held body is moved to its slot pose with velocities
                // zeroed, overriding the simulation.
                h.position = transform.TransformPoint(axis * i);
                h.rotation = transform.rotation;
                h.velocity = Vector3.zero;
                h.angularVelocity = Vector3.zero;
            }
        }
        else
        {
			Release();
        }
    
        // While something is held, a gripper that opens beyond threshold plus 6% of its range is
        // pulled back to the 5% target, so small drift within that 1% band is left alone.
        if (holding.Any(h => h))
        {
            for (int i = 0; i < grippers.Length; i++)
            {
                if (grippers[i].Position * scales[i] > thresholds[i] + 0.06f * (grippers[i].MaxPosition - grippers[i].MinPosition))
                {
                    Debug.Log(string.Format("High bound {0}  {1:F2} {2:F2},{3:F2}", grippers[i].name, grippers[i].Position * scales[i], thresholds[i], thresholds[i] + 0.06f * (grippers[i].MaxPosition - grippers[i].MinPosition)));
                    grippers[i].Position = (thresholds[i] + 0.05f * (grippers[i].MaxPosition - grippers[i].MinPosition)) / scales[i];
                }
            }
        }
    }

    /// <summary>
    /// Only bodies tagged Grabbable are counted; the first collider of a body adds it with count 1.
    /// </summary>
    void OnTriggerEnter(Collider c)
    {
        if (c.attachedRigidbody != null && c.attachedRigidbody.CompareTag("Grabbable"))
        {
            if (contained.ContainsKey(c.attachedRigidbody))
            {
                contained[c.attachedRigidbody]++;
            }
            else
            {
                contained.Add(c.attachedRigidbody, 1);
                Debug.Log("Enter: " + c.attachedRigidbody.name);
            }
        }
    }

    void OnTriggerExit(Collider c)
    {
        // The tag is not checked here, but only bodies already counted are decremented, and each
        // entry is removed when its count reaches zero.
        if (c.attachedRigidbody != null && contained.ContainsKey(c.attachedRigidbody))
        {
            contained[c.attachedRigidbody]--;
            if (contained[c.attachedRigidbody] <= 0)
            {
                contained.Remove(c.attachedRigidbody);
        		once = false;
                Debug.Log("Exit: " + c.attachedRigidbody.name);
            }
        }
    }
}

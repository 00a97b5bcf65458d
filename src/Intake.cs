/*
 * Holds balls in a fixed row of slots along a tread-driven intake and keeps them in step with the
 * tread. Trigger callbacks count the colliders of each Grabbable rigidbody inside the intake.
 * While the tread runs forward, FixedUpdate grabs one of them into slot 0 through Hold. When the
 * scaled tread position drifts more than half a ball width from treadOffset, the slot array shifts
 * by one, dropping the last ball or ejecting the first. Every held ball is then pinned to its slot
 * position. GetData, HasData and PutData carry the tread offset and held object IDs so a puppet
 * copy mirrors the same state.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

// Per cycle, shift the balls in, out, or not at all.
[RequireComponent(typeof(Collider))]
public class Intake : MonoBehaviour, IHoldObject, ComponentPuppet, ComponentSerializer
{
	public float ballWidth;
	
	Bounds[] goals;

	Dictionary<Rigidbody, int> contained = new Dictionary<Rigidbody, int>();
	public Rigidbody[] holding;
	
	public string GetDataName() { return this.name + ":Intake"; }
	/// <summary>
	/// True when the tread offset or the held ID list, with -1 for an empty slot, differs from what
	/// GetData last sent.
	/// </summary>
	public bool HasData() { return (this.puppetTreadOffset != this.treadOffset) || !this.puppetObj.SequenceEqual(this.holding.Select(h => h==null? -1 : h.GetComponent<SharedObjectProperties>().ID)); }
	public object GetData()
    {
        Hashtable data = new Hashtable();
        // Recording the sent values makes HasData false until something changes again.
        this.puppetTreadOffset = this.treadOffset;
        data.Add("trOff", this.treadOffset);
        this.puppetObj = this.holding.Select(h => h==null? -1 : h.GetComponent<SharedObjectProperties>().ID).ToArray();
        data.Add("objId",this.puppetObj);
        return data;
	}
    /// <summary>
    /// Current balls are released before the new list is applied, so a ball no longer held loses
    /// this owner. Each ID is looked up among all SharedObjectProperties, and First throws if an ID
    /// has no match.
    /// </summary>
    public void PutData(object data)
    {
        Hashtable puppetData = (Hashtable)data;
        this.treadOffset = (float)puppetData["trOff"];
        foreach(var h in this.holding)
        {
            if(h!=null)
                h.GetComponent<HeldObject>().owner = null;
        }

        int[] objIds = (int[])puppetData["objId"];
        var sharedObjs = Object.FindObjectsOfType(typeof(SharedObjectProperties)).Cast<SharedObjectProperties>();
        this.holding = objIds.Select(i => i < 0 ? null : sharedObjs.First(so => so.ID == i).rigidbody).ToArray();

        foreach(var h in this.holding)
        {
            if(h != null)
                h.GetComponent<HeldObject>().owner = this.transform;
        }
    }

    public float treadPositionScale;
	public RobotJoint tread;
	private float treadOffset;

	public float ejectForce;
	
	private float puppetTreadOffset;
	private int[] puppetObj = new int[]{};
	/// <summary>
	/// Slot idx sits idx ball widths behind the intake along -forward, shifted by tread travel
	/// since treadOffset; e.g. residual 0.02 with ballWidth 0.1 puts slot 2 at 0.22 behind.
	/// </summary>
	Vector3 GetBallPosition(int idx)
    {
		var posOffset = tread.Position*treadPositionScale - treadOffset + (ballWidth * idx);
		return transform.position - transform.forward * posOffset;
	}
	
	void Awake()
	{
		// Captured once at Awake: bounds of goals that retain balls, so a ball already inside one
		// cannot be grabbed.
		goals = (from g in Object.FindObjectsOfType(typeof(BallGoal)).Cast<BallGoal>() where g.retain select g.collider.bounds).ToArray();
	}
	
	public IEnumerable<Rigidbody> Held { get { return holding.Where(h=>h!=null); } }
	
	public bool IsAccepting()
    {
		// Accepts only while the tread drives forward and slot 0 is free.
		return tread.IsMoving && tread.Velocity > 0 && holding.Length > 0 && !holding[0];
	}
	
	public bool Hold(Rigidbody c)
    {
		if(c == null)
			return false;
		if(!c.CompareTag("Grabbable"))
			return false;
		if(holding.Contains(c))
			return true;
		if(goals.Any(g => g.Contains(c.position)))
			return false;

		// Already-held and rejected balls return early above; otherwise the ball takes the lowest
		// free slot.
		var emptySlots = Enumerable.Range(0, holding.Length).Where(i => holding[i] == null);
		if(!emptySlots.Any())
			return false;
		var first = emptySlots.First();

		holding[first] = c;
		c.GetComponent<HeldObject>().owner = transform;
		return true;
	}
	
	void FixedUpdate()
	{
		if(tread.IsMoving && tread.Velocity > 0) {
			foreach(var c in contained.Keys) {
				// Slot 0 is empty here, so Hold fills slot 0; after one grab the check stops
				// further grabs this step.
				if(holding[0] == null) {
					Hold(c);
				}
			}
			Debug.Log("Holding " + holding.Count(c=>c!=null));
		}
		
		if(!holding.Any(g=>g!=null)) {
			// With nothing held, the offset tracks the tread, so no shift occurs and the next ball
			// starts with zero residual.
			treadOffset = tread.Position * treadPositionScale;
		}
		if(tread != null) {
			// Example: ballWidth 0.1 and residual 0.06 exceed 0.05, so the row shifts and the
			// offset grows by 0.1, leaving -0.04.
			if(tread.Position*treadPositionScale - treadOffset > ballWidth/2f) {
				Debug.Log("Shift Right");
				if(holding.Last() != null)
					holding.Last().GetComponent<HeldObject>().owner = null;
				holding.ShiftRight(1);
				treadOffset += ballWidth;
			} else if(tread.Position*treadPositionScale - treadOffset < -ballWidth/2f) {
				Debug.Log("Shift Left");
				if(holding.First() != null) {
					holding.First().AddForce(transform.forward*ejectForce, ForceMode.Impulse);
					holding.First().GetComponent<HeldObject>().owner = null;
				}
				holding.ShiftLeft(1);
				treadOffset -= ballWidth;
			}
		}
		
		int idx = 0;
		foreach(var ball in holding) {
			if(ball != null) {
				ball.transform.position = GetBallPosition(idx);
				ball.transform.rotation = transform.rotation;
				ball.velocity = Vector3.zero;
				ball.angularVelocity = Vector3.zero;
			}
			idx++;
		}
	}
	
	/// <summary>
	/// Counts are per rigidbody because one ball may have several colliders; OnTriggerExit removes
	/// it only when its count reaches zero.
	/// </summary>
	void OnTriggerEnter(Collider c)
    {
		if(c.attachedRigidbody != null && c.attachedRigidbody.CompareTag("Grabbable")) {
			if(contained.ContainsKey(c.attachedRigidbody)) {
				contained[c.attachedRigidbody]++;
			} else {
				contained.Add(c.attachedRigidbody, 1);
				Debug.Log("Enter: " + c.attachedRigidbody.name);
			}
		}
	}
	
	void OnTriggerExit(Collider c)
    {
		if(c.attachedRigidbody != null && contained.ContainsKey(c.attachedRigidbody)) {
			contained[c.attachedRigidbody]--;
			if(contained[c.attachedRigidbody] <= 0) {
				contained.Remove(c.attachedRigidbody);
				Debug.Log("Exit: " + c.attachedRigidbody.name);
			}
		}
	}
}

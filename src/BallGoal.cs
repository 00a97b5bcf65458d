/*
 * Tracks which grabbable objects are inside this goal's trigger and, while retain is set, holds
 * scored ones in place by clamping them back to the collider's bounds each physics step. Enter and
 * exit events keep a count per object, and the object's HeldObject owner decides whether it counts
 * as scored here.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class BallGoal : MonoBehaviour
{
	public AllianceColor goalColor;
	
	/// <summary>
	/// Counts overlapping colliders per object, because one rigidbody with several colliders fires
	/// one enter and one exit per collider.
	/// </summary>
	private Dictionary<GameObject, int> contained = new Dictionary<GameObject, int>();
	
	public bool retain = true;

	public IEnumerable<GameObject> ScoredBalls
	{
		get { return contained.Keys.Where(b => !b.GetComponent<HeldObject>().owner || b.GetComponent<HeldObject>().owner == transform); }
	}

	protected virtual void CoerceBall(Transform ct)
	{
		ct.position = collider.ClosestPointOnBounds(ct.position);
	}	

	protected void FixedUpdate()
	{
		if (retain)
		{
	    	foreach (var ct in ScoredBalls)
			{
				if (!collider.bounds.Contains(ct.transform.position))
				{
					Debug.Log("aligning " + ct.name + " to " + name);
					CoerceBall(ct.transform);
					if (ct.rigidbody && !ct.rigidbody.isKinematic)
						ct.rigidbody.velocity = Vector3.zero;
				}
			}
		}
	}
	
	private void OnTriggerEnter (Collider c)
	{
    	GameObject go = c.attachedRigidbody != null ? c.attachedRigidbody.gameObject : c.gameObject;
		if (go.CompareTag("Grabbable"))
		{
			int val;
			if (!contained.TryGetValue(go, out val))
				val = 0;
			contained[go] = val + 1;
		}
	}
	
	private void OnTriggerExit (Collider c)
	{
    	GameObject go = c.attachedRigidbody != null ? c.attachedRigidbody.gameObject : c.gameObject;
		// Reaching zero removes the entry only when retain is off or another transform owns the
		// object; otherwise it stays scored and FixedUpdate pulls it back inside.
		if (contained.ContainsKey(go) && --contained[go] <= 0)
		{
			var heldObject = go.GetComponent<HeldObject>();
			if (!retain || (heldObject.owner && heldObject.owner != transform))
			{
				contained.Remove(go);
				if (heldObject.owner == transform)
					heldObject.owner = null;
			}
		}
	}
}

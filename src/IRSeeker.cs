/*
 * Simulates an IR seeker sensor. Each run, it finds emitters tagged "IR Emitter" within
 * maxDistance and the horizontal field of view, then uses a linecast to check that nothing blocks
 * the line of sight. Visible emitters become strengths over nine direction bins. The result goes
 * into the channel's BinderData handler as a 1-based direction, or 0 when nothing is seen, plus
 * five of the nine strengths scaled to 0–255. Lines to seen beacons, or to the nearest blocked
 * one, are kept for DrawViz and the editor gizmos.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class IRSeeker : RobotSensor
{
	const float maxDistance = 2.6f;
	const float fieldOfView = 240f;
	const float bleedAngle = 60f;
	const int numDirections = 9;

	BinderData.IRSeeker handler;
	
	/// <summary>
	/// Each entry is a two-point line: sensor to emitter here, and blocking hit point to emitter in
	/// occlusions.
	/// </summary>
	List<IEnumerable<Vector3>> seenBeacons = new List<IEnumerable<Vector3>>();
	List<IEnumerable<Vector3>> occlusions = new List<IEnumerable<Vector3>>();

	protected override BinderData.Sensor Handler { get { return handler; } }

	/// <summary>
	/// The handler is created first, so Handler already returns it when base.Init runs.
	/// </summary>
	protected override void Init(int channelIndex)
	{
		handler = new BinderData.IRSeeker(channelIndex);
		base.Init(channelIndex);
	}
	
	protected override void RunSensor()
	{
		var strength = new float[numDirections];
		seenBeacons.Clear();
		occlusions.Clear();
		
		// Look for IR emitters in range and inside the field of view.
		var emitters = GameObject.FindGameObjectsWithTag("IR Emitter");
		foreach(var emitter in emitters) {
			var distance = Vector3.Distance(emitter.transform.position, transform.position);
			if(distance > maxDistance)
				continue;
			// The angle is tested by absolute value against half the field, 120°, on each side of
			// forward.
			var angle = VectorHelper.Angle(transform.forward, emitter.transform.position - transform.position, Vector3.up);
			if(Mathf.Abs(angle) > fieldOfView/2f)
				continue;

			RaycastHit hit;
			// The linecast runs from emitter to sensor; a hit on one of the sensor's own child
			// colliders still counts as visible.
			if(!Physics.Linecast(emitter.transform.position, transform.position, out hit) || hit.collider.transform.IsChildOf(transform)) {
				// Visible
				seenBeacons.Add(new Vector3[] { transform.position, emitter.transform.position });
				// The strength falls off with the square of the distance and hits zero at maxDistance.
				var baseStrength = Mathf.Lerp(1f, 0f, Math2.Square(distance / maxDistance));
				// For example, an emitter 1.3 away gives ratio 0.5, squared 0.25, so baseStrength
				// 0.75.
				for(var i = 0; i < numDirections; i++) {
					// Bin centers are spaced 240/9 ≈ 26.7° apart, from about -106.7° for bin 0
					// through 0° for bin 4 to +106.7° for bin 8.
					var posAngle = fieldOfView * ((i + 0.5f) / numDirections - 0.5f);
					// Strength falls linearly to zero 60° from a bin center, and Lerp clamps
					// beyond that; an emitter dead ahead at full strength gives bin 4 1.0, bins 3
					// and 5 about 0.56, bins 2 and 6 about 0.11, and bins 1 and 7 zero.
					strength[i] = Mathf.Lerp(baseStrength, 0f, Mathf.Abs(posAngle - angle) / bleedAngle);
				}
			} else {
				// Occluded. Occlusions are only kept for drawing when no beacon is visible,
				// and then only the closest one.
				occlusions.Add(new Vector3[] { hit.point, emitter.transform.position });
			}
		}
		if(seenBeacons.Any())
			occlusions.Clear();
		else if(occlusions.Any()) {
			// Distance is measured to each line's second point, the emitter itself.
			var closest = occlusions.MinBy(line => Vector3.Distance(line.ElementAt(1), transform.position));
			occlusions.Clear();
			occlusions.Add(closest);
		}
		
		// Find the maximum strength.
		handler.Direction.Value = (seenBeacons.Any()? strength.MaxIndex() + 1 : 0);
		// Only the even bins 0, 2, 4, 6 and 8 are reported as strengths; the odd bins affect only
		// Direction.
		handler.Strength1.Value = (int)(Mathf.Clamp01(strength[0])*255f);
		handler.Strength2.Value = (int)(Mathf.Clamp01(strength[2])*255f);
		handler.Strength3.Value = (int)(Mathf.Clamp01(strength[4])*255f);
		handler.Strength4.Value = (int)(Mathf.Clamp01(strength[6])*255f);
		handler.Strength5.Value = (int)(Mathf.Clamp01(strength[8])*255f);
	}

	public void DrawViz(SensorViz graphics)
	{
		graphics.DrawLines(seenBeacons, new Color(1, 0, .3f), .005f);
		graphics.DrawLines(occlusions, new Color(1, 0, .3f, .4f), .005f);
	}

	void OnDrawGizmosSelected()
	{
		foreach(var line in seenBeacons) {
			// Near beacons are drawn magenta, fading to blue at maxDistance.
			Gizmos.color = Color.Lerp(Color.magenta, Color.blue, Vector3.Distance(line.ElementAt(0), line.ElementAt(1)) / maxDistance);
			Gizmos.DrawLine(line.ElementAt(0), line.ElementAt(1));
		}
		foreach(var occlusion in occlusions) {
			Gizmos.color = Color.grey;
			// Grey marks the sensor-to-blocker segment and black the blocked remainder to the
			// emitter.
			Gizmos.DrawLine(transform.position, occlusion.ElementAt(0));
			Gizmos.color = Color.black;
			Gizmos.DrawLine(occlusion.ElementAt(0), occlusion.ElementAt(1));
		}
	}
}

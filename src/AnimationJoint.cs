/*
 * Drives a joint by scrubbing the object's Animation clip instead of using physics. Each step,
 * position moves by the signed speed, is clamped or wrapped, and is divided by positionScale to
 * give a normalized clip time. The clip is then sampled at that time with playback speed zero.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationJoint : RobotJoint
{
    public Vector3 axis;
    public Type jointType;
    public bool invert;
    public bool loop;
	public float position;
    private float velocity;
    public float min;
    public float max;
    public float positionScale = 1.0f;  // rotations per contract etc.
	
	public override float Position { get { return position; } set { position = value; } }
    public override float Velocity { get { return velocity; } }
    public override Vector3 Axis { get { return axis; } }
    public override float MinPosition { get { return min; } }
    public override float MaxPosition { get { return max; } }
    /// <summary>
    /// A joint counts as moving only while the speed given to the last RunJoint call exceeds a tiny
    /// epsilon.
    /// </summary>
    public override bool IsMoving { get { return Mathf.Abs(velocity) > 0.00001f; } }
    public override Type JointType { get { return jointType; } }
    
    protected override void MoveToward(float target)
    {
        // Eases a fraction of 5 times fixedDeltaTime of the remaining gap per call, e.g. 10% when
        // fixedDeltaTime is 0.02. It does not sample the clip; only RunJoint does.
        Position = Mathf.Lerp(Position, target, Time.fixedDeltaTime*5.0f);
	}
	
	protected override void Init()
    {
        // e.g. motors use 0-1, but if leave at zero because not set then assume same scale as rotations
        if (min == 0 && max == 0)
        {
            min = 0;
            max = positionScale;
        }

        // Sampling once with zero speed poses the model at its starting position before any
        // motion.
        RunJoint(0, 0);
	}

    protected override void RunJoint(float torque, float speed)
    {
        // Only the sign of torque is used and speed gives the magnitude; Mathf.Sign(0) is 1, so
        // zero torque with nonzero speed moves forward.
        velocity = Mathf.Sign(torque)*speed;
        Position += Time.fixedDeltaTime*velocity;
        
		if (!loop)
            Position = Mathf.Clamp(Position, min, max);

        // Example: positionScale 2 and position 3 give time 1.5; when looping, the fractional part
        // 0.5 is used.
        float time = Position/positionScale;
        if (loop)
        {
			time = time - Mathf.Floor(time);
            time = Mathf.Clamp01(time);
        }

        var state = animation[animation.clip.name];
        state.wrapMode = loop ? WrapMode.Loop : WrapMode.ClampForever;
		state.enabled = true;
        state.weight = 1;
        state.speed = 0; // manual control of animation clip

		// invert plays the clip backwards, so time 0.2 samples 0.8.
		state.normalizedTime = invert ? (1.0f-time) : time;
        animation.Sample();
	}
}

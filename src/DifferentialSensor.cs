/*
 * Turns an absolute measurement into whole-step deltas. Each RunSensor reads a new value, adds its
 * change to an accumulator, reports the whole steps after scaling, and keeps the remainder for
 * later. OnEnable resets the baseline and the accumulator.
 */
using UnityEngine;

public abstract class DifferentialSensor : RobotSensor
{
    private float new_enc;
    private float accum;
    private readonly bool isAngular;
    private Filter filter = new Filters.TimedFIR(0.05);

    protected abstract float hardwareScale { get; }
    protected DifferentialSensor(bool isAngular)
    {
        this.isAngular = isAngular;
    }

    protected abstract float GetAbsoluteMeasurement();

    protected override void Init(int channelIndex)
    {
		base.Init(channelIndex);
        ((BinderData.DifferentialSensor)Handler).Position.Value = 0;
    }

    public float scale = 1;

    protected void OnEnable()
    {
        new_enc = GetAbsoluteMeasurement();
        accum = 0;
    }

	protected override void RunSensor()
    {
        float old_enc = this.new_enc;

        this.new_enc = GetAbsoluteMeasurement();

        // For angles, DeltaAngle wraps the change, so moving from 350 to 10 gives +20 rather than
        // -340.
        float delta = isAngular ? Mathf.DeltaAngle(old_enc, this.new_enc) : this.new_enc - old_enc;

        accum += delta;

        // Example: scale 1, hardwareScale 10 and accum 0.27 give 3 steps. Those steps are reported
        // and 0.3 is removed, so -0.03 carries over.
        int curPosition = Mathf.RoundToInt(accum*scale*hardwareScale);
        if (Mathf.Abs(curPosition) >= 1)
        {
            ((BinderData.DifferentialSensor)Handler).Position.ReportDelta(curPosition);
            accum -= curPosition/(scale*hardwareScale);
        }
        // The rate is the steps of the last 0.05 s, per second.
        filter.push(curPosition);
        ((BinderData.DifferentialSensor)Handler).Rate.Value = Mathf.RoundToInt((float)filter.get());
    }
}

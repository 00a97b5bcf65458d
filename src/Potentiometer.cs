/*
 * Analog sensor that reports a joint's angle as a scaled integer measured from zeroPoint.
 */
using UnityEngine;

public class Potentiometer : RobotSensor
{
    public PositionedDevice measuredJoint;

    public float scale = 1.0f;
    public float zeroPoint;

    BinderData.AnalogSensor handler;
    protected override BinderData.Sensor Handler
    {
        get { return handler; }
    }

    protected override void Init(int channelIndex)
    {
        handler = new BinderData.AnalogSensor(channelIndex);
        base.Init(channelIndex);
    }

    void Reset()
    {
        scale = 15.394737f;
        zeroPoint = -133;
    }

    protected override void RunSensor()
    {
        float val;
        // Angles below zeroPoint wrap by 360. With the defaults, -140 becomes 220, minus -133
        // gives 353, and times 15.394737 rounds to 5434.
        if (measuredJoint.Position >= zeroPoint)
            val = measuredJoint.Position;
        else
            val = measuredJoint.Position + 360;
        val -= zeroPoint;
        val *= scale;
        handler.Value = Mathf.RoundToInt(val);
    }
}

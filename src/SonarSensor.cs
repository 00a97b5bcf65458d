using UnityEngine;
using System.Linq;

/// <summary>
/// Ultrasonic range finder: reports the nearest hit of the ray fan in cm on an analog channel,
/// maxDistance when nothing is in range.
/// </summary>
public class SonarSensor : ProximitySensor
{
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

    protected override void RunSensor()
    {
        // World units are metres; e.g. a hit at 0.54 reads 54.
        float nearest = GetReading().Min(hit => hit.distance);
        handler.Value = Mathf.RoundToInt(nearest * 100);
    }
}

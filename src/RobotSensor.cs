using UnityEngine;

/// <summary>
/// A simulated sensor on one emulator channel: once bound it runs RunSensor every physics step,
/// writing its reading to (or, for an LED, reading) its Handler's channels.
/// </summary>
public abstract class RobotSensor : RobotDevice
{
    private bool initialised;

    /// <summary>
    /// The binder channel given to Init; -1 while unbound.
    /// </summary>
    public int Channel { get; private set; }

    public RobotSensor()
    {
        Channel = -1;
    }

    protected abstract BinderData.Sensor Handler { get; }

    /// <summary>
    /// Called by RobotControl with the channel of this sensor's port.
    /// </summary>
    public void Bind(int channelIndex)
    {
        Init(channelIndex);
        initialised = true;
    }

    /// <summary>
    /// Overrides create their handler on the channel, then call this.
    /// </summary>
    protected virtual void Init(int channelIndex)
    {
        Channel = channelIndex;
    }

    protected abstract void RunSensor();

    void FixedUpdate()
    {
        if (initialised)
            RunSensor();
    }
}

/// <summary>
/// Angular differential sensor that reads yaw (eulerAngles.y), so changes wrap across 0/360. Most
/// platforms report 10 steps per degree, while rapiROBO reports one step per degree with the sign
/// reversed. Init creates the Gyro handler before base.Init so the base can reach it through
/// Handler.
/// </summary>
public class GyroSensor : DifferentialSensor
{
    public GyroSensor()
        : base(true)
    {
    }

    private BinderData.Gyro handler;

    protected override BinderData.Sensor Handler
    {
        get { return handler; }
    }

    protected override float hardwareScale
    {
        get
        {
            switch (PlatformInfo.current.id)
            {
                case TPlatformType.ev3:
                case TPlatformType.nxt:
                case TPlatformType.cap:
                case TPlatformType.arduino:
                case TPlatformType.objectEV3:
                default:
                    // The listed platforms and any unlisted one fall through to 10.
                    return 10;
                case TPlatformType.rapiROBO:
                    return -1;
            }
        }
    }

    protected override void Init(int channelIndex)
    {
        handler = new BinderData.Gyro(channelIndex);
        // This must come after handler is assigned, because base.Init casts Handler and resets its
        // position.
        base.Init(channelIndex);
    }

    protected override float GetAbsoluteMeasurement()
    {
        return transform.eulerAngles.y;
    }
}

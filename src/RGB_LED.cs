/*
 * Shows the LED channel's color on a renderer material each sensor step, blending the red, green
 * and blue channel values halfway toward light grey.
 */
using UnityEngine;

public class RGB_LED : RobotSensor
{
    public Renderer ledRenderer;
    public int materialIndex = 0;

    BinderData.LED handler;

    protected override BinderData.Sensor Handler
    {
        get { return handler; }
    }

    protected override void Init(int channelIndex)
    {
        handler = new BinderData.LED(channelIndex);
        base.Init(channelIndex);
    }

    void Reset()
    {
        ledRenderer = renderer;
    }

    protected override void RunSensor()
    {
        try
        {
            // E.g. channel values 255, 0, 0 give red (1, 0, 0), which blends to (0.875, 0.375,
            // 0.375).
            ledRenderer.materials[materialIndex].color = Color.Lerp(new Color32((byte)(handler.Red.Value), (byte)(handler.Green.Value), (byte)(handler.Blue.Value), 255), new Color(.75f, .75f, .75f), .5f);
        }
        catch (BinderException e)
        {
            // A NoAccess error is ignored and the previous color stays; any other binder error is
            // rethrown.
            if (e.code != BinderError.NoAccess) { throw; }
        }
    }
}

// Stand-in for the robot-program emulator interface: control of the emulated robot program.

public static class RobotCControl
{
    public static TEmulatorState state
    {
        get { return BinderData.EmulatorState; }
    }

    public static void PauseProgram()
    {
        BinderData.EmulatorState = TEmulatorState.Paused;
    }

    /// <summary>
    /// Starts (or resumes) the emulated program; for tests and the example.
    /// </summary>
    public static void RunProgram()
    {
        BinderData.EmulatorState = TEmulatorState.Running;
    }
}

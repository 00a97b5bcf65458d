// Stand-in for the robot-program emulator interface: the emulator's enums (program state, platforms, variable keys, binder errors).

/// <summary>
/// State of the emulated robot program. Both naming styles name states of one program.
/// </summary>
public enum TEmulatorState
{
    Running,
    Paused,
    Stopped,
    csInitialized,
    csStopping,
    csExecuting
}

/// <summary>
/// Robot controller platforms and host platforms. The names are written to and read from the
/// data files, so they must stay as they are.
/// </summary>
public enum TPlatformType
{
    None,
    Location,
    Windows,
    Mac,
    LearningSuite,
    IPad,
    ev3,
    nxt,
    cap,
    arduino,
    objectEV3,
    rapiROBO
}

/// <summary>
/// Which table of program variables a <see cref="BinderData.Variable"/> reads.
/// </summary>
public enum TBinderVariableKey
{
    Global
}

/// <summary>
/// Why a binder channel could not be used.
/// </summary>
public enum BinderError
{
    NoAccess
}

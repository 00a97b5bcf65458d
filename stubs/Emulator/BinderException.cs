// Stand-in for the robot-program emulator interface: the error raised when a binder channel cannot be used.
using System;

public class BinderException : Exception
{
    public readonly BinderError code;

    public BinderException(BinderError code)
        : base("Binder error: " + code)
    {
        this.code = code;
    }
}

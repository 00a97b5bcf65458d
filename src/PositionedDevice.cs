using UnityEngine;

/// <summary>
/// A device with a measurable position, in degrees for a hinge; a Potentiometer reads it.
/// </summary>
public interface PositionedDevice
{
    float Position { get; }
}

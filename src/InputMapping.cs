using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// One driver control from a robot file: the largest of its axes drives all of its motors.
/// </summary>
public class InputMapping
{
    [XmlArrayItem("Axis")]
    public Axis[] axes;

    [XmlArrayItem("motor")]
    public RobotInfo.Motor[] motors;
}

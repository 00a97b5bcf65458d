using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// A named input axis scaled to motor units, where 127 is full power.
/// </summary>
public class Axis
{
    [XmlAttribute]
    public string name;

    [XmlAttribute]
    public float scale = 127;

    public float Get()
    {
        return Input.GetAxis(name) * scale;
    }
}

/*
 * Contract for a read-only name, marked for XML serialization as an attribute.
 */
using UnityEngine;
using System.Xml.Serialization;

public interface NamedEntity
{
    [XmlAttribute]
    string name
    {
        get;
    }
}

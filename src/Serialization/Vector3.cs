/*
 * An XML-serializable triple of floats, written as attributes, that converts implicitly to a
 * UnityEngine.Vector3 with the same x, y and z.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

namespace Serialization
{
    [Serializable]
    public class Vector3
    {
        [XmlAttribute]
        public float x, y, z;

        public static implicit operator UnityEngine.Vector3 (Vector3 v)
        {
            return new UnityEngine.Vector3(v.x, v.y, v.z);
        }

        public Vector3()
        {
        }
    }
}

/*
 * An XML-serializable pair of floats, written as x and y attributes, with a copy constructor that
 * takes both fields from another instance.
 */
using System;
using System.Xml.Serialization;

namespace Serialization
{
    [Serializable]
    public class Vector2
    {
        [XmlAttribute]
        public float x, y;

        public Vector2()
        {
        }

        public Vector2 (Vector2 other)
        {
            this.x = other.x;
            this.y = other.y;
        }
    }
}

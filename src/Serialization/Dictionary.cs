/*
 * XML-serializable versions of a color, a hash set and a dictionary for data files. The
 * collections derive from the generic library types and implement IXmlSerializable, reading and
 * writing their elements through static XmlSerializer instances built once per closed generic
 * type. The color stores its floats as attributes and converts implicitly to and from
 * UnityEngine.Color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Serialization
{
    [Serializable]
    public class Color
    {
        [XmlAttribute]
        public float A { get; set; }
        [XmlAttribute]
        public float R { get; set; }
        [XmlAttribute]
        public float G { get; set; }
        [XmlAttribute]
        public float B { get; set; }

        public static implicit operator UnityEngine.Color (Color c)
        {
            return new UnityEngine.Color(c.R, c.G, c.B, c.A);
        }

        /// <summary>
        /// Maps the Unity color's channels into the A, R, G, B constructor order.
        /// </summary>
        public static implicit operator Color (UnityEngine.Color c)
        {
            return new Color(c.a, c.r, c.g, c.b);
        }

        /// <summary>
        /// A default color is opaque black.
        /// </summary>
        public Color()
        {
            A = 1f;
            R = 0;
            G = 0;
            B = 0;
        }

        public Color (Color other)
        {
            this.A = other.A;
            this.R = other.R;
            this.G = other.G;
            this.B = other.B;
        }

        public Color(float R, float G, float B)
        {
            this.A = 1f;
            this.R = R;
            this.G = G;
            this.B = B;
        }

        public Color(float A, float R, float G, float B)
        {
            this.A = A;
            this.R = R;
            this.G = G;
            this.B = B;
        }
    }


    [XmlRoot("set")]
    public class HashSet<T>: System.Collections.Generic.HashSet<T>, IXmlSerializable
    {
        #region Constructor

        public HashSet() {}
        public HashSet(IEnumerable<T> collection) :
            base(collection) { }
        #endregion

        private static readonly XmlSerializer valueSerializer =
            new XmlSerializer(typeof(T));

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // The empty flag must be read before Read moves past the start tag. An empty set
            // element adds nothing.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // Each child is read as one T in the serializer's default element form, and
            // MoveToContent skips whitespace before the next check.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {

                // HashSet.Add silently drops a duplicate value.
                this.Add((T)valueSerializer.Deserialize(reader));

                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the items; the caller writes the enclosing element.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (T x in this)
            {
                
                valueSerializer.Serialize(writer, x);
            }
        }
    }

    [Serializable]
    [XmlRoot("map")]
    public class Dictionary<TKey, TValue> : 
        System.Collections.Generic.Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region Constructors

        public Dictionary() { }

        public Dictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary) { }

        #endregion
        private static readonly XmlSerializer keySerializer =
            new XmlSerializer(typeof(TKey));
        private static readonly XmlSerializer valueSerializer =
            new XmlSerializer(typeof(TValue));

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            // Expects each entry in the layout WriteXml produces: an int key 3 with a string value
            // x becomes an item element holding key, which wraps the int 3, followed by value,
            // which wraps the string x.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Dictionary.Add throws on a repeated key, so a file that lists a key twice fails
                // to load.
                this.Add(key, value);
                // Closes the item element, then skips whitespace so the loop sees either the next
                // item or the map's end tag.
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            // Consumes the map's end tag so the caller's reader continues after this element.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (KeyValuePair<TKey, TValue> kvp in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, kvp.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, kvp.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}

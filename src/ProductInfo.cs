/*
 * Describes the product loaded from an XML resource: display texts, a banner, and levels grouped
 * into categories. The static current field holds the product in use; ReadFromResource only builds
 * one and does not set it.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

//Product
[XmlType("product")]
public class ProductInfo : NamedEntity
{
    public static ProductInfo current;

    public string description;
    public string copyright;
    public string version;
    public string CS2Ncontentname;
    public string shorttag;
    public string documentbase;
    public string badgestore;
    public string menuLevel;
    public string welcomemessage;

    public IImage banner;

    [XmlArray("levels")]
    [XmlArrayItem("category")]
    public Category[] categories;
    
    public class Category : NamedEntity
    {
        /// <summary>
        /// Levels appear as repeated level elements directly inside each category element.
        /// </summary>
        [XmlElement("level")]
        public LevelInfo[] levels;

        [XmlAttribute]
        public string name { get; set; }
    }

    [XmlAttribute]
    public string name { get; set; }

    public static ProductInfo ReadFromResource(string resourceName)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(ProductInfo));
        var file = Resources.Load(resourceName, typeof(TextAsset)) as TextAsset;
        // A missing resource gives null rather than an exception, but malformed XML still throws
        // from Deserialize.
        if (file == null) return null;

        return (ProductInfo)serializer.Deserialize(new StringReader(file.text));
    }
}

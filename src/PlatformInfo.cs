/*
 * Loads the description of each control board platform from resources once, on first use of the
 * class. The resource named platforms lists one file name per line, and each file that exists
 * holds a platforms array that is appended to List; missing files are skipped. The current
 * platform is read from and written to BinderData.PlatformType by id.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

using System.Collections.Generic;
using System.Linq;

//Describes the capabilities of a robot control board
[XmlType("platform")]
public class PlatformInfo : NamedEntity
{
    [XmlAttribute]
    public TPlatformType id;
    public Port[] ports;
    
    public class Port : NamedEntity
    {
        [XmlAttribute]
        public RobotInfo.Device.Type type;
        
        [XmlAttribute]
        public string desc;
        
        [XmlAttribute]
        public int binderChannel;

        [XmlAttribute]
        public string name { get; set; }
    }

    //This is a easier to use wrapper for the PlatformInfo array
    public static PlatformInfo[] List { get; private set; }

    static PlatformInfo()
    {
        TextAsset platformListFile = Resources.Load("platforms", typeof(TextAsset)) as TextAsset;
        // Splitting on both line break characters and dropping empty entries still gives one name
        // per line when the file uses CR LF endings.
        string[] platformFilenames = platformListFile.text.Split(new[] { '\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);

        var plats = new List<PlatformInfo>();
        foreach (string p in platformFilenames)
        {
            var serializer = new XmlSerializer(typeof(PlatformInfo[]), new XmlRootAttribute("platforms"));
            var file = Resources.Load(p, typeof(TextAsset)) as TextAsset;
            if (file != null)
                plats.AddRange((PlatformInfo[])serializer.Deserialize(new StringReader(file.text)));
        }

        List = plats.ToArray();
    }

    public static PlatformInfo Find(TPlatformType id)
    {
        // Returns null when no platform has that id.
        return Array.Find(List, p => p.id == id);
    }
    
    public static PlatformInfo current
    {
        get { return Find(BinderData.PlatformType); }
        // Assigning null is ignored and leaves the stored platform unchanged.
        set { if (value != null) BinderData.PlatformType = value.id; }
    }

    [XmlAttribute]
    public string name { get; set; }
}

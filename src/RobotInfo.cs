/*
 * Describes the robots available for the chosen control platform, loaded from XML resources. Each
 * robot lists the platforms it supports, its model, preview, motors and sensors with their ports,
 * and per-level control and camera settings. A static constructor loads every robot file and quits
 * the application when no robot matches the current platform. List filters the loaded robots by
 * PlatformInfo.current on every call, so it follows later platform changes.
 */
using UnityEngine;
using System;

using System.Linq;
using System.Collections.Generic;

using System.IO;
using System.Xml.Serialization;

/// <summary>
/// XmlInclude lets an IModel field hold a ResourceModel, which loads a prefab from resources by
/// path.
/// </summary>
[XmlInclude(typeof(ResourceModel))]
[Serializable] public abstract class IModel { public abstract GameObject Load(); }

[Serializable]
public class ResourceModel : IModel
{
    [XmlAttribute]
    public string src;

    [Obsolete("This constructor should only be used by XML serialization", true)]
    public ResourceModel() {}
    public ResourceModel(string src) { this.src = src; }
    public override GameObject Load() { return Resources.Load(src, typeof(GameObject)) as GameObject; }
}

[XmlType("robot")]
public class RobotInfo : NamedEntity
{
    private static List<RobotInfo> list;

    public static RobotInfo current;

    public PlatformRef[] platforms;
    public IModel model;
    public IImage preview;
    

    public abstract class Device : NamedEntity
    {
        public enum Type { motor = 0, sensor = 1 };

        [XmlAttribute]
        public string name { get; set; }

        [XmlElement("connection")]
        public Connection[] connections;

        public class Connection
        {
            [XmlAttribute]
            public TPlatformType platform;
            //The connection to the platform
            
            [XmlAttribute]
            public string port; //The assumed port on the platform
        }
    }

    public class Motor : Device {}
    public class Sensor : Device
    {
        public enum Type
        {
            Encoder = 0, //Can be absolute or incremental
            Potentiometer = 1,
            Touch = 2,   //Bumpswitch attached to a boolean input
            Sonar = 3,   //Range finding, probably metric
            Light = 4,   //Light intensity, probably with undefined units
            Compass = 5, //Heading in degrees
            Gyro = 6,    //Change in heading
            IR = 7,      //Infrared sensors
        }
        [XmlAttribute]
        public Type type;
    }
    public Motor[] motors;
    public Sensor[] sensors;

    //Settings for the challenge level
    public class LevelSettings
    {
        public class CameraSettings
        {
            public Serialization.Vector3 cameraoffset;
            public Serialization.Vector3 lookoffset;
        }

        public InputMapping[] driverControls;
        public CameraSettings camera;
    }
    public LevelSettings levelsettings;
    
    static RobotInfo()
    {
        Reload();
        // List is already filtered by platform, so this also triggers when robots are loaded but
        // none supports PlatformInfo.current.
        if (!List.Any())
        {
            Debug.LogError("Platform is not set. Please run RobotC");
            Application.Quit();
        }
        current = List.FirstOrDefault(); //Will make Current null if the array is empty
    }

    public static void Reload()
    {
        TextAsset robotListFile = Resources.Load("robots", typeof(TextAsset)) as TextAsset;
        // The robots resource lists one file name per line, and empty lines left by mixed line
        // endings are dropped.
        string[] robotFilenames = robotListFile.text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

        var robots = new List<RobotInfo>();
        foreach (string r in robotFilenames)
        {
            var serializer = new XmlSerializer(typeof(RobotInfo[]), new XmlRootAttribute("robots"));
            var file = Resources.Load(r, typeof(TextAsset)) as TextAsset;
            // Unlike platform loading, a missing robot file is logged as a warning.
            if (file != null)
                robots.AddRange((RobotInfo[])serializer.Deserialize(new StringReader(file.text)));
            else
                Debug.LogWarning("Could not read robot config resource file " + r);
        }
        list = robots;

        // Rebinds current to the reloaded robot with the same name, or to null if that robot is no
        // longer listed for this platform.
        if (current != null)
            current = List.Lookup(current.name);
    }

    public static RobotInfo[] List
    {
        get
        {
            // With no current platform, no robots are listed.
            if (PlatformInfo.current == null) return new RobotInfo[0];
            
            // Builds a new array on each call, keeping every robot that has a platform whose id
            // matches. A robot that supports two platforms appears under both.
            return list
                .Where(r => r.platforms.Any(p => p.id == PlatformInfo.current.id))
                .ToArray();
        }
    }

    [XmlAttribute]
    public string name { get; set; }
}

/*
 * Describes one challenge level for XML loading: its scene, preview, documentation, a schematic of
 * features, team start points, and the achievements it grants and requires. Copy constructors
 * deep-copy the nested schematic features and start points but keep shared resource references.
 * Static state tracks the level in play and its chosen starting point, and assigning a new current
 * level resets that point to the level's first entry.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

using System.Linq;
using System.Collections.Generic;

//Level constituients: info, scene, documentation, achievement requirements

[Serializable]
[XmlType("level")]
public class LevelInfo : NamedEntity
{
    //References to challenge resources
    public string description;
    public Schematic schematic;
    public IImage preview;
    public DocumentRef document;
    public IScene scene;

    [Serializable]
    public class Schematic
    {
        public IImage image;
    	
    	[XmlElement("feature")]
        public Feature[] features = new Feature[0];
        
        #region Copy Constructor
        public Schematic() {}
        /// <summary>
        /// The image is shared with the source and each feature is copied. A null features array
        /// stays null.
        /// </summary>
        public Schematic (Schematic other)
        {
            image = other.image;
            features = other.features == null
                ? null
                : Array.ConvertAll(other.features, f => new Feature(f));
        }
        #endregion

        //model for a feature in the schematic; location is the feature center
        [Serializable]
        public class Feature : NamedEntity
        {
            //What type of thing this is
            [XmlAttribute]
            public Type type;
            public enum Type { Grabbable, StartPoint, Checkpoint, Goal, Obstacle }

            //Description to be displayed in a tooltip
            [XmlAttribute]
            public string desc;

            //Location in schematic's coordinate system
            public Serialization.Vector2 location;

            [XmlAttribute]
            public string name { get; set; }

            #region Copy Constructor
            public Feature() {}
            public Feature (Feature other)
            {
                type = other.type;
                name = other.name;
                desc = other.desc;
                location = new Serialization.Vector2(other.location);
            }
            #endregion
        }
    }

    [XmlArrayItem("point")]
    public StartingPoint[] startpoints = new StartingPoint[0];
    
    [Serializable]
    public class StartingPoint : NamedEntity
    {
        [XmlAttribute]
        public string name { get; set; } //Name to identify it

        [XmlAttribute]
        public string desc; //Name to be displayed to the player

        [XmlAttribute]
        public AllianceColor color; //Identify teams

        public override string ToString() { return desc; }

        #region Copy Constructor
        public StartingPoint() {}
        public StartingPoint (StartingPoint other)
        {
            name = other.name;
            desc = other.desc;
            color = other.color;
        }
        #endregion
    }

    [XmlArrayItem("achievement")]
    public AchievementRef[] achievements = new AchievementRef[0];

    [XmlArrayItem("achievement")]
    public AchievementRef[] requirements = new AchievementRef[0];

    #region Copy Constructor
    public LevelInfo() {}
    public LevelInfo (LevelInfo other)
    {
        name = other.name;
        description = other.description;
        // A null schematic stays null, while preview and document are shared references.
        schematic = other.schematic == null ? null : new Schematic(other.schematic);
        preview = other.preview;
        document = other.document;
        // Builds a new instance of the scene's runtime type and passes the source scene to its
        // constructor, so that type needs a constructor that accepts it.
        scene = (IScene)Activator.CreateInstance(other.scene.GetType(), other.scene);
        startpoints = Array.ConvertAll(other.startpoints, s => new StartingPoint(s));
        // Array.Clone copies the arrays but shares the AchievementRef elements.
        achievements = (AchievementRef[])other.achievements.Clone();
        requirements = (AchievementRef[])other.requirements.Clone();
    }
    #endregion

    // Static methods & properties:

    public static StartingPoint currentStartingPoint;

    public static AllianceColor TeamColor
    {
        // When no starting point is chosen, the null access throws and is caught, which gives
        // AllianceColor.None.
        get { try { return currentStartingPoint.color; } catch { return AllianceColor.None; } }
    }

    private static LevelInfo _current;

    public static LevelInfo current
    {
        get { return _current; }
        set
        {
            // Reassigning the same level keeps the chosen starting point. A different level resets
            // it.
            if (_current != value)
            {
                _current = value;

                // A null level, or one with no start points, leaves no starting point. A level
                // with points A and B selects A.
                if (_current == null || _current.startpoints.Length == 0)
                {
                    currentStartingPoint = null;
                }
                else
                {
                    currentStartingPoint = _current.startpoints[0];
                }
            }
        }
    }

    [XmlAttribute]
    public string name { get; set; }
}

public static class ExtensionsForNamedEntity
{
    /// <summary>
    /// Returns the first entry whose name matches exactly, or null when the list is null or has no
    /// match.
    /// </summary>
    public static T Lookup<T>(this IEnumerable<T> list, string name) where T : NamedEntity
    {
        if (list == null) return default(T);

        return list.FirstOrDefault(n => n.name == name);
    }
}

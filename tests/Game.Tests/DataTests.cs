/*
 * Loads the shipped product, robot and achievement data through the game's own loaders and checks
 * that the pieces refer to one another. Levels must point to scenes, start points, schematic
 * features and documents; robots to models, ports and motors; achievements to their meta entries.
 * The last test round-trips the serializable set, dictionary and colour wrappers through
 * XmlSerializer.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

/// <summary>The data files in Resources/ as the game's loaders read them.</summary>
public class DataTests
{
    [Fact]
    public void ProductGivesTheLevelsWithStartPointsAtSchematicFeatures()
    {
        World.Reset();
        var p = ProductInfo.ReadFromResource("totallyTubular");
        Assert.Equal(new[] { "1.0.0", "Menu", "badges" }, new[] { p.version, p.menuLevel, p.badgestore });
        var levels = p.categories[0].levels;
        Assert.Equal(new[] { "Cascade Effect", "Robot Skills", "CS2N Mode" }, levels.Select(l => l.name));
        foreach (var l in levels)
        {
            Assert.Equal("CascadeEffect", ((ResourceScene)l.scene).name);
            Assert.Contains(l.startpoints, s => s.color == AllianceColor.Red);
            Assert.Contains(l.startpoints, s => s.color == AllianceColor.Blue);
            // A lookup by each start point's name must find a schematic feature, and that
            // feature's x must be positive.
            Assert.All(l.startpoints, s => Assert.True(l.schematic.features.Lookup(s.name).location.x > 0));
            // Document paths resolve from the folder above Application.dataPath, then
            // documentbase, then the level's href.
            Assert.True(File.Exists(Path.Combine(Path.Combine(Path.GetDirectoryName(Application.dataPath), p.documentbase), l.document.href)));
        }
        // This order fixes what an index picks: start point 2 of the first level is BlueRamp.
        Assert.Equal(new[] { "RedRamp", "RedParking", "BlueRamp", "BlueParking" }, levels[0].startpoints.Select(s => s.name));
    }

    [Fact]
    public void RobotListFollowsThePlatformAndNamesRealPorts()
    {
        World.Reset(TPlatformType.Mac);
        Assert.Equal(new[] { "Tumbler", "Tumbler Arm" }, RobotInfo.List.Select(r => r.name));
        foreach (var r in RobotInfo.List)
        {
            Assert.NotNull(r.model.Load().GetComponent<RobotControl>());
            // Single requires exactly one Mac connection per motor and sensor, and its port must
            // exist on the current platform.
            Assert.All(r.motors.Concat<RobotInfo.Device>(r.sensors), d => Assert.NotNull(PlatformInfo.current.ports.Lookup(d.connections.Single(c => c.platform == TPlatformType.Mac).port)));
            Assert.All(r.levelsettings.driverControls.SelectMany(m => m.motors), m => Assert.NotNull(r.motors.Lookup(m.name)));
            // A negative z offset keeps the robot camera behind the robot.
            Assert.True(r.levelsettings.camera.cameraoffset.z < 0);
        }
        // Changing the platform type changes the list: two robots for LearningSuite and none for
        // Location.
        BinderData.PlatformType = TPlatformType.LearningSuite;
        Assert.Equal(2, RobotInfo.List.Length);
        BinderData.PlatformType = TPlatformType.Location;
        Assert.Equal("Location", PlatformInfo.current.name);
        Assert.Empty(RobotInfo.List);
    }

    [Fact]
    public void AchievementsLoadWithLevelAndOrdinalFromTheSlug()
    {
        World.Reset();
        Session.current = new GuestSession();
        var all = Session.current.GetAchievements();
        Assert.All(all, a => Assert.Equal(ProductInfo.current.shorttag, a.GetProductTag()));
        var veteran = Session.current.GetAchievementInfo("RVW-TT-2-CE-1");
        Assert.Equal(Achievement.Level.Progress, veteran.GetLevel());
        Assert.Equal(1, veteran.GetOrdinal());
        // The achievement's meta list is expected to hold five Motivation-level achievements.
        Assert.Equal(5, veteran.meta.DeRef().Count(a => a.GetLevel() == Achievement.Level.Motivation));
        Assert.Equal("Badges/Veteran", ((ResourceImage)veteran.icon).src);
        // Every achievement that a level refers to must resolve.
        Assert.All(ProductInfo.current.categories[0].levels.SelectMany(l => l.achievements), r => Assert.NotNull(r.DeRef()));
    }

    [Fact]
    public void SerializationTypesRoundTripThroughXml()
    {
        var set = RoundTrip(new Serialization.HashSet<AchievementRef> { new AchievementRef("a"), new AchievementRef("b") });
        // SetEquals ignores order, so the set passes whatever order its items come back in.
        Assert.True(set.SetEquals(new[] { new AchievementRef("b"), new AchievementRef("a") }));
        var map = RoundTrip(new Serialization.Dictionary<string, int> { { "x", 1 }, { "y", 2 } });
        Assert.Equal(2, map["y"]);
        Assert.Equal(2, map.Count);
        // The UnityEngine.Color argument converts implicitly to the Serialization.Color named for
        // T, and the result converts back on assignment.
        UnityEngine.Color c = RoundTrip<Serialization.Color>(new UnityEngine.Color(0.25f, 0.5f, 0.75f, 0.5f));
        Assert.Equal(new UnityEngine.Color(0.25f, 0.5f, 0.75f, 0.5f), c);
    }

    /// <summary>
    /// Serializes to a string and reads it back into a new value, so the equality checks confirm
    /// the data survived XML.
    /// </summary>
    static T RoundTrip<T>(T value)
    {
        var xs = new XmlSerializer(typeof(T));
        var w = new StringWriter();
        xs.Serialize(w, value);
        return (T)xs.Deserialize(new StringReader(w.ToString()));
    }
}

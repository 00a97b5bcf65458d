using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helpers: a fresh engine and game state, and the few objects a level scene holds.</summary>
public static class World
{
    /// <summary>The example host's setup on the platform, a logged-out session, the product's first level and robot.</summary>
    public static void Reset(TPlatformType platform = TPlatformType.Windows)
    {
        Scenes.Setup(platform);
        Session.current = new NullSession();
        ProductInfo.current = ProductInfo.ReadFromResource("totallyTubular");
        LevelInfo.current = ProductInfo.current.categories[0].levels[0];
        RobotInfo.current = RobotInfo.List.FirstOrDefault();
    }

    /// <summary>An active object with a component whose fields are set before it wakes.</summary>
    public static T Add<T>(string name, Action<T> setup = null, Vector3 position = default(Vector3)) where T : Component
    {
        var g = Scenes.Inactive(name);
        g.transform.position = position;
        var c = g.AddComponent<T>();
        setup?.Invoke(c);
        g.SetActive(true);
        return c;
    }

    /// <summary>A box collider at a position; a trigger unless solid.</summary>
    public static BoxCollider Box(string name, Vector3 position, Vector3 size, bool trigger = true)
    {
        return Add<BoxCollider>(name, b => { b.size = size; b.isTrigger = trigger; }, position);
    }

    /// <summary>A ball: a Grabbable rigidbody with a box collider and a HeldObject.</summary>
    public static Rigidbody Ball(Vector3 position, string name = "ball")
    {
        var body = Add<Rigidbody>(name, b => b.tag = "Grabbable", position);
        body.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        body.gameObject.AddComponent<HeldObject>();
        return body;
    }

    /// <summary>A level scene's core: a start point object per start point of the current level and a ChallengeManager, which spawns the robot on the next frame.</summary>
    public static ChallengeManager Level()
    {
        foreach (var sp in LevelInfo.current.startpoints)
            Box(sp.name, new Vector3(sp.color == AllianceColor.Red ? -1 : 1, 0, 0), new Vector3(0.6f, 0.4f, 0.6f)).gameObject.AddComponent<RobotDetector>();
        return Add<ChallengeManager>("ChallengeManager");
    }

    public static bool Shows(string text) { return ScreenLog.Entries.Any(e => e.text == text); }
}

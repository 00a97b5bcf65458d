/*
 * Records a robot and a ball through serializers, then plays the file back onto a second copy in a
 * reset world; a second test checks what a serializer sends. Objects are matched across runs by
 * the SharedObjectProperties ID that Ball sets, so a replayed hold lands on a new ball with the
 * same ID.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A run recorded through the serializers and played back onto puppets.</summary>
public class ReplayTests
{
    /// <summary>
    /// Selects Tumbler Arm and instantiates its model, which has an arm, a gripper and left and
    /// right motors.
    /// </summary>
    static GameObject Robot()
    {
        RobotInfo.current = RobotInfo.List.Lookup("Tumbler Arm");
        return (GameObject)Object.Instantiate(RobotInfo.current.model.Load());
    }

    static Rigidbody Ball(int id, Vector3 at)
    {
        var ball = World.Ball(at);
        ball.gameObject.AddComponent<SharedObjectProperties>().ID = id;
        return ball;
    }

    static float Joint(GameObject robot, string name) { return robot.transform.Find(name).GetComponent<RobotJoint>().Position; }

    [Fact]
    public void ARecordedRunPlaysBackOntoASecondCopy()
    {
        World.Reset();
        var file = Path.GetTempFileName();
        var robot = Robot();
        var ball = Ball(7, Vector3.zero);
        robot.GetComponentInChildren<HoldObject>().Hold(ball);
        // The recorder writes both serializers' data to the temp file.
        var rec = World.Add<Recorder>("recorder", r => { r.filename = file; r.serializers = new[] { robot.AddComponent<GameObjectSerializer>(), ball.gameObject.AddComponent<GameObjectSerializer>() }; });
        RobotCControl.RunProgram();
        // Motor 2 at full power drives during the half second recorded.
        new BinderData.Motor(2).Power.Value = 100;
        rec.StartRecording();
        Host.Seconds(0.5f);
        rec.StopRecording();

        World.Reset();
        var copy = Robot();
        // A new ball with the same ID 7 but placed at (2,0,0), so the held state must come from
        // the file.
        var again = Ball(7, new Vector3(2, 0, 0));
        var play = World.Add<Playback>("playback", p => { p.filename = file; p.puppets = new[] { copy.AddComponent<GameObjectPuppet>() }; });
        Host.Frame();
        play.playback = true;
        Host.Seconds(0.2f);
        Assert.True(play.playback);
        // After two more seconds playback has ended on its own. The gripper holds the new ball at
        // its position, and the joints round to 39, 72 and 0.
        Host.Seconds(2);
        var gripper = copy.GetComponentInChildren<HoldObject>();
        Assert.False(play.playback);
        Assert.Equal(again, gripper.holding[0]);
        Assert.True(Vector3.Distance(gripper.transform.position, again.position) < 1e-3f);
        Assert.Equal(new[] { 39.0, 72, 0 }, new[] { "arm", "rightMotor", "leftMotor" }.Select(j => System.Math.Round(Joint(copy, j), 1)));
        Assert.DoesNotContain(Host.Console, l => l.StartsWith("Error"));
        // Stopping after one frame leaves rightMotor at 0. A later full run ends at 72 again, so
        // each run starts from the beginning of the recording.
        play.playback = true;
        Host.Frame();
        play.playback = false;
        Host.Seconds(2);
        Assert.Equal(0, Joint(copy, "rightMotor"), 1);
        play.playback = true;
        Host.Seconds(2);
        Assert.False(play.playback);
        Assert.Equal(72, Joint(copy, "rightMotor"), 0);
        File.Delete(file);
    }

    [Fact]
    public void SerializersSendOnlyWhatChanged()
    {
        World.Reset();
        var robot = Robot();
        var serializer = robot.AddComponent<GameObjectSerializer>();
        var intake = World.Add<Intake>("intake", i => i.holding = new Rigidbody[2]);
        intake.transform.parent = robot.transform;
        var ball = Ball(7, Vector3.zero);
        // Full state has one key per serialized part, named as part:Type.
        Assert.Equal(new[] { "arm:Joint", "gripper:HoldObject", "intake:Intake", "leftMotor:Joint", "rightMotor:Joint" }, serializer.GetFullState().Keys.Cast<string>().OrderBy(k => k));
        Assert.False(serializer.HasData());
        // Holding the ball and setting the arm change only those two entries, and GetData clears
        // the pending changes.
        robot.GetComponentInChildren<HoldObject>().Hold(ball);
        robot.transform.Find("arm").GetComponent<RobotJoint>().Position = 30;
        Assert.True(serializer.HasData());
        Assert.Equal(new[] { "arm:Joint", "gripper:HoldObject" }, serializer.GetData().Keys.Cast<string>().OrderBy(k => k));
        Assert.False(serializer.HasData());
        intake.Hold(ball);
        // Slots are sent as ball IDs, with -1 for an empty slot.
        Assert.Equal(new[] { 7, -1 }, ((Hashtable)serializer.GetData()["intake:Intake"])["objId"]);
        // PutData takes the same form, filling slot 1 with the ball whose ID is 7. Its trOff value
        // comes back on the next GetData.
        intake.PutData(new Hashtable { { "objId", new[] { -1, 7 } }, { "trOff", .5f } });
        Assert.Equal(ball, intake.holding[1]);
        Assert.Equal(.5f, ((Hashtable)serializer.GetData()["intake:Intake"])["trOff"]);
    }
}

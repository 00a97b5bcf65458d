using UnityEngine;
using System.Linq;

/// <summary>
/// Added to the robot by TotallyTubular: the robot's own points for its alliance
/// (LevelInfo.TeamColor), on the alliance base, parked in its parking zone, or off the floor.
/// </summary>
public class RobotScore : MonoBehaviour
{
    public int basePoints = 20;
    public int parkingPoints = 20;
    public int offFloorPoints = 30;
    /// <summary>
    /// Heights within this of a surface count as resting on it.
    /// </summary>
    public float tolerance = 0.02f;

    private RobotControl control;
    private Transform allianceBase;
    private ParkingZoneScore parkingZone;

    void Awake()
    {
        // Found here, not in Start: TotallyTubular may ask for a score in the frame it adds this.
        control = GetComponent<RobotControl>();
        var game = (TotallyTubular)FindObjectOfType(typeof(TotallyTubular));
        if (game != null)
        {
            bool red = LevelInfo.TeamColor == AllianceColor.Red;
            allianceBase = red ? game.redBase : game.blueBase;
            parkingZone = red ? game.pzR : game.pzB;
        }
    }

    Bounds RobotBounds()
    {
        return control != null ? control.CalculateBounds() : new Bounds(transform.position, Vector3.zero);
    }

    /// <summary>
    /// basePoints while the robot stands on its alliance base: over it, lowest point at its top.
    /// </summary>
    public int getBaseScore()
    {
        if (allianceBase == null)
            return 0;
        var solids = allianceBase.FindComponentsInDescendents<Collider>().Where(c => !c.isTrigger).ToArray();
        if (solids.Length == 0)
            return 0;
        Bounds top = solids.Select(c => c.bounds).Encapsulate();
        Bounds robot = RobotBounds();
        bool overlaps = robot.min.x <= top.max.x && robot.max.x >= top.min.x && robot.min.z <= top.max.z && robot.max.z >= top.min.z;
        // Standing on it: the lowest point is at the base's top, not on the floor beside it.
        return overlaps && Mathf.Abs(robot.min.y - top.max.y) <= tolerance ? basePoints : 0;
    }

    /// <summary>
    /// parkingPoints while the robot's centre is over its alliance parking zone.
    /// </summary>
    public int getRobotParkingScore()
    {
        if (parkingZone == null || parkingZone.collider == null)
            return 0;
        Bounds zone = parkingZone.collider.bounds;
        Vector3 centre = RobotBounds().center;
        bool over = centre.x >= zone.min.x && centre.x <= zone.max.x && centre.z >= zone.min.z && centre.z <= zone.max.z;
        return over ? parkingPoints : 0;
    }

    /// <summary>
    /// offFloorPoints while the robot's lowest point is above the floor, as for rolling goals.
    /// </summary>
    public int getRobotFloorPos()
    {
        return RobotBounds().min.y > tolerance ? offFloorPoints : 0;
    }
}

using UnityEngine;

/// <summary>
/// A kickstand: scores while it is tipped more than knockedAngle from its pose at Start.
/// </summary>
public class KickStand : MonoBehaviour
{
    public int points = 30;
    public float knockedAngle = 30f;

    private Quaternion restRotation = Quaternion.identity;

    void Start()
    {
        restRotation = transform.rotation;
    }

    public int getKickStandScore()
    {
        return Quaternion.Angle(restRotation, transform.rotation) > knockedAngle ? points : 0;
    }
}

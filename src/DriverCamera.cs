/*
 * Moves this object to the red or blue marker on Awake, copying its position and rotation
 * according to LevelInfo.TeamColor; any other color leaves the object where it is.
 */
using UnityEngine;

public class DriverCamera : MonoBehaviour {

    public Transform redPosition;
    public Transform bluePosition;

    void Awake() {
        switch (LevelInfo.TeamColor) {
            case AllianceColor.Red:
                transform.position = redPosition.position;
                transform.rotation = redPosition.rotation;
                break;
            case AllianceColor.Blue:
                transform.position = bluePosition.position;
                transform.rotation = bluePosition.rotation;
                break;
        }
    }

}

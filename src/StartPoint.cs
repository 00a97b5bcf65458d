/*
 * Places a robot at this object's own transform. Subclasses can override that choice.
 */
using UnityEngine;

//Points where a robot can be placed
public class StartPoint : MonoBehaviour
{
    public virtual Transform GetRobotTransform(Transform currentRobot)
    {
        return transform;
    }
}

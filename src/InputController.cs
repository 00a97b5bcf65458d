/*
 * Maps driver input axes to robot motors and drives those motors each physics step while the
 * program emulator is not running, or at all times when allowInputControllerAlways is set.
 * OnRobotLoaded rebuilds the mapping list from the level's driver controls, resolving motor names
 * to RobotMotor components under the robot. FixedUpdate then takes the strongest axis of each
 * mapping and runs its motors with that value.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// All motors in one mapping receive the same output, taken from its axes.
    /// </summary>
    private class Mapping
    {
        public Axis[] axes = null;
        public RobotMotor[] motors = null;
    }
    private List<Mapping> mapping = new List<Mapping>();
    public bool allowInputControllerAlways = false;

    void Awake()
    {
        // Subscribes for later robot loads and, if a robot is already loaded, builds the mapping
        // at once.
        ChallengeManager cm = (ChallengeManager)FindObjectOfType(typeof(ChallengeManager));
        if (cm != null) {
            cm.RobotLoaded += OnRobotLoaded;
    	    if (cm.currentRobot) {
                OnRobotLoaded(cm.currentRobot.transform);
            }
        }
    }

    void OnRobotLoaded(Transform robot)
    {
        mapping.Clear();
        if (RobotInfo.current.levelsettings.driverControls == null)
        {
            return;
        }
        foreach (InputMapping m in RobotInfo.current.levelsettings.driverControls)
        {
            // Entries lacking either motors or axes are skipped.
            if (m.motors == null || m.axes == null)
            {
                continue;
            }
            Mapping map = new Mapping();
            map.axes = m.axes;
            // Each motor name may match several children; a name with no match, or an object
            // without RobotMotor, logs a warning and is dropped.
            map.motors = m.motors.SelectMany(mr => {
                var m2 = robot.FindAllInChildren(mr.name);
                if(!m2.Any()) {
                    Debug.LogWarning("Input Controller could not find motor object for "+mr.name);
                }
                return m2;
            }).Select(mo => {
                if (!mo) { return null; }
                var m2 = mo.GetComponent<RobotMotor>();
                if (!m2) {
                    Debug.LogWarning("Input Controller could not find motor component for " + mo.name);
                }
                return m2;
            }).Where(mi => mi).ToArray();
            mapping.Add(map);
        }
    }

    public bool InUse { get; private set; }

    void OnDisable()
    {
        InUse = false;
    }

    public float powerScale = 1.0f;

    void FixedUpdate()
    {
        if (RobotCControl.state != TEmulatorState.Running || allowInputControllerAlways)
        {
            InUse = false;
            foreach (Mapping m in mapping)
            {
                // Picks the axis value with the largest magnitude and keeps its sign, so -0.8 wins
                // over 0.5.
                float vel = m.axes.Select(a => a.Get()).MaxBy(a => Mathf.Abs(a));
                vel *= powerScale;
                // Values within 0.01 leave the motors untouched; larger ones are rounded to a
                // whole number and divided by 127, e.g. 63.4 gives 63/127.
                if (Mathf.Abs(vel) > 0.01)
                {
                    InUse = true;
                    foreach (RobotMotor mi in m.motors)
                    {
                        mi.RunMotor(Mathf.RoundToInt(vel) / 127.0f);
                    }
                }
            }
        }
        else if (InUse)
        {
            // When the emulator takes over, InUse is cleared once and the motors are no longer
            // driven from here.
            OnDisable();
        }
    }
}

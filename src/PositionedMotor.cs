/*
 * Declares a RobotMotor subtype that adds no members of its own.
 */
using UnityEngine;

public class PositionedMotor : RobotMotor
{
}

/*
 * Lists the two alliance colors, plus None for no alliance.
 */
using UnityEngine;

public enum AllianceColor
{
    None,
    Red,
    Blue
}

/*
 * Two tape kinds, USER and GOAL, for telling tapes apart by role.
 */
using UnityEngine;

public enum TapeType { USER, GOAL };

/*
 * Four login outcomes: one success value and three distinct error kinds.
 */
using UnityEngine;

public enum LoginResult { SUCCESS, ERROR_SEARCH, ERROR_UNKNOWN, ERROR_NO_ACCESS };

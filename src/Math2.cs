/*
 * Gives the square of a float, x times x.
 */
using UnityEngine;

public static class Math2
{
    public static float Square(float x)
    {
        return x * x;
    }
}

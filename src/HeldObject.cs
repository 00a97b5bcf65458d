/*
 * Holds only a reference to an owner Transform and has no behaviour of its own.
 */
using UnityEngine;

public class HeldObject : MonoBehaviour
{
    public Transform owner;
}

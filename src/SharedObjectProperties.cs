using UnityEngine;

/// <summary>
/// Stable integer ID of a ball or block, by which grippers share and replay what they hold.
/// </summary>
public class SharedObjectProperties : MonoBehaviour
{
    /// <summary>
    /// Set in the scene; 0 means unset, and Awake then gives the next free number.
    /// </summary>
    public int ID;

    private static int lastID;

    void Awake()
    {
        // IDs set in the scene move the counter past them, so given IDs stay distinct from them.
        if (ID == 0)
            ID = ++lastID;
        else
            lastID = Mathf.Max(lastID, ID);
    }
}

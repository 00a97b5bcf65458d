/*
 * Records the transform's local position and rotation once, as a neutral pose, and keeps them in
 * hidden serialized fields.
 */
using UnityEngine;

public class JointHelper : MonoBehaviour {

    [HideInInspector][SerializeField]
    private Vector3 localNeutralPosition;
    [HideInInspector][SerializeField]
    private Quaternion localNeutralRotation = Quaternion.identity;
    [HideInInspector][SerializeField]
    private bool initialized;

    /// <summary>
    /// The getters call Awake, so the pose is captured even when it is read before Unity has run
    /// Awake.
    /// </summary>
    public Vector3 LocalNeutralPosition { get { Awake(); return localNeutralPosition; } }
    public Quaternion LocalNeutralRotation { get { Awake(); return localNeutralRotation; } }

    void Awake()
    {
        if (!initialized)
        {
            localNeutralPosition = transform.localPosition;
            localNeutralRotation = transform.localRotation;
            initialized = true;
        }
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for classes that are not MonoBehaviours (the sessions), on one object that is
/// kept across scene loads. The object is created when first needed, and again if it was destroyed.
/// </summary>
public class Scheduler : MonoBehaviour {
    private static Scheduler instance;

    public static Coroutine startCoroutine(IEnumerator routine) {
        if (!instance) {
            var go = new GameObject("Scheduler");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<Scheduler>();
        }
        return instance.StartCoroutine(routine);
    }
}

/*
 * Applies one recorded snapshot to this object by giving each descendant ComponentPuppet the entry
 * stored under its own data name. Components missing from the snapshot are left untouched.
 */
using UnityEngine;
using System.Collections;


public class GameObjectPuppet : MonoBehaviour
{
    public string GetDataName() { return name + ":GameObject"; }

    public void PutData(Hashtable data)
    {
        foreach (ComponentPuppet p in this.FindComponentsInDescendents<ComponentPuppet>())
        {
            object item = data[p.GetDataName()];
            if (item != null)
                p.PutData(item);
        }
    }
}

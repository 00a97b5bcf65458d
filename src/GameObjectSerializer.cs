/*
 * Gathers the state of every ComponentSerializer below this object into one Hashtable keyed by
 * each component's data name. GetData keeps only components that report data, while GetFullState
 * takes all of them.
 */
using UnityEngine;
using System.Collections;

using System.Linq;

//Collects data from the components of a gameobject, so that they can be recorded or synchronised as a whole
public class GameObjectSerializer : MonoBehaviour
{
    public bool HasData() { return this.FindComponentsInDescendents<ComponentSerializer>().Any(s => s.HasData()); }
    public string GetDataName() { return name + ":GameObject"; }

    public Hashtable GetData()
    {
        var state = new Hashtable();
        foreach (ComponentSerializer comp in this.FindComponentsInDescendents<ComponentSerializer>())
            if (comp.HasData())
            {
                // Hashtable.Add throws if two components report the same data name.
                state.Add(comp.GetDataName(), comp.GetData());
            }
        return state;
    }

    public Hashtable GetFullState()
    {
        var state = new Hashtable();
        foreach (ComponentSerializer comp in this.FindComponentsInDescendents<ComponentSerializer>())
            state.Add(comp.GetDataName(), comp.GetData());
        return state;
    }
}

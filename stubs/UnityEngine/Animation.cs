// Stand-in for the Unity 4 engine: Animation (plays clips; Sample applies the enabled states' poses at once).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state) && clip != null && clip.name == name)
                    states[name] = state = new AnimationState(clip);
                return state;
            }
        }

        public void AddClip(AnimationClip newClip, string newName)
        {
            newClip.name = newName;
            states[newName] = new AnimationState(newClip);
        }

        public void Sample()
        {
            // Here each later state overwrites the pose of an earlier one, whereas Unity blends
            // the enabled states by weight.
            foreach (var state in states.Values)
                if (state.enabled && state.weight > 0)
                    state.clip.SampleAnimation(gameObject, state.time);
        }
    }
}

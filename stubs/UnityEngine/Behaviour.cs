// Stand-in for the Unity 4 engine: Behaviour (a component that can be enabled and disabled).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && owner.live && owner.activeInHierarchy)
                {
                    if (value)
                    {
                        mb.EnsureAwake();
                        Messages.Send(this, "OnEnable");
                    }
                    else
                        Messages.Send(this, "OnDisable");
                }
            }
        }

        /// <summary>
        /// Sets the flag without sending OnEnable or OnDisable as the enabled setter does; Unity
        /// has no such member.
        /// </summary>
        internal bool enabledRaw { get { return isEnabled; } set { isEnabled = value; } }
    }
}

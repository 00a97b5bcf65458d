// Stand-in for the Unity 4 engine: AnimationClip (curves on transform properties of the object and its children).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        struct Binding
        {
            public string path, property;
            public AnimationCurve curve;
        }

        readonly List<Binding> bindings = new List<Binding>();

        public float length { get; private set; }

        /// <summary>Binds a curve to localPosition.x/y/z, localEulerAngles.x/y/z or localScale.x/y/z of the child at relativePath.</summary>
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            // The type argument is ignored and every property is treated as a Transform property,
            // whereas Unity uses the type to choose the animated component.
            bindings.Add(new Binding { path = relativePath, property = propertyName, curve = curve });
            length = Mathf.Max(length, curve.EndTime);
        }

        public void SampleAnimation(GameObject go, float time)
        {
            foreach (var b in bindings)
            {
                var t = string.IsNullOrEmpty(b.path) ? go.transform : FindPath(go.transform, b.path);
                if (t == null) continue;
                var parts = b.property.Split('.');
                int axis = "xyz".IndexOf(parts[1][0]);
                float value = b.curve.Evaluate(time);
                switch (parts[0])
                {
                    case "localPosition": { var v = t.localPosition; v[axis] = value; t.localPosition = v; break; }
                    case "localScale": { var v = t.localScale; v[axis] = value; t.localScale = v; break; }
                    default: { var v = t.localEulerAngles; v[axis] = value; t.localEulerAngles = v; break; }
                }
            }
        }

        static Transform FindPath(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
                if (t != null) t = t.Find(part);
            return t;
        }
    }
}

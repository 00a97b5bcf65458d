// Stand-in for the Unity 4 engine: MeshRenderer (a Renderer for a mesh).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}

// Stand-in for the Unity 4 engine: Graphics (draws nothing; no renderer here).
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera = null)
        {
        }
    }
}

// Stands in for GraphicsUtils of Unity's post-processing stack (v1): the helper that disposes of
// the materials and textures the stack made.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}

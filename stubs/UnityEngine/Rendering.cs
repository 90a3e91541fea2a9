// Stands in for the Unity engine: renderers, materials, meshes and textures keep what is set and
// give it back; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
    }

    public class RenderTexture : Object
    {
    }
}

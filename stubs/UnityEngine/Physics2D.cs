// Stands in for the Unity engine: the 2D colliders. Only the save code uses them; they keep what is
// set and give it back, and take no part in queries or contacts.
namespace UnityEngine
{
    public enum CapsuleDirection2D
    {
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        public bool usedByComposite { get; set; }

        public bool usedByEffector { get; set; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public bool autoTiling { get; set; }

        public float edgeRadius { get; set; }

        public Vector2 size { get; set; }
    }

    public sealed class CapsuleCollider2D : Collider2D
    {
        public CapsuleDirection2D direction { get; set; }

        public Vector2 size { get; set; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; }
    }

    public sealed class CompositeCollider2D : Collider2D
    {
        public enum GenerationType
        {
        }

        public enum GeometryType
        {
        }

        public float edgeRadius { get; set; }

        public GenerationType generationType { get; set; }

        public GeometryType geometryType { get; set; }

        public float vertexDistance { get; set; }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        public float edgeRadius { get; set; }

        public Vector2[] points { get; set; }
    }
}

// Stands in for the Unity engine: physics queries against collider boxes, colliders, rigidbodies
// and trigger messages.
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public sealed class BoxCollider : Collider
    {
    }

    public sealed class SphereCollider : Collider
    {
    }

    public class Physics
    {
        // Called by the loop after each fixed step's FixedUpdate: trigger messages.
        internal static void Internal_Simulate()
        {
        }

        // Called by the loop once a frame before Update: OnMouseEnter / OnMouseExit / OnMouseDown.
        internal static void Internal_SendMouseEvents()
        {
        }
    }
}

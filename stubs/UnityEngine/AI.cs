// Stands in for the Unity engine: navigation (NavMeshAgent moves straight to its destination).
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        // Called by the loop once a frame after Update.
        internal static void Internal_UpdateAll(float deltaTime)
        {
        }
    }
}

// Stands in for NavMeshLink of Unity's NavMeshComponents package: a link between two points of the
// navigation mesh, given in the object's local space. The points are kept as they are set.
namespace UnityEngine.AI
{
    public class NavMeshLink : MonoBehaviour
    {
        public Vector3 startPoint;
        public Vector3 endPoint;
    }
}

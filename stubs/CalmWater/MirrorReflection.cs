// Stands in for MirrorReflection of the CalmWater asset: the water's reflection camera settings.
// Nothing is rendered here; the layers to reflect are kept as they are set.
using UnityEngine;

namespace CalmWater
{
    public class MirrorReflection : MonoBehaviour
    {
        public LayerMask reflectionMask = -1;
    }
}

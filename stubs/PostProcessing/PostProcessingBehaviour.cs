// Stands in for PostProcessingBehaviour of Unity's post-processing stack (v1): the camera
// component that holds the profile. Nothing is drawn here; the profile is kept and given back.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}

// Stands in for PostProcessingProfile of Unity's post-processing stack (v1): a shared asset with
// the effect settings; only depth of field is used by the game.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : Object
    {
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
    }
}

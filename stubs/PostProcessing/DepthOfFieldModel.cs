// Stands in for DepthOfFieldModel of Unity's post-processing stack (v1): whether depth of field is
// on and its settings, kept as they are set.
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public class DepthOfFieldModel
    {
        [Serializable]
        public struct Settings
        {
            /// <summary>
            /// Distance from the camera to the point in focus.
            /// </summary>
            public float focusDistance;
        }

        public bool enabled;
        public Settings settings;
    }
}

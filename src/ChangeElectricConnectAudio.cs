/*
 * An edit-mode tool: ticking _requestChange makes the next Update clear it and apply fixed audio
 * settings to every descendant whose name contains FX_WireConnect_Glow and that has an
 * AudioSource.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeElectricConnectAudio : MonoBehaviour {

    public bool _requestChange;

    private void ApplyChange(Transform changeParent) {

        // Recursion goes into every child, matched or not; this transform itself is never checked.
        foreach (Transform child in changeParent) {
            if (child.transform.name.Contains("FX_WireConnect_Glow")) {
                if (child.transform.GetComponent<AudioSource>() != null) {
                    SetValues(child.transform.GetComponent<AudioSource>());
                }
            }

            ApplyChange(child);
        }

    }

    private void SetValues(AudioSource audioTransform) {
        audioTransform.volume = 0.2F;
        audioTransform.spatialBlend = 1F;
        audioTransform.dopplerLevel = 0F;
        audioTransform.maxDistance = 40F;  
    }



   void Update() {
        if (_requestChange) {
            _requestChange = false;
            ApplyChange(this.transform);

        }
    }

}

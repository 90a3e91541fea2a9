/*
 * Needs an RtsCamera on the same object and disables itself in Start if there is none. Update only
 * returns early.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/RtsCamera-RtsEffectsUpdater")]
public class RtsEffectsUpdater : MonoBehaviour
{
    RtsCamera _ohCam;

    void Start()
    {
        _ohCam = this.GetComponent<RtsCamera>();
        if (_ohCam == null)
            this.enabled = false;
    }

    void Update()
    {
        if (_ohCam == null)
            return;
    }
}

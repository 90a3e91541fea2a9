using UnityEngine;

/// <summary>
/// Plays the power-down sound from the main camera when a machine stops. Machines that stop on the
/// same step restart the one sound rather than stacking copies.
/// </summary>
public class ShutDownAudioMain : MonoBehaviour
{
    public AudioSource _myAudioSource;

    public void ShutDownAudio()
    {
        _myAudioSource.Play();
    }
}

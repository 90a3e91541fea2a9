using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class ParticleSound : MonoBehaviour
{
    public AudioClip OnBirthSound;
    public ParticleSystem emitter;
    int particleNum;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Plays only when the live particle count rose since last frame, so several births in one
        // frame give one sound.
        if (particleNum < emitter.particleCount)
        {
            GetComponent<AudioSource>().clip = OnBirthSound;
            GetComponent<AudioSource>().Play();
        }
        particleNum = emitter.particleCount;
    }
}

/*
 * On Awake, tints this object's ParticleSystem start color with the RGB of the main camera's
 * PuffManager outside puff color, keeping the particle's own alpha.
 */
using UnityEngine;

public class TrainChangeColorParticle : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        Color trackColor =  Camera.main.transform.GetComponent<PuffManager>()._outsidePuffColor;

        ParticleSystem.MainModule main = transform.GetComponent<ParticleSystem>().main;
        // The gradient is a copy, so it is edited and then assigned back through the module.
        ParticleSystem.MinMaxGradient startColor = main.startColor;

        startColor.color = new Color(trackColor.r, trackColor.g, trackColor.b, transform.GetComponent<ParticleSystem>().main.startColor.color.a);
        main.startColor = startColor;
    }
}

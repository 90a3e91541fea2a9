/*
 * Starts every direct child's particle system when the object starts, then pauses them all two
 * seconds later.
 */
using UnityEngine;

public class CrateParticleTest : MonoBehaviour
{
    void Start()
    {
        foreach (Transform trans in transform)
        {
            trans.gameObject.SetActive(true);
            trans.GetComponent<ParticleSystem>().Play();
        }

        // Invoke looks up the method by this name string.
        Invoke("PauseMyChildren", 2f);
    }

    void PauseMyChildren()
    {
        foreach (Transform trans in transform)
        {
            trans.GetComponent<ParticleSystem>().Pause();
        }
    }
}

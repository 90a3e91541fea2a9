/*
 * Fades the alpha of every child mesh of a wall, in or out, with one coroutine at a time. Starting
 * one fade stops the other and clears its flags. The first child's alpha decides when a fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallFader : MonoBehaviour
{
    bool _fadingIn = false;
    bool _fadingOut = false;
    bool _fadedIn = false;
    bool _fadedOut = false;
    public void StartFadeIn()
    {
        // A request is ignored while the same fade is running or already finished. Repeated calls
        // each frame are therefore harmless.
        if (_fadingIn == false && _fadedIn == false)
        {
            StopAllCoroutines();
            _fadingOut = false;
            _fadedOut = false;
            StartCoroutine(FadeIn());
        }
    }

    IEnumerator FadeIn()
    {
        _fadingIn = true;
        // Requires at least one child with a MeshRenderer. Reading .material gives each renderer
        // its own material instance.
        Material myMat = transform.GetChild(0).GetComponent<MeshRenderer>().material;
        while(myMat.color.a < 1)
        {
            foreach(Transform child in transform)
            {
                Material childMat = child.GetComponent<MeshRenderer>().material;
                // Each fixed step adds 3 × fixedDeltaTime. At 0.02 that is 0.06, so a full fade
                // from 0 to 1 takes about 17 steps.
                childMat.color = new Color(childMat.color.r, childMat.color.g, childMat.color.b, childMat.color.a + Time.fixedDeltaTime * 3);
            }
            yield return new WaitForFixedUpdate();
        }
        _fadingIn = false;
        _fadedIn = true;
    }

    public void StartFadeOut()
    {
        if (_fadingOut == false && _fadedOut == false)
        {
            StopAllCoroutines();
            _fadingIn = false;
            _fadedIn = false;
            StartCoroutine(FadeOut());
        }
    }

    IEnumerator FadeOut()
    {
        _fadingOut = true;
        Material myMat = transform.GetChild(0).GetComponent<MeshRenderer>().material;
        // The loop stops once the first child's alpha reaches zero or below. The other children
        // are assumed to fade in step with it.
        while (myMat.color.a > 0)
        {
            foreach (Transform child in transform)
            {
                Material childMat = child.GetComponent<MeshRenderer>().material;
                childMat.color = new Color(childMat.color.r, childMat.color.g, childMat.color.b, childMat.color.a - Time.fixedDeltaTime * 3);
            }
            yield return new WaitForFixedUpdate();
        }
        _fadingOut = false;
        _fadedOut = true;
    }
}

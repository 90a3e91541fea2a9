/*
 * Starts the attached AudioSource at a random point in its clip, so copies of the sound play out
 * of step.
 */
using System;
using UnityEngine;

public class RandomizeAudioOnStart : MonoBehaviour
{
	private void Start()
	{
		base.transform.GetComponent<AudioSource>().time = UnityEngine.Random.Range(0f, base.transform.GetComponent<AudioSource>().clip.length);
	}
}

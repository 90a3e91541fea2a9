/*
 * MonoBehaviour whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;

public class PuffInside : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}

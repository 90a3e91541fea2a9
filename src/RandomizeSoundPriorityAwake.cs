/*
 * Holds six inspector priority flags and five private integer levels rising from 32 to 224; the
 * Awake body reads none of them.
 */
using UnityEngine;

public class RandomizeSoundPriorityAwake : MonoBehaviour
{
	private void Awake()
	{
	}

	public bool _veryVERYLowPriority;

	public bool _veryLowPriority;

	public bool _lowPriority;

	public bool _mediumPriority;

	public bool _highPriority;

	public bool _veryHighPriority;

	private int _highestValue = 32;

	private int _secondHighestValue = 64;

	private int _thirdHighestValue = 128;

	private int _fourthHighestValue = 192;

	private int _fifthHighestValue = 224;
}

/*
 * Plays interface feedback sounds by swapping the clip on one shared AudioSource, and build sounds
 * chosen by size on a second source. Each method assigns the clip right before Play, so starting a
 * sound stops whatever that source was playing.
 */
using UnityEngine;

public class CameraOrientedSoundEffects : MonoBehaviour 
{
	public AudioSource _myAudioSource;
	public AudioClip _selectionClip;
	public AudioClip _menuSelectionClip;
	public AudioClip _menuCloseClip;
	public AudioClip _deletionClip;
	public AudioClip _cantDoClip;

	public AudioSource _myBuildAudioSource;
	public AudioClip _buildClipSmall;
	public AudioClip _buildClipMedium;
	public AudioClip _buildClipLarge;
	public AudioClip _buildClipHuge;

	public void PlaySelectionClip()
	{
		_myAudioSource.clip = _selectionClip;
		_myAudioSource.Play();
	}

	public void PlayMenuSelectionClip()
	{
		_myAudioSource.clip = _menuSelectionClip;
		_myAudioSource.Play();
	}

	public void PlayMenuCloseClip()
	{
		_myAudioSource.clip = _menuCloseClip;
		_myAudioSource.Play();
	}

	public void PlayDeletionClip()
	{
		_myAudioSource.clip = _deletionClip;
		_myAudioSource.Play();
	}

	public void PlayCantDoClip()
	{
		_myAudioSource.clip = _cantDoClip;
		_myAudioSource.Play();
	}

	/// <summary>
	/// Size 0 to 3 selects small to huge. Any other value keeps the previous clip and replays it.
	/// Unlike the interface methods, this one skips a missing source instead of using it.
	/// </summary>
	public void PlayBuildClip(int size = 0)
	{
		if (_myBuildAudioSource != null)
		{
			switch (size)
			{
			case 0:
				_myBuildAudioSource.clip = _buildClipSmall;
				break;
			case 1:
				_myBuildAudioSource.clip = _buildClipMedium;
				break;
			case 2:
				_myBuildAudioSource.clip = _buildClipLarge;
				break;
			case 3:
				_myBuildAudioSource.clip = _buildClipHuge;
				break;
			}
			_myBuildAudioSource.Play();
		}
	}
}

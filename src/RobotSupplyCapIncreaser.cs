/*
 * Registers a structure with the RobotSupplyCapManager on the main camera so it counts toward the
 * robot supply cap. It also drives a looping particle effect and an audio object that show whether
 * the structure is active. AddToManager and RemoveFromManager pair up through an entry keyed by
 * the transform's instance ID, so the shared count changes at most once on each side. Awake
 * registers the optional mesh, and OnDestroy releases both meshes and the audio object.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotSupplyCapIncreaser : MonoBehaviour {
	public GameObject _audioSource;
	RobotSupplyCapManager _manager;
	public PowerWire _myWire;
	public ParticleSystem _myParticle;
	public TrainMesh _myMesh;
	public TrainMesh _dirtPlane;


    public void EnableParticle()
	{
		// Restarts only when the effect is stopped or set to play once, so repeated calls while it
		// is already looping leave it alone.
		if(!_myParticle.main.loop || !_myParticle.isPlaying)
		{
			ParticleSystem.MainModule partModule = _myParticle.main;
			partModule.loop = true;
			_myParticle.Play();
			_audioSource.gameObject.SetActive(true);
		}
	}

	public void DisableParticle()
	{
		if(_myParticle.isPlaying)
		{
			// Clearing loop rather than calling Stop lets the current cycle finish before the
			// effect ends.
			if(_myParticle.main.loop)
			{
				if(Camera.main != null)
				{
					Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
				}
				ParticleSystem.MainModule partModule = _myParticle.main;
				partModule.loop = false;
				if(_audioSource != null)
				{
					_audioSource.gameObject.SetActive(false);
				}
			}
		}
	}

	public void AddToManager()
	{
		if(_manager == null)
		{
			if(Camera.main != null)
			{
				_manager = Camera.main.GetComponent<RobotSupplyCapManager>();
			}
		}

		// The instance-ID key makes a repeated AddToManager leave the count unchanged, though the
		// particle is still enabled below.
		if(!_manager._supplyDict.ContainsKey(transform.GetInstanceID()))
		{
			_manager._supplyDict.Add(transform.GetInstanceID(), 0);
			_manager.IncreaseSupplyCapIncreaserCount();
		}
		EnableParticle();
	}

	public void RemoveFromManager()
	{
		if(_manager == null)
		{
			if(Camera.main != null)
			{
				_manager = Camera.main.GetComponent<RobotSupplyCapManager>();
			}
		}

		if(_manager != null)
		{
			if(_manager._supplyDict.ContainsKey(transform.GetInstanceID()))
			{
				_manager._supplyDict.Remove(transform.GetInstanceID());
				_manager.DecreaseSupplyCapIncreaserCount();
			}
		}
		DisableParticle();
	}

	public bool IsPowerConnected()
	{
		return _myWire._connectedWaterSupply;
	}

	void Awake()
	{
		if(_myMesh != null)
		{
			_myMesh.RegisterMesh();
		}
	}

	void OnDestroy()
	{
		if(_myMesh != null)
		{
			_myMesh.DestroyMe();
		}
		if(_dirtPlane != null)
		{
			_dirtPlane.DestroyMe();
		}
		if(_audioSource != null)
		{
			Destroy(_audioSource.gameObject);
		}
	}
}

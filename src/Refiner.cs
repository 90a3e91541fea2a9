/*
 * Refines one box at a time from a raw resource into its processed form, and drives the machine's
 * sound and particles. BeginWorkOnBox takes a box, starts the operating sound, looks up its work
 * time and pauses the work station's claw. CompleteWorkOnBox later rewrites the box, stops the
 * sound, releases both claws and pushes the box on. GetWorkTime, GetRefineResult and ApplyRefine
 * each hold the same six-type table and must change together.
 */
using System;
using UnityEngine;

public class Refiner : MonoBehaviour
{
	/// <summary>
	/// _workTime and _buildTime both start at the table value, for example 11 for Iron Ore.
	/// </summary>
	public void BeginWorkOnBox(Box receivedBox)
	{
		if (!this._operatingAudio.gameObject.activeSelf)
		{
			this._operatingAudio.gameObject.SetActive(true);
		}
		this._workTime = this.GetWorkTime(receivedBox._itemType);
		this._buildTime = this._workTime;
		this._entranceLoadStation._clawPaused = false;
		this._workLoadStation._clawPaused = true;
		this._boxWorkingOn = receivedBox;
	}

	/// <summary>
	/// The box is rewritten before PushBoxForward moves it, and _boxWorkingOn is cleared last, so
	/// GetBoxWorkingOn then returns empty.
	/// </summary>
	public void CompleteWorkOnBox(Box receivedBox)
	{
		if (this._operatingAudio.gameObject.activeSelf)
		{
			this._operatingAudio.gameObject.SetActive(false);
		}
		this.ApplyRefine(receivedBox);
		this._entranceLoadStation._clawPaused = false;
		this._workLoadStation._clawPaused = false;
		this._workLoadStation.PushBoxForward();
		this._boxWorkingOn = null;
	}

	public string GetBoxWorkingOn()
	{
		if (this._boxWorkingOn != null)
		{
			return this._boxWorkingOn._itemType;
		}
		return string.Empty;
	}

	/// <summary>
	/// Cleans up _aoPlane and both audio objects, each only if it is still assigned.
	/// </summary>
	private void OnDestroy()
	{
		if (this._aoPlane != null)
		{
			this._aoPlane.DestroyMe();
		}
		if (this._operatingAudio != null)
		{
			UnityEngine.Object.Destroy(this._operatingAudio.gameObject);
		}
		if (this._loopAudio != null)
		{
			UnityEngine.Object.Destroy(this._loopAudio.gameObject);
		}
	}

	/// <summary>
	/// Shows X when idle, otherwise the full table time rounded, for example 13 for Gold Ore.
	/// </summary>
	public string UIGetResourceTime()
	{
		if (this._boxWorkingOn == null)
		{
			return "X";
		}
		return Mathf.RoundToInt(this.GetWorkTime(this._boxWorkingOn._itemType)).ToString();
	}

	public float GetWorkTime(string boxType)
	{
		switch (boxType)
		{
		case "Crude Oil":
			return 15f;
		case "Coal Ore":
			return 10f;
		case "Iron Ore":
			return 11f;
		case "Gold Ore":
			return 13f;
		case "Green Grass":
			return 8f;
		case "Red Grass":
			return 9f;
		// Unknown types, including the empty string, take one second.
		default:
			return 1f;
		}
	}

	/// <summary>
	/// Predicts the held box's product without changing it; an unknown type maps to itself.
	/// </summary>
	public string GetRefineResult()
	{
		if (this._boxWorkingOn != null)
		{
			string itemType = this._boxWorkingOn._itemType;
			switch (itemType)
			{
			case "Crude Oil":
				return "Oil";
			case "Coal Ore":
				return "Coal";
			case "Iron Ore":
				return "Iron";
			case "Gold Ore":
				return "Gold";
			case "Green Grass":
				return "Green Grain";
			default:
				if (itemType == "Red Grass")
				{
					return "Red Grain";
				}
				return this._boxWorkingOn._itemType;
			}
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// A null box or an unknown type is left untouched; otherwise the type and its displayed plane
	/// change together.
	/// </summary>
	private void ApplyRefine(Box theBox)
	{
		if (theBox == null)
		{
			return;
		}
		string itemType = theBox._itemType;
		switch (itemType)
		{
		case "Crude Oil":
			theBox._itemType = "Oil";
			theBox.ChangeResourcePlane(true, "Oil", true);
			return;
		case "Coal Ore":
			theBox._itemType = "Coal";
			theBox.ChangeResourcePlane(true, "Coal", true);
			return;
		case "Iron Ore":
			theBox._itemType = "Iron";
			theBox.ChangeResourcePlane(true, "Iron", true);
			return;
		case "Gold Ore":
			theBox._itemType = "Gold";
			theBox.ChangeResourcePlane(true, "Gold", true);
			return;
		case "Green Grass":
			theBox._itemType = "Green Grain";
			theBox.ChangeResourcePlane(true, "Green Grain", true);
			return;
		default:
			if (itemType == "Red Grass")
			{
				theBox._itemType = "Red Grain";
				theBox.ChangeResourcePlane(true, "Red Grain", true);
				return;
			}
			break;
		}
	}

	/// <summary>
	/// Acts only when the first system is not already looping and playing. Both systems then loop
	/// and play, and the fire effect shows only while the loop sound is active and unmuted.
	/// </summary>
	public void EnableParticle()
	{
		if (!this._powerOnParticle.main.loop || !this._powerOnParticle.isPlaying)
		{
			if (!this._loopAudio.mute && this._loopAudio.gameObject.activeSelf)
			{
				this._fastFireParent.gameObject.SetActive(true);
			}
			ParticleSystem.MainModule main = this._powerOnParticle.main;
			main.loop = true;
			this._powerOnParticle.Play();
			main = this._powerOnParticle2.main;
			main.loop = true;
			this._powerOnParticle2.Play();
		}
	}

	/// <summary>
	/// Turning looping off rather than stopping lets particles already emitted finish; only the
	/// first system is checked before both change.
	/// </summary>
	public void DisableParticle()
	{
		if (this._fastFireParent.gameObject.activeSelf)
		{
			this._fastFireParent.gameObject.SetActive(false);
		}
		if (this._powerOnParticle.isPlaying && this._powerOnParticle.main.loop)
		{
			ParticleSystem.MainModule main = this._powerOnParticle.main;
			main.loop = false;
			main = this._powerOnParticle2.main;
			main.loop = false;
		}
	}

	public AudioSource _operatingAudio;

	public AudioSource _loopAudio;

	public AudioSource _shutdownAudio;

	public bool _hasBeenRunning;

	public float _buildTime = 10f;

	public float _workTime;

	public ConveyorUnloadingStation _entranceLoadStation;

	public ConveyorUnloadingStation _workLoadStation;

	public ConveyorUnloadingStation _exitLoadStation;

	public FactoryPowerConsumer _myConsumer;

	public Animation _myAnimation;

	public Animation _myFinishAnimation;

	public Box _boxWorkingOn;

	public TrainMesh _aoPlane;

	public ParticleSystem _powerOnParticle;

	public ParticleSystem _powerOnParticle2;

	public GameObject _fastFireParent;
}

/*
 * On start, registers this house as a bring-from source with the house manager and the alien
 * manager, both reached through PlayerPerspective on the main camera. It also moves its first
 * child vertically with coroutines that run on fixed updates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChargingHouse : MonoBehaviour 
{
	[HideInInspector] public int _healthPoints = 100;
	public List<GameObject> _lineUp = new List<GameObject>();
	public bool _occupied = false;
	private float _lowerSpeed = 5f;
	private float _raiseSpeed = 5f;

	// Use this for initialization
	void Start () 
	{
		AddToHouseGM();
	}

	/// <summary>
	/// Does nothing without a child; the coroutine it starts moves the first child upward.
	/// </summary>
	public void LowerCap()
	{
		if(transform.childCount > 0)
		{
			StartCoroutine(BeginRaise());
		}
	}

	IEnumerator BeginLower()
	{
		// Each fixed step moves the child down by fixedDeltaTime times 5, for example 0.1 with a
		// 0.02 s step; any overshoot is clamped so the loop ends exactly at -1.457.
		while(transform.GetChild(0).localPosition.y > -1.457f)
		{
			transform.GetChild(0).localPosition = new Vector3(transform.GetChild(0).localPosition.x, transform.GetChild(0).localPosition.y - Time.fixedDeltaTime * _lowerSpeed, transform.GetChild(0).localPosition.z);
			if(transform.GetChild(0).localPosition.y < -1.457f)
			{
				transform.GetChild(0).localPosition = new Vector3(transform.GetChild(0).localPosition.x, -1.457f, transform.GetChild(0).localPosition.z);
			}
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Does nothing without a child; the coroutine it starts moves the first child downward.
	/// </summary>
	public void RaiseCap()
	{
		if(transform.childCount > 0)
		{
			StartCoroutine(BeginLower());
		}
	}

	IEnumerator BeginRaise()
	{
		// Stops once local y is at or above -0.02.
		while(transform.GetChild(0).localPosition.y < -0.02f)
		{
			transform.GetChild(0).localPosition = new Vector3(transform.GetChild(0).localPosition.x, transform.GetChild(0).localPosition.y + Time.fixedDeltaTime * _raiseSpeed, transform.GetChild(0).localPosition.z);
			if(transform.GetChild(0).localPosition.y > 3f)
			{
				transform.GetChild(0).localPosition = new Vector3(transform.GetChild(0).localPosition.x, 3f, transform.GetChild(0).localPosition.z);
			}
			yield return new WaitForFixedUpdate();
		}
	}

	public void RemoveFromHouseGM()
	{
		if(Camera.main.transform.root.GetComponent<PlayerPerspective>()._houseGM._bringFrom.ContainsKey(this.transform.GetInstanceID()))
		{
			Camera.main.transform.root.GetComponent<PlayerPerspective>()._houseGM._bringFrom.Remove(this.transform.GetInstanceID());
		}
	}

	public void AddToHouseGM()
	{
		// The instance ID check prevents registering this house twice.
		if(!Camera.main.transform.root.GetComponent<PlayerPerspective>()._houseGM._bringFrom.ContainsKey(this.transform.GetInstanceID()))
		{
			Camera.main.transform.root.GetComponent<PlayerPerspective>()._houseGM.AddBringFromHouse(this.gameObject);
		}

		//add to alien too.
		if(!Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienEatPlantManager._bringFrom.ContainsKey(this.transform.GetInstanceID()))
		{
			Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienEatPlantManager.AddBringFromAliens(this.gameObject);
		}
	}
}

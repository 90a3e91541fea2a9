/*
 * Matches beacons with military robots that want one, keying every object by its transform's
 * instance ID. AddBeacon registers a beacon in _bringFrom and, if robots are waiting in
 * _waitingRequestBringFroms, hands it to the nearest waiting robot that can path there, or else to
 * the plain nearest. RequestBeacon works the other way round: it searches the registered beacons
 * for a robot. If none is found the robot joins the waiting list, and if one is found the robot
 * may be assigned to it. Both searches run as coroutines that yield one fixed update per
 * candidate, so they iterate over copies and recheck for destroyed objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BeaconGoalManager : MonoBehaviour
{
	/// <summary>
	/// Registered beacons keyed by transform instance ID; AddBeaconCo fills this and
	/// RequestBeaconCo reads it.
	/// </summary>
	public Dictionary<int, GameObject> _bringFrom = new Dictionary<int, GameObject>();
	public Dictionary<int, GameObject> _bringTo = new Dictionary<int, GameObject>();
	public Dictionary<int, GameObject> _waitingRequestBringTos = new Dictionary<int, GameObject>();
	/// <summary>
	/// Robots that asked for a beacon when none existed, keyed the same way; AddBeaconCo offers
	/// each newly added beacon to the nearest of them.
	/// </summary>
	public Dictionary<int, GameObject> _waitingRequestBringFroms = new Dictionary<int, GameObject>();

	public Dictionary<string, Dictionary<int, GameObject>> _waitingRequestBringTosTypeDict = new Dictionary<string, Dictionary<int, GameObject>>();
	public Dictionary<string, Dictionary<int, GameObject>> _waitingRequestBringFromsTypeDict = new Dictionary<string, Dictionary<int, GameObject>>();

	public Dictionary<string,Dictionary<int, Dictionary<int, GameObject>>> _bringFromTypeDict = new Dictionary<string, Dictionary<int, Dictionary<int, GameObject>>>();
	public Dictionary<string,Dictionary<int, Dictionary<int, GameObject>>> _bringToTypeDict = new Dictionary<string, Dictionary<int, Dictionary<int, GameObject>>>();

	/// <summary>
	/// Returns at once; the matching finishes over later fixed updates.
	/// </summary>
	public void AddBeacon(GameObject bringFrom)
	{
		StartCoroutine(AddBeaconCo(bringFrom));
	}

	IEnumerator AddBeaconCo(GameObject bringFrom)
	{
		//add source
		if(!_bringFrom.ContainsKey(bringFrom.transform.GetInstanceID()))
		{
			Debug.Log("_waitingRequestBringFroms.Count:"+_waitingRequestBringFroms.Count);
			if(!_bringFrom.ContainsKey(bringFrom.transform.GetInstanceID()))
			{
				_bringFrom.Add(bringFrom.transform.GetInstanceID(), bringFrom);
			}
			//start a robot
			if(_waitingRequestBringFroms.Count > 0)
			{
				GameObject returnObject = null;
				float closestBringFromDistanceSqrd = Mathf.Infinity;

				// Iterate over a snapshot: the loop yields, and other coroutines may change the
				// live dictionary in the meantime, which would invalidate an enumerator over it.
				Dictionary<int, GameObject> waitingRequestBringFromsCopy = new Dictionary<int, GameObject>(_waitingRequestBringFroms);

				foreach(GameObject aBringFromRequester in waitingRequestBringFromsCopy.Values)
				{
					if(aBringFromRequester != null && bringFrom != null) 
					{
						Vector3 requestPos = bringFrom.transform.position;
						float sqrMagDistance = (aBringFromRequester.transform.position - requestPos).sqrMagnitude;
						// The first pass keeps the nearest requester whose Robot reports it can
						// reach the beacon; starting from Mathf.Infinity lets the first reachable
						// one win.
						if(sqrMagDistance < closestBringFromDistanceSqrd && aBringFromRequester.GetComponent<Robot>().CanGoPosition(requestPos))
						{
							closestBringFromDistanceSqrd = sqrMagDistance;
							returnObject = aBringFromRequester;
						}
						// Checking one candidate per fixed update spreads the path checks over
						// several frames.
						yield return new WaitForFixedUpdate();
					}
				}

				//if no one can path, ignore that determination
				if(returnObject == null)
				{
					foreach(GameObject aBringFromRequester in waitingRequestBringFromsCopy.Values)
					{
						if(aBringFromRequester != null && bringFrom != null) 
						{
							Vector3 requestPos = bringFrom.transform.position;
							float sqrMagDistance = (aBringFromRequester.transform.position - requestPos).sqrMagnitude;
							if(sqrMagDistance < closestBringFromDistanceSqrd)
							{
								closestBringFromDistanceSqrd = sqrMagDistance;
								returnObject = aBringFromRequester;
							}
							yield return new WaitForFixedUpdate();
						}
					}
				}

				// A robot already attending a beacon or fighting aliens is skipped; it stays in
				// the waiting list and the beacon stays registered for later requests.
				if(returnObject != null && returnObject.GetComponent<MilitaryRobot>()._attendingMilitaryBeacon == false && returnObject.GetComponent<MilitaryRobot>()._fightingAliens == false && bringFrom != null)
				{
					returnObject.GetComponent<MilitaryRobot>().SetMilitaryBeacon(bringFrom);
					if(_waitingRequestBringFroms.ContainsKey(returnObject.transform.GetInstanceID()))
					{
						_waitingRequestBringFroms.Remove(returnObject.transform.GetInstanceID());
					}
				}
			}
		}
	}

	public void RequestBeacon(GameObject requestGO)
	{
		StartCoroutine(RequestBeaconCo(requestGO));
	}

	IEnumerator RequestBeaconCo(GameObject requestGO)
	{
		//add requestor
		if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID()))
		{
			//look for existing wait
			GameObject returnObject = null;
			float closestBringFromDistanceSqrd = Mathf.Infinity;
			// True only when the path-checked first pass chose the beacon; the fallback pass
			// leaves it false.
			bool canPathTo = false;

			Dictionary<int, GameObject> bringFromCopy = new Dictionary<int, GameObject>(_bringFrom);
			//first check who can path
			foreach(GameObject aBringFrom in bringFromCopy.Values)
			{
				if(aBringFrom != null && requestGO != null)
				{
					Vector3 requestPos = requestGO.transform.position;
					float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
					if(sqrMagDistance < closestBringFromDistanceSqrd && requestGO.GetComponent<Robot>().CanGoPosition(aBringFrom.transform.position))
					{
						closestBringFromDistanceSqrd = sqrMagDistance;
						returnObject = aBringFrom;
						canPathTo = true;
					}
					yield return new WaitForFixedUpdate();
				}
			}
			//if no one can path, ignore that determination
			if(returnObject == null)
			{
				foreach(GameObject aBringFrom in bringFromCopy.Values)
				{
					if(aBringFrom != null && requestGO != null)
					{
						Vector3 requestPos = requestGO.transform.position;
						float sqrMagDistance = (aBringFrom.transform.position - requestPos).sqrMagnitude;
						if(sqrMagDistance < closestBringFromDistanceSqrd)
						{
							closestBringFromDistanceSqrd = sqrMagDistance;
							returnObject = aBringFrom;
						}
						yield return new WaitForFixedUpdate();
					}
				}
			}

			// The robot may have been destroyed during the yields above.
			if(requestGO != null)
			{
				//determines how to act upon the bring target
				if(returnObject == null)
				{
					if(!_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID()))
					{
						_waitingRequestBringFroms.Add(requestGO.transform.GetInstanceID(), requestGO);
					}
				}
				else if(requestGO.GetComponent<Robot>()._bringFromTarget == null && requestGO.GetComponent<Robot>()._bringToTarget == null)
				{
					if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID()))
					{
						_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
					}
					if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID()))
					{
						_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
					}
					requestGO.GetComponent<MilitaryRobot>().SetMilitaryBeacon(returnObject);
				}
				//compare distance to bringfrom and bringto, if closer to bringfrom, path to
				else if(requestGO.GetComponent<Robot>()._bringToTarget != null && requestGO.GetComponent<Robot>()._bringFromTarget == null && canPathTo == true && requestGO.GetComponent<Robot>()._currentCollectionCount < requestGO.GetComponent<Robot>()._maxBringFromCollectionCount)
				{
					if((requestGO.GetComponent<Robot>()._bringToTarget.transform.position - requestGO.transform.position).sqrMagnitude > (returnObject.transform.position - requestGO.transform.position).sqrMagnitude)
					{
						if(_waitingRequestBringFroms.ContainsKey(requestGO.transform.GetInstanceID()))
						{
							_waitingRequestBringFroms.Remove(requestGO.transform.GetInstanceID());
						}
						if(_waitingRequestBringTos.ContainsKey(requestGO.transform.GetInstanceID()))
						{
							_waitingRequestBringTos.Remove(requestGO.transform.GetInstanceID());
						}
						requestGO.GetComponent<MilitaryRobot>().SetMilitaryBeacon(returnObject);
					}
				}
			}
		}
	}
}

/*
 * Holds every registered entrance and ticks each one every physics step, but only while all
 * entrances form one linked group. When they do not, it shows the red sign on all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TruckTunnelEntranceManager : MonoBehaviour
{
	public Dictionary<int, TruckTunnelEntrance> _trainDict = new Dictionary<int, TruckTunnelEntrance>();

	public Dictionary<int, TruckTunnelEntrance> _removeTrainDict = new Dictionary<int, TruckTunnelEntrance>();

	public bool _operationPermitted;

	private void FixedUpdate()
	{
		// Pending removals are applied before any entrance is ticked, so an entrance removed since
		// the last step gets no FixedUpdateBehavior call.
		foreach (int key in _removeTrainDict.Keys)
		{
			_trainDict.Remove(key);
		}
		_removeTrainDict.Clear();
		if (!_operationPermitted)
		{
			return;
		}
		foreach (TruckTunnelEntrance value in _trainDict.Values)
		{
			value.FixedUpdateBehavior();
		}
	}

	public void EvaluateTunnelsValidity()
	{
		if (_trainDict.Count == 1 || _trainDict.Count == 0)
		{
			_operationPermitted = true;
			return;
		}
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		int num = 0;
		foreach (TruckTunnelEntrance value in _trainDict.Values)
		{
			if (value != null && !value._amBeingDestroyed)
			{
				num = value.CountConnectedEntrances(dictionary);
				break;
			}
		}
		// Pending removals are subtracted from the expected total; for example, with 4 registered
		// and 1 pending removal, a count of 3 permits operation while a count of 2 does not.
		_operationPermitted = ((num < _trainDict.Count - _removeTrainDict.Count) ? false : true);
		foreach (TruckTunnelEntrance value2 in _trainDict.Values)
		{
			if (value2 != null)
			{
				value2._redSignObject.gameObject.SetActive(!_operationPermitted);
			}
		}
	}
}

/*
 * Counts active supply-cap structures and registered robots, and caps robots at that count times
 * _supplyPerSupplyCapIncreaser; for example, 3 structures at 10 each allow 30 robots.
 */
using UnityEngine;
using System.Collections.Generic;

public class RobotSupplyCapManager : MonoBehaviour {

	public int _supplyCapIncreaserCount = 0;
	public int _robotCount = 0;
	public Dictionary<int, Robot> _robotDict = new Dictionary<int, Robot>();
	public Dictionary<int, int> _supplyDict = new Dictionary<int, int>();
	public int _supplyPerSupplyCapIncreaser = 10;
	public int _maxRobotBays = 100;

    public bool CanBuildMoreRobotBays()
	{
		if(_supplyCapIncreaserCount < _maxRobotBays)
		{
			return true;
		}
		return false;
	}

	public bool CanBuildMoreRobot()
	{
		if(_supplyCapIncreaserCount * _supplyPerSupplyCapIncreaser > _robotDict.Count)
		{
			return true;
		}
		return false;
	}

	public void IncreaseSupplyCapIncreaserCount()
	{
		_supplyCapIncreaserCount ++;
	}

	public void DecreaseSupplyCapIncreaserCount()
	{
		_supplyCapIncreaserCount --;
		int id = 0;
		// Destroys robots, taking whichever key the dictionary enumerates first, until they fit
		// the reduced cap; with 2 structures left (cap 20) and 25 robots, five are removed.
		while(_supplyCapIncreaserCount * _supplyPerSupplyCapIncreaser < _robotDict.Count)
		{
			foreach(int i in _robotDict.Keys)
			{
				id = i;
				break;
			}
			Destroy(_robotDict[id].gameObject);
			_robotDict.Remove(id);
		}
	}
}

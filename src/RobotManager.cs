/*
 * Drives every registered robot from one component: each physics step and each frame it first
 * drops the robots queued in _robotRemoveDict from _robotDict, then calls per-robot behaviour on
 * the rest. FixedUpdate also visits one _robotList entry per step in round-robin order and asks it
 * to check its destination. Update walks the same list with its own cursor only to prune destroyed
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class RobotManager : FixedUpdateManager
{
	public Dictionary<int, Robot> _robotRemoveDict = new Dictionary<int, Robot>();
	public Dictionary<int, Robot> _robotDict = new Dictionary<int, Robot>();
	public List<Robot> _robotList = new List<Robot>();
	private List<float> _averageFPSValue = new List<float>();
	public int _updateRate = 1;
	private int _listIterationCountA = 0;
	private int _listIterationCountB = 0;
	private int _count = 0;
	
	void FixedUpdate()
	{
		_count++;
		if (_count > _updateRate) {
			_count = 0;
		}

		// Queued removals are applied here, before the loop below, because removing from
		// _robotDict while enumerating its values would throw.
		foreach (int aId in _robotRemoveDict.Keys) {
			if (_robotDict.ContainsKey(aId)) {
				_robotDict.Remove(aId);
			}
		}
		_robotRemoveDict.Clear();
		
		foreach (Robot aRobot in _robotDict.Values) {
			aRobot.FixedUpdateBehavior();
		}
		
		if (_robotList.Count > 0) {
			if (_listIterationCountA >= _robotList.Count) {
				_listIterationCountA = 0;
			}
			
			// A destroyed robot compares equal to null in Unity; removing it shifts the next robot
			// into this index, so the cursor stays put.
			if (_robotList[_listIterationCountA] == null) {
				_robotList.RemoveAt(_listIterationCountA);
			}
			else {
				_robotList[_listIterationCountA].CheckCanGoDestination();
				_listIterationCountA++;
			}
		}
	}

	void Update()
	{
		foreach (int aId in _robotRemoveDict.Keys) {
			if (_robotDict.ContainsKey(aId)) {
				_robotDict.Remove(aId);
			}
		}
		_robotRemoveDict.Clear();
		
		foreach (Robot aRobot in _robotDict.Values) {
			aRobot.AIManualMovement();
			aRobot.LateUpdateBehavior();
		}
		
		if (_robotList.Count > 0) {
			if (_listIterationCountB >= _robotList.Count) {
				_listIterationCountB = 0;
			}
			
			if (_robotList[_listIterationCountB] == null) {
				_robotList.RemoveAt(_listIterationCountB);
			}
			else {
				_listIterationCountB++;
			}
		}
	}
}

/*
 * Counts military robots at a beacon and keeps the beacon listed in the beacon manager's
 * _bringFrom only while it is under quota. It registers itself on Start, drops out once attendees
 * reach _militaryQuota, and registers again when one leaves and the count falls below it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MilitaryBeacon : MonoBehaviour
{
    public int _militaryQuota = 2;
    private int _currentAttendees;
    public bool _towerBeacon;

    private BeaconGoalManager _beaconGoalManager;

    private void Start()
    {
        _beaconGoalManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._beaconGoalManager;
        _beaconGoalManager.AddBeacon(transform.gameObject);
    }


    public void AttendBeacon()
    {
        _currentAttendees++;

        // With quota 2, the second arrival removes the entry, and a departure back to 1 re-adds it
        // in LeaveBeacon.
        if(_currentAttendees >= _militaryQuota && _beaconGoalManager._bringFrom.ContainsKey(transform.GetInstanceID()))
        {
            _beaconGoalManager._bringFrom.Remove(transform.GetInstanceID());
        }
    }

    public void LeaveBeacon()
    {
        _currentAttendees--;

        if (_currentAttendees < _militaryQuota && !_beaconGoalManager._bringFrom.ContainsKey(transform.GetInstanceID()))
        {
            _beaconGoalManager.AddBeacon(transform.gameObject);
        }
    }

}

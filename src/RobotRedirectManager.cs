/*
 * Checks one robot per fixed step in round-robin order. It clears the robot's bring-from or
 * bring-to target when CanGoPosition reports that the target's position cannot be reached, and
 * drops destroyed robots from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotRedirectManager : MonoBehaviour
{
    public List<Robot> _robotList = new List<Robot>();

    private int _checkCount;

    private void FixedUpdate()
    {
        if (_checkCount < _robotList.Count)
        {
            Robot rob = _robotList[_checkCount];
            if (rob == null)
            {
                // The index is not advanced because the next robot shifts into this slot.
                _robotList.RemoveAt(_checkCount);
            }
            else
            {
                if (rob._bringFromTarget != null)
                {
                    if (!rob.CanGoPosition(rob._bringFromTarget.transform.position))
                    {
                        rob._bringFromTarget = null;
                    }
                }
                
                if (rob._bringToTarget != null)
                {
                    if (!rob.CanGoPosition(rob._bringToTarget.transform.position))
                    {
                        rob._bringToTarget = null;
                    }
                }

                _checkCount += 1;
            }
        }
        else
        {
            // Wrapping takes a step of its own, so each full pass spends one extra step doing no
            // check.
            _checkCount = 0;
        }
    }
}

/*
 * A trigger volume with two modes. With _heightChangeTrigger set, it records each robot once and
 * keeps a shared _enteredTriggerCount on the robot. A robot uses factory bob heights while inside
 * any such trigger and switches back to outside heights when the count reaches zero, so
 * overlapping triggers work. Otherwise it moves the robot's meshes, and those of any held box,
 * into or out of _myBuilding and sets _outside. OnDisable releases every robot this trigger still
 * holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotMeshRegisterTrigger : MonoBehaviour
{
    public FactoryBuilding _myBuilding;
    public bool _heightChangeTrigger = false;

    private Dictionary<int, Robot> _robotDict = new Dictionary<int, Robot>();
    
    private void OnTriggerEnter(Collider col)
    {
        if (_heightChangeTrigger == true)
        {
            Robot rob = col.transform.root.GetComponent<Robot>();
            if (rob != null)
            {
                // A robot with several colliders fires several enters; keying by its root
                // transform ID counts it only once per trigger.
                if (!_robotDict.ContainsKey(rob.transform.GetInstanceID()))
                {
                    _robotDict.Add(rob.transform.GetInstanceID(), rob);
                    rob._enteredTriggerCount += 1;
                    rob.SetFactoryBobHeightValues();
                }
            }
        }
        else
        {
            Robot aRobot = col.transform.root.GetComponent<Robot>();
            if (aRobot != null)
            {
                aRobot.AddMyMeshesToFactory(_myBuilding);
                if (aRobot._myHeldBox != null)
                {
                    aRobot._myHeldBox.AddVariableMeshRenderersToBuilding(_myBuilding);
                }
                aRobot._outside = false;
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (_heightChangeTrigger == true)
        {
            Robot rob = col.transform.root.GetComponent<Robot>();
            if (rob != null)
            {
                if (_robotDict.ContainsKey(rob.transform.GetInstanceID()))
                {
                    _robotDict.Remove(rob.transform.GetInstanceID());
                    rob._enteredTriggerCount -= 1;
                    // Clamped to zero so extra exits cannot leave the count negative.
                    if (rob._enteredTriggerCount <= 0)
                    {
                        rob._enteredTriggerCount = 0;
                        rob.SetOutsideBobHeightValues();
                    }
                }
            }
        }
        else
        {
            Robot aRobot = col.transform.root.GetComponent<Robot>();
            if (aRobot != null)
            {
                aRobot.RemoveMyMeshesFromFactory(_myBuilding);
                if (aRobot._myHeldBox != null)
                {
                    // Passing null detaches the held box's renderers from any building.
                    aRobot._myHeldBox.AddVariableMeshRenderersToBuilding(null);
                }
                aRobot._outside = true;
            }
        }
    }

    /// <summary>
    /// Each robot still recorded has its count reduced as if it had exited, so clearing the record
    /// here leaves no counts behind.
    /// </summary>
    private void OnDisable()
    {
        foreach (Robot rob in _robotDict.Values)
        {
            if (rob != null)
            {
                rob._enteredTriggerCount -= 1;
                if (rob._enteredTriggerCount <= 0)
                {
                    rob._enteredTriggerCount = 0;
                    rob.SetOutsideBobHeightValues();
                }
            }
        }
        
        _robotDict.Clear();
    }
}

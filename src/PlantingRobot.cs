/*
 * A robot that fetches seeds from a container and plants them in dirt, or heads to a charging
 * house when its battery is empty. Here the bring-to target is where seeds are picked up, and the
 * bring-from target is the dirt to plant in, or the house while _goingToHouse is set. Each physics
 * tick RequestTarget queues the robot with the dirt manager's GoalManager for the target that fits
 * its load, and PursueTarget is then called. ArriveBringToAction and ArriveBringFromAction update
 * the load and clear both targets so the next tick requests again. _currentCollectionCount is the
 * seed load: zero sends the robot to fetch seeds, and anything above zero sends it to plant.
 */
using System.Collections.Generic;
using UnityEngine;
using S_Inventory;

public class PlantingRobot : Robot
{
    // Start is called before the first frame update

    private void Start()
    {
        StartupFunction();

        // This one GoalManager serves both the seed-source and the dirt requests made in
        // RequestTarget.
        _goalManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._dirtManager.transform.GetComponent<GoalManager>();
    }





    public override void ArriveBringFromAction()
    {
        //pour seed/fertiliser into this dirt
        if (_goingToHouse)
        {
            if (!_bringFromTarget.GetComponent<ChargingHouse>()._occupied)
            {
                ArriveHouse();
            }
        }
        else
        {
            _doingAction = true;
            Dirt currentDirt = _bringFromTarget.GetComponent<Dirt>();
            // Dirt that is already planted costs no seed, because the count is decremented only
            // after a plant is made.
            if (!currentDirt.planted)
            {
                GameObject instantiateObj;

                // Only the first stored seed type is used; the break leaves after one plant, so
                // one seed plants one dirt.
                foreach (string key in _storedItems.Keys)
                {
                    //instantiate specific plant.
                    currentDirt.planted = true;

                    // Raises the plant by half the dirt's local y scale along its up axis, so dirt
                    // scaled 0.4 high puts the plant 0.2 above its centre.
                    Vector3 position = currentDirt.transform.position + (currentDirt.transform.localScale.y * currentDirt.transform.up) / 2.0f;
                    Quaternion rotation = currentDirt.transform.rotation;

                    // The prefab path comes from PlantFromSeedType, where only a "Seed" key maps
                    // to a prefab name.
                    instantiateObj = Instantiate(Resources.Load(PlantFromSeedType(key), typeof(GameObject)), position, rotation) as GameObject;
                   
                    instantiateObj.GetComponent<Plant>()._myDirt = currentDirt; //Assign reference.

                    // The new plant receives the save loader found on the camera's root object and
                    // a fresh identifier generated by that loader.
                    instantiateObj.GetComponent<SaveReport>()._saveLoader = Camera.main.transform.root.GetComponent<PlayerPerspective>()._saveLoader;
                    instantiateObj.GetComponent<SaveReport>()._identifier = instantiateObj.GetComponent<SaveReport>()._saveLoader.GenerateID();
                    // Removes the dirt from the dirt manager's bring-from lists, so it is no
                    // longer offered as a planting target.
                    RemoveDirtFromDirtManager(currentDirt.transform.gameObject); // Tell Dirtmanager it has been planted
                    break;
                }

                _currentCollectionCount--;

            }

            Debug.Log("collection count: " + _currentCollectionCount);


            // Example: a robot carrying 3 seeds takes the count 3, 2, 1, 0 over three plantings;
            // at 0 the remembered types and stored items are reset, so the next request fetches
            // seeds of any type.
            if (_currentCollectionCount <= 0)
            {
                _currentCollectionCount = 0;
                _requestBringFromType = string.Empty;
                _requestBringToType = string.Empty;
                _storedItems.Clear();
            }

            // Both targets and both waiting flags are cleared so RequestTarget queues the robot
            // again on its next tick.
            _inBringFromWaitingList = false;
            _inBringToWaitingList = false;
            _bringToTarget = null;
            _bringFromTarget = null;
            _doingAction = false;


        }
    }

    public string PlantFromSeedType(string seedType)
    {
        string plantType = string.Empty;

        // Maps a seed item name to a Resources path, and unmatched names return an empty string.
        switch (seedType)
        {
            case "Seed":
                plantType = "OrangeFruitC";
                break;

        }
        return plantType;
    }

    public override void ArriveBringToAction()
    {
        //pick up seeds/fertiliser from mill
        Debug.Log("ArriveBringFromAction");
        Debug.Log(_currentCollectionCount + " before");
        _inBringFromWaitingList = false;
        _inBringToWaitingList = false;


        // Asks only for the room left: with _maxBringFromCollectionCount 5 and 2 carried, up to 3
        // seeds are removed. The returned dictionary maps each item name to the amount actually
        // given.
        Dictionary<string, int> getItems = _bringToTarget.transform.GetComponent<S_Inventory.Container>().RobotRemoveItem("Seed", _maxBringFromCollectionCount - _currentCollectionCount);

        foreach (string key in getItems.Keys)
        {
            // The received type is remembered so later requests for both source and dirt ask for
            // that type.
            _requestBringFromType = key;
            _requestBringToType = key;

            if (_storedItems.ContainsKey(key))
            {
                _storedItems[key] += getItems[key];
                _currentCollectionCount += getItems[key];
            }
            else
            {
                _storedItems[key] = getItems[key];
                _currentCollectionCount += getItems[key];
            }
        }

        // Receiving nothing leaves the count at 0 and clears the remembered types, so the next
        // request falls back to any source.
        if (_currentCollectionCount <= 0)
        {
            _currentCollectionCount = 0;
            _requestBringFromType = string.Empty;
            _requestBringToType = string.Empty;
            _storedItems.Clear();
        }

        Debug.Log(_currentCollectionCount + " after");

        // With both targets null and seeds carried, the next RequestTarget asks for dirt.
        _bringFromTarget = null;
        _bringToTarget = null;

    }

    /// <summary>
    /// Instantiates the prefab at the robot's position and places the copy in this robot's
    /// Container at the given slot.
    /// </summary>
    private void AddItemToMyContainer(GameObject addPrefab, int slot)
    {
        Debug.Log("AddItemToMyContainer");
        Debug.Log(addPrefab.name);
        GameObject instantPrefab = Instantiate(addPrefab, transform.position, Quaternion.identity) as GameObject;
        transform.GetComponent<Container>().AddItem(instantPrefab.transform, slot);
    }

    /// <summary>
    /// Removes this robot from the robot dictionary and from both waiting lists of the dirt
    /// manager's GoalManager when it is disabled.
    /// </summary>
    private void OnDisable()
    {
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._robotManager._robotDict.Remove(transform.GetInstanceID());

        GoalManager _myGoalManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._dirtManager.transform.GetComponent<GoalManager>();

        if (_myGoalManager._waitingRequestBringFroms.ContainsKey(transform.GetInstanceID()))
        {
            _myGoalManager._waitingRequestBringFroms.Remove(transform.GetInstanceID());
        }
        if (_myGoalManager._waitingRequestBringTos.ContainsKey(transform.GetInstanceID()))
        {
            _myGoalManager._waitingRequestBringTos.Remove(transform.GetInstanceID());
        }

    }


    public override void FixedUpdateBehavior()
    {
        // Nothing is requested or pursued while the robot is off the NavMesh or while _doingAction
        // is set.
        if (_myAgent.isOnNavMesh && !_doingAction)
        {
            RequestTarget();
            PursueTarget();
            CheckSwitchAvoidanceQuality();

        }
    }


    public override void RequestTarget()
    {
        // Requests are made only when the robot holds no target and is not inside the house.
        if (_bringFromTarget == null && _bringToTarget == null && !_insideHouse)
        {
            if (_currentBatteryAmount > 0.0f)
            {
                _goingToHouse = false;

                // An empty load sends the robot to a seed source, and any load sends it to dirt.
                if (_currentCollectionCount <= 0)
                {



                    //Request bring to
                    if (!_inBringToWaitingList)
                    {
                        Debug.Log("RequestBringTo");
                        Debug.Log(_requestBringToType);
                        // A remembered type narrows the request to that type; otherwise any type
                        // is accepted.
                        if (_requestBringToType != string.Empty)
                        {
                            _goalManager.RequestBringToCoTypePriorityStart(transform.gameObject, _requestBringToType);
                        }
                        else
                        {
                            _goalManager.RequestBringToCoPriorityStart(transform.gameObject);
                        }
                        _inBringToWaitingList = true;
                    }
                }
                else
                {


                    if (!_inBringFromWaitingList)
                    {
                        Debug.Log("RequestBringFrom");
                        Debug.Log(_requestBringFromType);
                        if (_requestBringFromType != string.Empty)
                        {
                            _goalManager.RequestBringFromCoTypePriorityStart(transform.gameObject, _requestBringFromType);
                        }
                        else
                        {
                            _goalManager.RequestBringFromCoPriorityStart(transform.gameObject);
                        }
                        _inBringFromWaitingList = true;
                    }
                }


            }
            else
            {
                // With an empty battery the house request replaces all work, and _goingToHouse
                // makes ArriveBringFromAction treat the target as a ChargingHouse.
                _goingToHouse = true;

                if (!_inHouseWaitingList)
                {
                    Debug.Log("request house");
                    _houseManager.RequestBringFromCoHouseStart(transform.gameObject);
                    _inHouseWaitingList = true;
               
                }
            }
        }
    }

    /// <summary>
    /// Walks the dirt manager's nested dictionaries by item type, then priority, then instance ID,
    /// and removes this dirt's entry; each level is checked first, so dirt that is not listed
    /// leaves them unchanged.
    /// </summary>
    public void RemoveDirtFromDirtManager(GameObject dirt)
    {
        Debug.Log("A");
        Dirt myDirt = dirt.GetComponent<Dirt>();
        GoalManager _dirtManager =  Camera.main.transform.parent.GetComponent<PlayerPerspective>()._dirtManager;

        if (_dirtManager._bringFromTypeDict.ContainsKey(myDirt._singleItemType))
        {
            Debug.Log("B");
            if (_dirtManager._bringFromTypeDict[myDirt._singleItemType].ContainsKey(myDirt._itemCollectionPriority))
            {
                Debug.Log("C");
                if (_dirtManager._bringFromTypeDict[myDirt._singleItemType].ContainsKey(myDirt._itemCollectionPriority))
                {
                    Debug.Log("D");
                    if (_dirtManager._bringFromTypeDict[myDirt._singleItemType][myDirt._itemCollectionPriority].ContainsKey(myDirt.transform.GetInstanceID()))
                    {
                        Debug.Log("REMOVED DIRT BRING FROM!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                        _dirtManager._bringFromTypeDict[myDirt._singleItemType][myDirt._itemCollectionPriority].Remove(myDirt.transform.GetInstanceID());
                    }
                }
            }
        }
    }

}

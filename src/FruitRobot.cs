/*
 * Drives a harvesting robot built on the Robot base. At its pickup target it either docks at a
 * free charging house or harvests a plant: the plant's items are added to its stored counts and
 * the plant object is destroyed. At its drop-off target, a coroutine spawns one object per stored
 * unit into the target's container and then subtracts what was delivered. While that coroutine
 * runs, _doingAction stops FixedUpdateBehavior from requesting or pursuing targets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FruitRobot : Robot
{
    // Start is called before the first frame update
    void Start()
    {
        StartupFunction();
        // Found through the camera parent's PlayerPerspective, the same path OnDisable uses.
        _goalManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>();
    }

    public override void ArriveBringToAction()
    {
        StartCoroutine(BringToActionCo());
    }

    private IEnumerator BringToActionCo()
    {
        // Set first so FixedUpdateBehavior skips targeting while this coroutine spans several
        // physics steps.
        _doingAction = true;
        Dictionary<string, int> fruitReduction = new Dictionary<string, int>();

        foreach (string aFruit in _storedItems.Keys)
        {
            fruitReduction.Add(aFruit, 0);

            int fruitCount = _storedItems[aFruit];

            // The prefab is loaded from Resources by the item name with C appended.
            GameObject fruitGO = Resources.Load(aFruit + "C", typeof(GameObject)) as GameObject;

            while (fruitCount > 0)
            {
                GameObject fruitObject = Instantiate(fruitGO, transform.position, transform.rotation);

                // A refused item is destroyed and the rest of that item type is skipped. With 5
                // stored and room for 3, it delivers 3 and keeps 2.
                if(_bringToTarget.GetComponent<S_Inventory.Container>().AddItemBool(fruitObject.transform, 0))
                {
                    fruitReduction[aFruit]++;
                }
                else
                {
                    Destroy(fruitObject);
                    break;
                }

                fruitCount--;

                // One item per physics step.
                yield return new WaitForFixedUpdate();
            }

            yield return new WaitForFixedUpdate();
        }

        //from this script
        foreach (string fruit in fruitReduction.Keys)
        {
            // Counts are reduced only after every type has been tried, by the number actually
            // accepted.
            _currentCollectionCount -= fruitReduction[fruit];
            _storedItems[fruit] -= fruitReduction[fruit];
        }
        
        // Once nothing is carried, both request types and the stored items are reset.
        if (_currentCollectionCount <= 0)
        {
            _currentCollectionCount = 0;
            _requestBringFromType = string.Empty;
            _requestBringToType = string.Empty;
            _storedItems.Clear();
        }

        _inBringFromWaitingList = false;
        _inBringToWaitingList = false;

        _bringToTarget = null;
        _doingAction = false;
    }

    public override void ArriveBringFromAction()
    {
        if (_goingToHouse)
        {
            Debug.Log(_bringFromTarget.GetComponent<ChargingHouse>()._occupied);

            // Docks only when the charging house is free; otherwise nothing happens on arrival.
            if (!_bringFromTarget.GetComponent<ChargingHouse>()._occupied)
            {
                ArriveHouse();
            }
        }
        else
        {
            _inBringFromWaitingList = false;
            _inBringToWaitingList = false;

            Dictionary<string, int> harvestItems = _bringFromTarget.GetComponent<Plant>().GetItemsRobot();

            // The dirt is marked unplanted and the plant's save record is removed before the
            // object is destroyed.
            _bringFromTarget.GetComponent<Plant>()._myDirt.planted = false;
            _bringFromTarget.GetComponent<SaveReport>().DestroyFunction();
            Destroy(_bringFromTarget.gameObject);

            foreach (string key in harvestItems.Keys)
            {
                // Both request types are overwritten for each key, so after the loop they name the
                // last harvested item.
                _requestBringFromType = key;
                _requestBringToType = key;
                if (_storedItems.ContainsKey(key))
                {
                    _storedItems[key] += harvestItems[key];
                    _currentCollectionCount += harvestItems[key];
                }
                else
                {
                    _storedItems[key] = harvestItems[key];
                    _currentCollectionCount += harvestItems[key];
                }
            }
            Debug.Log(_currentCollectionCount + " after");
        }
    }

    /// <summary>
    /// Spawns the prefab at the robot with no rotation and puts it into the robot's own container
    /// at the given slot.
    /// </summary>
    void AddItemToMyContainer(GameObject addPrefab, int slot)
    {
        Debug.Log("AddItemToMyContainer");
        Debug.Log(addPrefab.name);
        GameObject newItem = Instantiate(addPrefab, transform.position, Quaternion.identity);

        transform.GetComponent<S_Inventory.Container>().AddItem(newItem.transform, slot);
    }

    private void OnDisable()
    {
        // Unregisters by transform instance ID from the robot manager and from both GoalManager
        // waiting lists, so none of them still holds the disabled robot.
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._robotManager._robotDict.Remove(this.transform.GetInstanceID());

        GoalManager _gm = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>();

        if (_gm._waitingRequestBringFroms.ContainsKey(this.transform.GetInstanceID()))
        {
            _gm._waitingRequestBringFroms.Remove(this.transform.GetInstanceID());
        }

        if (_gm._waitingRequestBringTos.ContainsKey(this.transform.GetInstanceID()))
        {
            _gm._waitingRequestBringTos.Remove(this.transform.GetInstanceID());
        }
    }

    public override void FixedUpdateBehavior()
    {
        if (_myAgent.isOnNavMesh)
        {
            if (!_doingAction)
            {
                RequestTarget();
                PursueTarget();
                CheckSwitchAvoidanceQuality();
            }
        }
    }
}

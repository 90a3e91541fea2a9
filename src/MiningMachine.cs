/*
 * Registers on Start with the player's mine manager, which then calls FixedUpdateBehavior every
 * physics step. The ore type comes from a downward raycast onto the ore layer. Each mining tick
 * adds one instantiated ore item to the container until the store reaches its cap. A train gets a
 * delivery only when the store can fill it completely.
 */
using System.Collections.Generic;
using UnityEngine;
using S_Inventory;

public class MiningMachine : MonoBehaviour {
    public LayerMask _oreLayer;
    public Container _myContainer;
    public float _miningRate = 1f;
    public int _miningStore;
    /// <summary>
    /// Mining stops once _miningStore reaches this count.
    /// </summary>
    public int _maxStorage = 101;
    public string _oreType = string.Empty;
    public List<GameObject> _possibleOres = new List<GameObject>();
    private float _timeToNextMine;
    public GameObject _myOreGO;
    public void FixedUpdateBehavior()
    {
        if (_miningStore < _maxStorage)
        {
            // The timer grows by _miningRate per second, so rate 1 gives about one ore per second.
            // Resetting to zero discards any overshoot.
            _timeToNextMine += _miningRate * Time.fixedDeltaTime;
            if (_timeToNextMine > 1)
            {
                _timeToNextMine = 0;
                _miningStore++;
                _myContainer.AddItemBool(Instantiate(_myOreGO).transform);
            }
        }
    }
	// Use this for initialization
	void Start ()
	{
        // Keyed by the transform's instance ID so OnDisable removes the same entry.
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._mineManager._minerDict.Add(transform.GetInstanceID(), this);
        Ray ray = new Ray(transform.position, -Vector3.up);
        RaycastHit hit;
	    // Only a hit within 30 units on _oreLayer sets the type, using the hit object's name.
	    if (Physics.Raycast(ray, out hit, 30, _oreLayer))
	    {
	        _oreType = hit.transform.name;
	    }

	    // Only the name Ore maps to a prefab, the first entry of _possibleOres. Any other type
	    // leaves _myOreGO as it was.
	    switch (_oreType)
	    {
            case "Ore":
	            _myOreGO = _possibleOres[0];
                break;
	    }
	    // The container's single item type becomes the detected name, which stays empty if the ray
	    // hit nothing.
	    _myContainer._singleItemType = _oreType;
	}

    void OnDisable()
    {
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._mineManager._minerDict.Remove(transform.GetInstanceID());
    }

    public void TriggerGive(Train aTrain)
    {
        if (aTrain._storedAmount < aTrain._maxStoreAmount)
        {
            // The machine must hold at least the train's capacity, and the train's amount is then
            // set straight to its maximum.
            if (aTrain._maxStoreAmount <= _miningStore)
            {
                aTrain._storedOreType = _oreType;
                aTrain._storedAmount = aTrain._maxStoreAmount;
                // The store count is lowered along with the container items removed.
                _miningStore -= aTrain._maxStoreAmount;
                _myContainer.DestroyItemAmount(_oreType, aTrain._maxStoreAmount);
            }
        }
    }
}

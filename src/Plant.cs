/*
 * Tracks a plant in shared managers reached through the PlayerPerspective on the main camera's
 * parent. StartupFunction caches the stem and registers the plant by its transform instance ID in
 * the plant dictionary and with the alien-eat manager. Once the stem animation has finished,
 * FixedUpdateBehavior lists the plant with the plant goal manager and shows its three fruit.
 * Disabling runs DestroyPlant, which removes the plant from the plant dictionary, both goal lists
 * and the alien-eat list, then returns its dirt to the dirt manager. GetItemsRobot rolls the
 * harvest from three drop slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class Plant : MonoBehaviour
{

    /// <summary>
    /// Dirt under this plant; when set, DestroyPlant lists it as collectible again.
    /// </summary>
    public Dirt _myDirt;


    public GameObject _stem;
    public GameObject _fruit;

    public float _growStemThreshold = 5f;
    public float _doneGrowingThreshold = 15f;
    public float _timePassed;
    public bool _fruitMade;

    public float _growthMultiplier = .05f;

    public int _growCounter;

    public float _mutationRate = .01f;
    public bool _mutationSizePlant;

    private Animator _stemAnimator;
    
    public int _lowDropAmount0;
    public int _highDropAmount0;
    public GameObject _dropItem0;

    public int _lowDropAmount1;
    public int _highDropAmount1;
    public GameObject _dropItem1;

    public int _lowDropAmount2;
    public int _highDropAmount2;
    public GameObject _dropItem2;

    //The plants priority level when robot picking up or dropping off resources, levels range from 1-10, 1 is critical, 10 is optional
    [HideInInspector]
    public int _priority = 3;

    public string _type = "Seed";

    // Use this for initialization
    void Start()
    {

        StartupFunction();

    }

    public virtual void StartupFunction ()
    {
        // Child order matters: child 0 is the stem with an Animator, and children 1 to 3 each hold
        // an animated fruit under their first child.
        _stem = transform.GetChild(0).gameObject;

        // Dictionary.Add throws if this instance ID is already registered, so startup must run
        // only once per plant.
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager._plantDict.Add(this.transform.GetInstanceID(), this);
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienEatPlantManager.AddBringFromAliens(this.gameObject);
        _stemAnimator = transform.GetChild(0).GetComponent<Animator>();
    }

    public virtual void FixedUpdateBehavior()
    {
        if (!_fruitMade && !_fruitMade)
        {
            // normalizedTime passes 1 once the stem animation's current state has played through a
            // full cycle.
            if (_stemAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f)
            {
                Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>().AddBringFrom(this.gameObject);
                Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>().AddBringFromTypePriority(this.gameObject, _type, _priority);
                

                _fruitMade = true;

                transform.GetChild(1).GetChild(0).GetComponent<Animator>().enabled = true;
                transform.GetChild(1).gameObject.SetActive(true);
                transform.GetChild(2).GetChild(0).GetComponent<Animator>().enabled = true;
                transform.GetChild(2).gameObject.SetActive(true);
                transform.GetChild(3).GetChild(0).GetComponent<Animator>().enabled = true;
                transform.GetChild(3).gameObject.SetActive(true);
            }
        }

    } //End FixedUpdateBehavior

    void OnDisable ()
    {
        DestroyPlant();
    }

    public virtual void DestroyPlant ()
    {
        // Dictionary.Remove on a missing key just returns false.
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager._plantDict.Remove(this.transform.GetInstanceID());
        if (Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>()._bringFrom.ContainsKey(this.transform.GetInstanceID()))
        {
            Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>()._bringFrom.Remove(this.transform.GetInstanceID());
        }
        // The nested lookups are guarded because indexing a missing type or priority key would
        // throw KeyNotFoundException.
        if (Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>()._bringFromTypeDict.ContainsKey(_type))
        {
            if (Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>()._bringFromTypeDict[_type].ContainsKey(_priority))
            {
                if (Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>()._bringFromTypeDict[_type][_priority].ContainsKey(this.transform.GetInstanceID()))
                {
                    Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>()._bringFromTypeDict[_type][_priority].Remove(this.transform.GetInstanceID());
                }
            }
        }
        if (Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienEatPlantManager._bringFrom.ContainsKey(this.transform.GetInstanceID()))
        {
            Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienEatPlantManager._bringFrom.Remove(this.transform.GetInstanceID());
        }

        //If there's a dirt on the ground, make it collectible again.
        if (_myDirt != null)
        {
            // The dirt goes back into the dirt manager at its own type and priority, matching how
            // Dirt.Start listed it.
            Camera.main.transform.parent.GetComponent<PlayerPerspective>()._dirtManager.AddBringFromTypePriority(_myDirt.transform.gameObject, _myDirt._singleItemType, _myDirt._itemCollectionPriority);
        }
    }

    public Dictionary<string, int> GetItemsRobot ()
    {
        // Keys are drop item names, so two slots sharing a name would make Add throw.
        Dictionary<string, int> _plantDrops = new Dictionary<string, int>();
        // A slot counts only when its high amount is positive, and its drop item must then be set.
        if (_highDropAmount0 > 0)
        {
            // The int overload of Random.Range excludes its max, so the +1 makes the roll
            // inclusive: low 1 and high 3 give 1, 2 or 3.
            _plantDrops.Add(_dropItem0.name, Random.Range(_lowDropAmount0, _highDropAmount0 + 1));
        }

        if (_highDropAmount1 > 0)
        {

            _plantDrops.Add(_dropItem1.name, Random.Range(_lowDropAmount1, _highDropAmount1 + 1));
        }

        if (_highDropAmount2 > 0)
        {
            _plantDrops.Add(_dropItem2.name, Random.Range(_lowDropAmount2, _highDropAmount2 + 1));
        }

        return (_plantDrops);
    }

}

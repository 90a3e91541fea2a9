/*
 * A plant that grows by elapsed time rather than a stem animation and is replaced when disabled.
 * FixedUpdateBehavior enlarges and raises the stem after _growStemThreshold seconds. At
 * _doneGrowingThreshold it lists the plant with the plant goal manager and shows its fruit.
 * Disabling it drops its registrations and spawns _myReplacement at the same spot, handing over
 * the dirt and a 220 s stem threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class PermanentPlant : Plant 
{

    public GameObject _myReplacement;

	// Use this for initialization
	void Start () 
    {
        StartupFunction();
	}

    public float _preGrowthTime;

    public float _preGrowthTimeToReach = 60f;

    public override void FixedUpdateBehavior ()
    {
        if (!_fruitMade)
        {

            _timePassed += Time.fixedDeltaTime;
            if (_timePassed > _growStemThreshold)
            {
                if (!_fruitMade)
                {

                    // The counter lets growth happen once every four calls: it climbs to 4, passes
                    // the check and resets to 0.
                    _growCounter++;
                    if (_growCounter > 3)
                    {
                        _growCounter = 0;
                        // With multiplier 0.05 and a 0.02 s step, the stem gains 0.001 per axis
                        // and the plant rises 0.0005 on each growth step.
                        _stem.transform.localScale += new Vector3(_growthMultiplier, _growthMultiplier, _growthMultiplier) * Time.fixedDeltaTime;
                        transform.position += transform.up * _growthMultiplier * Time.fixedDeltaTime / 2;
                    }
                }


                if (_timePassed > _doneGrowingThreshold)
                {
                    Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>().AddBringFrom(this.gameObject);
                    Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>().AddBringFromTypePriority(this.gameObject, _type, _priority);

                     
                    _fruitMade = true;
                    _fruit.gameObject.SetActive(true);
                }
            }
        }


    }

    public override void DestroyPlant()
    {
        // Unlike the base method, this does not make the dirt collectible again; OnDisable hands
        // the dirt to the replacement instead.
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager._plantDict.Remove(this.transform.GetInstanceID());
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>()._bringFrom.Remove(this.transform.GetInstanceID());
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._plantManager.transform.GetComponent<GoalManager>().RemoveBringFromTypePriority(this.gameObject, _type, _priority);
        Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienEatPlantManager._bringFrom.Remove(this.transform.GetInstanceID());
    }

    void OnDisable ()
    {
        DestroyPlant();
        GameObject _mutatedPlant = (GameObject)Instantiate(_myReplacement, this.transform.position, Quaternion.identity);
        // The replacement stands on this plant's dirt, which its own harvest frees again.
        _mutatedPlant.GetComponent<Plant>()._myDirt = _myDirt;
        _mutatedPlant.GetComponent<Plant>()._growStemThreshold = 220f;
    }

}

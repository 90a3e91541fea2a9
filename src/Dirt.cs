/*
 * Lists unplanted dirt with the dirt goal manager as a pickup target of its item type and
 * priority.
 */
using UnityEngine;

public class Dirt : MonoBehaviour 
{
    private GoalManager _dirtManager;

    public string _singleItemType = "Seed";

    [HideInInspector]
    public int _itemCollectionPriority = 2;

    public bool planted;

	// Use this for initialization
	void Start () 
    {
        _dirtManager = Camera.main.transform.root.GetComponent<PlayerPerspective>()._dirtManager;

        // Planted dirt is listed later, when its plant's DestroyPlant runs.
        if (!planted)
        {
            _dirtManager.AddBringFromTypePriority(this.gameObject, _singleItemType, _itemCollectionPriority);
        }
	}
}

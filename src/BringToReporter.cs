/*
 * Registers a destination object with the main camera's GoalManager under an item type and a
 * priority. Unreport removes the entry using the same three values.
 */
using UnityEngine;

public class BringToReporter : MonoBehaviour
{
    private GoalManager _myManager;
    public int _bringToPriority;
    public string _itemType;
    public GameObject _myBringToLocation;

    private void Awake()
    {
        _myManager = Camera.main.GetComponent<GoalManager>();
    }

    public void MakeReport()
    {
        _myManager.AddBringToTypePriority(_myBringToLocation, _itemType, _bringToPriority);
    }

    public void Unreport()
    {
        _myManager.RemoveBringToTypePriority(_myBringToLocation, _itemType, _bringToPriority);
    }

    /// <summary>
    /// Unregisters with the old values before overwriting them, so the removal matches the earlier
    /// add. It does not report again; MakeReport must follow to register the new values.
    /// </summary>
    public void UpdateInformation(int newPriority, string newItemType)
    {
        Unreport();
        _bringToPriority = newPriority;
        _itemType = newItemType;
    }
}

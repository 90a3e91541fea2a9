/*
 * Registers a box with the main camera's GoalManager under the box's item type and this priority.
 * TakeMyBox removes that same entry and returns the box, so MakeReport must have run first.
 */
using UnityEngine;

public class BringFromReporter : MonoBehaviour
{
    private GoalManager _myManager;
    public Box _myBox;
    public int _bringFromPriority;

    private void Awake()
    {
        _myManager = Camera.main.GetComponent<GoalManager>();
    }

    public void MakeReport(Box reportBox)
    {
        _myBox = reportBox;
        _myManager.AddBringFromTypePriority(_myBox.gameObject, _myBox._itemType, _bringFromPriority);
    }

    public Box TakeMyBox()
    {
        _myManager.RemoveBringFromTypePriority(_myBox.gameObject, _myBox._itemType, _bringFromPriority);
        return _myBox;
    }
}

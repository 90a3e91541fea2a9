using UnityEngine;

//a group of dirt objects

public class Field : MonoBehaviour
{
    private FindConvexHull _convexHullManager;
    public string _singleItemType = "Seed";
    [HideInInspector]
    public int _itemCollectionPriority = 2;

    /// <summary>
    /// Registers this field with the shared hull once at start, so patrol outlines include every
    /// field present when it spawns.
    /// </summary>
    private void Start()
    {
        _convexHullManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._militaryRobotConvexHull;
        _convexHullManager.AddTransformToConvexHull(this.transform);
    }

    /// <summary>
    /// Every direct child is assumed to carry a Dirt component; a child without one throws here.
    /// </summary>
    public void ChangeItemType(string newType)
    {
        _singleItemType = newType;

        //all of the dirt in this field
        foreach (Transform child in transform)
        {
            child.GetComponent<Dirt>()._singleItemType = newType;
        }
    }

    /// <summary>
    /// Same child rule as ChangeItemType: each direct child must have a Dirt component.
    /// </summary>
    public void ChangePriority(int newPriority)
    {
        _itemCollectionPriority = newPriority;

        //all of the dirt in this field
        foreach (Transform child in transform)
        {
            child.GetComponent<Dirt>()._itemCollectionPriority = newPriority;
        }
    }
}

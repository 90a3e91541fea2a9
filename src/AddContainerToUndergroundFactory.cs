using UnityEngine;

/// <summary>
/// A storage container's link to one colour slot (0, 1 or 2) of the factory it stands in.
/// FactoryTransferTubes sets the flag, the type and the colour display when the container joins or
/// leaves a slot.
/// </summary>
public class AddContainerToUndergroundFactory : MonoBehaviour
{
    public bool _currentlyAddedToUndergroundFactory;
    public int _underGroundType;

    public Transform _displayUndergroundType0;
    public Transform _displayUndergroundType1;
    public Transform _displayUndergroundType2;

    public FactoryBuilding _currentFactoryBuilding;
    public LayerMask _findFactoryCeilingMask;

    void Awake()
    {
        RaycastHit insideFactory;
        // The factory is found by its ceiling straight above, up to 40 units, as transfer tubes
        // do. A container outside any factory keeps a null building.
        if (Physics.Raycast(transform.position, Vector3.up, out insideFactory, 40.0f, _findFactoryCeilingMask))
        {
            _currentFactoryBuilding = insideFactory.transform.root.GetComponent<FactoryBuilding>();
        }
    }

    /// <summary>
    /// Joins the given colour slot of the factory found in Awake, as a loaded save asks.
    /// </summary>
    public void AddToUnderGroundFactory(int underGroundType)
    {
        _currentFactoryBuilding.transform.GetComponent<FactoryTransferTubes>().AddContainer(transform.GetComponent<BasicContainerStandalone>(), underGroundType);
    }
}

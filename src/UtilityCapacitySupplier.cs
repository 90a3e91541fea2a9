/*
 * Works out the total and used capacity of one utility network and copies both figures to every
 * supplier on it. There are separate power-wire and water-pipe versions with the same logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class UtilityCapacitySupplier : MonoBehaviour
{
    public int _currentUsedNetworkCapacity = 0;
    public int _currentMaxNetworkCapacity = 0;
    public int _individualCapacitySupplyPer;  //This is for the building that supplies, not for connectors.
    /// <summary>
    /// The maximum is the number of suppliers times this caller's own per-building supply. Each
    /// other supplier's value is not read. For example, 3 suppliers at 50 each give 150. The used
    /// figure is the sum of every wire's requirement. Empty dictionaries give 0 for both values.
    /// </summary>
    public void SetSuppliersAndUsers(Dictionary<int, UtilityCapacitySupplier> passedCapacitySuppliers, Dictionary<int, PowerWire> capacityUsers)
    {
        Debug.Log(passedCapacitySuppliers.Count);
        _currentMaxNetworkCapacity = passedCapacitySuppliers.Count * _individualCapacitySupplyPer;
        _currentUsedNetworkCapacity = 0;
        foreach (PowerWire myWires in capacityUsers.Values)
        {
            _currentUsedNetworkCapacity += myWires._capacityRequirement;
        }
        // Every supplier on the network, including the caller if it is in the dictionary, ends up
        // holding the same max and used values.
        foreach(UtilityCapacitySupplier passedCapacitySupplier in passedCapacitySuppliers.Values)
        {
            passedCapacitySupplier._currentMaxNetworkCapacity = _currentMaxNetworkCapacity;
            passedCapacitySupplier._currentUsedNetworkCapacity = _currentUsedNetworkCapacity;
        }
    }

    /// <summary>
    /// Same calculation as the power version, but it sums water-pipe requirements.
    /// </summary>
    public void SetSuppliersAndUsersWater(Dictionary<int, UtilityCapacitySupplier> passedCapacitySuppliers, Dictionary<int, WaterPipe> capacityUsers)
    {
        Debug.Log(passedCapacitySuppliers.Count);
        _currentMaxNetworkCapacity = passedCapacitySuppliers.Count * _individualCapacitySupplyPer;
        _currentUsedNetworkCapacity = 0;
        foreach (WaterPipe myPipe in capacityUsers.Values)
        {
            _currentUsedNetworkCapacity += myPipe._capacityRequirement;
        }
        foreach (UtilityCapacitySupplier passedCapacitySupplier in passedCapacitySuppliers.Values)
        {
            passedCapacitySupplier._currentMaxNetworkCapacity = _currentMaxNetworkCapacity;
            passedCapacitySupplier._currentUsedNetworkCapacity = _currentUsedNetworkCapacity;
        }
    }
}

/*
 * Maps a producer's item type string to one of four resource managers, returning null for any
 * other string.
 */
using UnityEngine;

public class ResourceManagerDirector : MonoBehaviour
{
    public ResourceManager _crudeOilManager;
    public ResourceManager _ironOreManager;
    public ResourceManager _coalOreManager;
    public ResourceManager _goldOreManager;

    public ResourceManager GetResourceManager(ResourceProducer aProducer)
    {
        switch (aProducer._singleItemType)
        {
            case "Crude Oil":
                return _crudeOilManager;
            case "Iron Ore":
                return _ironOreManager;
            case "Coal Ore":
                return _coalOreManager;
            case "Gold Ore":
                return _goldOreManager;
        }

        // A null result makes ResourceProducer.Awake skip registration.
        return null;
    }
}

/*
 * Fills a UI panel from a selected object by switching on its _myObjectType. Only the "Transfer
 * Tube" type is routed, to LoadFromTransferTube with the object's _myObject; any other type leaves
 * the panel untouched. The per-type loaders read data from components on the given object into
 * local strings.
 */
using UnityEngine;
using UnityEngine.UI;

//script to be attached to specific UI panels, calls on other functions to be filled out


public class PlayerSelectionUILoader : MonoBehaviour
{
    public void LoadUIFromObject(PlayerSelectionAndHover infoHolder)
    {
        switch (infoHolder._myObjectType)
        {
            case "Transfer Tube":
                LoadFromTransferTube(infoHolder._myObject);
                break;
        }
    }

    void LoadFromCombiner(GameObject combinerGO)
    {
        Combiner combiner = combinerGO.transform.GetComponent<Combiner>();

        string needsPower = string.Empty;
        // Power status comes from the building reached through the combiner's consumer and becomes
        // the text YES or NO.
        if (combiner._myConsumer._myBuilding.DeterminePowerConnected())
        {
            needsPower = "YES";

        }
        else
        {
            needsPower = "NO";
        }


        string inputOne = combiner._input1._singleItemType;
        string inputTwo = combiner._input2._singleItemType;
        string output = combiner._outputType;
    }

    void LoadFromFactory(GameObject factoryGO)
    {
        // The factory's components are read from the transform root, so the object passed in may
        // be any child of the factory.
        FactoryBuilding factory = factoryGO.transform.root.GetComponent<FactoryBuilding>();
        PowerConsumer consumer = factoryGO.transform.root.GetComponent<PowerConsumer>();

        string needsPower = string.Empty;
        if (consumer.DeterminePowerConnected())
        {
            needsPower = "YES";

        }
        else
        {
            needsPower = "NO";
        }

        string discountedSub = string.Empty;
        if (consumer.DetermineDiscountedSub())
        {
            needsPower = "YES";

        }
        else
        {
            needsPower = "NO";
        }

    }

    void LoadFromContainer(GameObject containerGO)
    {
        BasicContainerStandalone container = containerGO.transform.GetComponent<BasicContainerStandalone>();

    }

    void LoadFromTransferTube(GameObject transferTubeGO)
    {
        

        
    }
}

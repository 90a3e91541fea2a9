using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public class DirectionChangeArrow : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        //only change direction if the train is facing away from the arrow by more than 100 degrees
        Train myTrain = col.transform.root.GetComponent<Train>();

        // Only a lead train (no train in front) reverses, and only when its heading differs from
        // the arrow's by more than 100 degrees; otherwise the trigger is ignored.
        if (myTrain != null && !myTrain._trainInFront && Vector3.Angle(transform.forward, myTrain.transform.forward) > 100)
        {
            myTrain.AttachedTrainSwitchEngine(myTrain, false, 0);
        }
    }
}

/*
 * Stops a train when its collider meets another train. Both handlers ignore colliders under the
 * same root and need a Train on both roots. They act only while this train's _trainInFront is
 * false, and a train attached behind is never treated as an obstacle. OnTriggerEnter decides by
 * position; TriggerEnterRequestCall, which also needs no train attached in front, decides by
 * heading.
 */
using UnityEngine;

public class trainCollider : MonoBehaviour 
{
    void OnTriggerEnter(Collider col)
    {
        // Comparing root instance IDs skips colliders that belong to this same train.
        if (col.gameObject.transform.root.GetInstanceID() != gameObject.transform.root.GetInstanceID())
        {
            
            Train TrainInFront = col.gameObject.transform.root.GetComponent<Train>();
            
            if (col.gameObject.transform.root.GetComponent<Train>() != null)
            {
                Train thisTrain = this.gameObject.transform.root.GetComponent<Train>();
                if (thisTrain != null)
                {
                    if (!thisTrain._trainInFront)
                    {

                        if (thisTrain._attachedTrainBehind != null)
                        {
                            //If the thing we're colliding with is the cart we're attached to, don't stop.
                            if (TrainInFront.transform.root.GetInstanceID() != thisTrain._attachedTrainBehind.transform.root.GetInstanceID())
                            {
                                // Expanding the squared distances shows the other train is nearer
                                // a point 0.2 ahead exactly when its offset along this train's
                                // forward exceeds 0.1 units, so only trains in front stop it.
                                if ((TrainInFront.transform.position - thisTrain.transform.position).sqrMagnitude > (TrainInFront.transform.position - (thisTrain.transform.position + thisTrain.transform.forward * .2f)).sqrMagnitude)
                                {
                                    thisTrain._stopped = true;
                                    thisTrain._buildUpSpeed = 0;
                                } 
                            }
                        }
                        else
                        {
                            // This is the same forward test as above, with no attached train to
                            // exclude.
                            if ((TrainInFront.transform.position - thisTrain.transform.position).sqrMagnitude > (TrainInFront.transform.position - (thisTrain.transform.position + thisTrain.transform.forward * .2f)).sqrMagnitude)
                            {
                                thisTrain._stopped = true;
                                thisTrain._buildUpSpeed = 0;
                            } 
                        }
                    }
                }
            }
        }

    }



    /// <summary>
    /// Public counterpart of OnTriggerEnter for callers that pass a collider in; it decides by
    /// heading rather than position and logs the root name and angle.
    /// </summary>
    public void TriggerEnterRequestCall(Collider col)
    {
        if (col.gameObject.transform.root.GetInstanceID() != gameObject.transform.root.GetInstanceID())
        {
            
            Train TrainInFront = col.gameObject.transform.root.GetComponent<Train>();
            
            if (col.gameObject.transform.root.GetComponent<Train>() != null)
            {
                Train thisTrain = this.gameObject.transform.root.GetComponent<Train>();
                if (thisTrain != null)
                {
                    // This also requires that no train is attached in front, so a train with one
                    // attached ahead does not react.
                    if (!thisTrain._trainInFront && thisTrain._attachedTrainInFront == null)
                    {

                        if (thisTrain._attachedTrainBehind != null)
                        {
                            if (TrainInFront.transform.root.GetInstanceID() != thisTrain._attachedTrainBehind.transform.root.GetInstanceID())
                            {
                                Debug.Log(this.gameObject.transform.root.name);
                                Debug.Log(Vector3.Angle(thisTrain.transform.forward, TrainInFront.transform.forward));
                                
                                // An angle under 90 degrees means both trains face roughly the
                                // same way, so this train stops; at 90 or more, for example 150,
                                // AttachedTrainSwitchEngine is called instead.
                                if (Vector3.Angle(thisTrain.transform.forward, TrainInFront.transform.forward) < 90)
                                {
                                    thisTrain._stopped = true;
                                }
                                else
                                {
                                    thisTrain.AttachedTrainSwitchEngine(thisTrain, false, 0);
                                }
                                
                                // The build-up speed is zeroed in either branch.
                                thisTrain._buildUpSpeed = 0;
                                
                            }
                        }
                        else
                        {
                            Debug.Log(this.gameObject.transform.root.name);
                            Debug.Log(Vector3.Angle(thisTrain.transform.forward, TrainInFront.transform.forward));

                            // This is the same heading test as above when no train is attached
                            // behind: 30 degrees stops the train, while 120 calls the switch.
                            if (Vector3.Angle(thisTrain.transform.forward, TrainInFront.transform.forward) < 90)
                            {
                                thisTrain._stopped = true;
                            }
                            else
                            {
                                thisTrain.AttachedTrainSwitchEngine(thisTrain, false, 0);
                            }
                            
                            thisTrain._buildUpSpeed = 0;
                            
                        }

                    }
                }
            }
        }

    }
}

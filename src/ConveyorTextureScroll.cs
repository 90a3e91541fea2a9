/*
 * Declares a private combiner reference with empty Start and OnDestroy hooks.
 */
using UnityEngine;

public class ConveyorTextureScroll : MonoBehaviour
{
    ConveyorScrollMeshCombiner _myMeshCombiner;

 

    void Start()
    {

    }


    void OnDestroy()
    {
        
    }
}

/*
 * Start and Update are empty; the component has no behavior of its own.
 */
using UnityEngine;

public class UISelectGhost : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }

}

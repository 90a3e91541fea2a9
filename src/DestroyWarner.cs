/*
 * Hooks its object's destruction and checks whether it still has a parent.
 */
using UnityEngine;

public class DestroyWarner : MonoBehaviour
{

    private void OnDestroy()
    {
        if (transform.parent != null)
        {

        }
    }
}

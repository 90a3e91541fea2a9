/*
 * Unparents every child, activates them all, then destroys its own game object, leaving the
 * children at the scene root.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceDetachChildren : MonoBehaviour
{
    private void Awake()
    {
        List<Transform> deactivate = new List<Transform>();
        while(transform.childCount > 0)
        {
            // Always takes child 0, because unparenting removes it from the child list.
            Transform child = transform.GetChild(0);
            deactivate.Add(child);
            child.SetParent(null);
        }
        foreach (Transform t in deactivate)
        {
            t.gameObject.SetActive(true);
        }
        Destroy(this.transform.gameObject);
    }
}

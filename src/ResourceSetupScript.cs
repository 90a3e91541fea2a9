/*
 * An edit-mode tool that runs once each time _setupResources is ticked, since it clears the flag
 * right away. For each child of this object, it moves the child's own children to the scene root
 * at sibling index 1. It deactivates their children and marks those carrying a Resource with the
 * "Resource" material request on their DirtPlane.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResourceSetupScript : MonoBehaviour
{
    public bool _setupResources;
    
    private void Update()
    {
        if (_setupResources)
        {
            _setupResources = false;
            
            foreach (Transform solo in transform)
            {
                // Always takes child 0 because SetParent(null) removes it from solo, so childCount
                // shrinks until the loop ends.
                while (solo.childCount > 0)
                {
                    Transform otherChild = solo.GetChild(0);
                    otherChild.SetParent(null);
                    foreach (Transform trans in otherChild)
                    {
                        if (trans.GetComponent<Resource>() != null)
                        {
                            // Requires a DirtPlane on the same object as the Resource.
                            trans.GetComponent<DirtPlane>()._requestMaterialAwakeType = "Resource";   
                        }
                        trans.gameObject.SetActive(false);
                    }
                    otherChild.SetSiblingIndex(1);
                }
            }
        }
    }
}

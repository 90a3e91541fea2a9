/*
 * Edit-mode relay: ticking its flag sets the regeneration flag on each direct child's
 * ResourceGridGenerator, which then regenerates in its own Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResourceGridGeneratorMaster : MonoBehaviour
{
    public bool _regenerateResourcesButton;

    // Update is called once per frame
    void Update()
    {
        if(_regenerateResourcesButton)
        {
            _regenerateResourcesButton = false;
            // Only direct children are checked; deeper descendants are not visited.
            foreach(Transform t in transform)
            {
                ResourceGridGenerator r = t.transform.GetComponent<ResourceGridGenerator>();
                if(r != null)
                {
                    r._regenerateResourcesButton = true;
                }
            }
        }
    }
}

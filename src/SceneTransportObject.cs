/*
 * On wake, moves the first five children to the scene root, then unparents every child of the
 * sixth.
 */
using UnityEngine;

public class SceneTransportObject : MonoBehaviour
{
    void Awake(){
        transform.GetChild(0).SetParent(null);
        transform.GetChild(0).SetParent(null);
        transform.GetChild(0).SetParent(null);
        transform.GetChild(0).SetParent(null);
        transform.GetChild(0).SetParent(null);

        transform.GetChild(0).DetachChildren();
    }
}

/*
 * Switches between two sets of meshes. Key 1 shows the renderers under the first child and hides
 * those under the second, and key 2 does the reverse.
 */
using UnityEngine;

public class MeshFlipper : MonoBehaviour {
    void Start() {

    }
    void Update() {
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            // Only the direct children of each group are touched, and each must have a
            // MeshRenderer.
            foreach (Transform c in this.transform.GetChild(0)) {
                c.GetComponent<MeshRenderer>().enabled = true;
            }
            foreach (Transform c in this.transform.GetChild(1)) {
                c.GetComponent<MeshRenderer>().enabled = false;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2)) {
            foreach (Transform c in this.transform.GetChild(1)) {
                c.GetComponent<MeshRenderer>().enabled = true;
            }
            foreach (Transform c in this.transform.GetChild(0)) {
                c.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }
}

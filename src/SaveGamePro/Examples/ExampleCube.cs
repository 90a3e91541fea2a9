/*
 * Each frame, moves this object along its local x and y by the Horizontal and Vertical input axes.
 */
using UnityEngine;

namespace SaveGamePro.Examples {
    public class ExampleCube : MonoBehaviour {
    
        void Update() {
            float horizontal = Input.GetAxis("Horizontal");
            float vertical = Input.GetAxis("Vertical");

            transform.Translate(new Vector3(horizontal,vertical));
        }
    }
}

/*
 * Declares an empty component whose only effect is being attached to a GameObject.
 */
using UnityEngine;

public class CameraIgnore : MonoBehaviour {
}

/*
 * Records the object's world rotation at Start in a public field.
 */
using UnityEngine;

public class RotationHolder : MonoBehaviour
{
    public Quaternion _cacheRotation;
    public Quaternion _rotateToQuaternion;

    void Start()
    {
        _cacheRotation = transform.rotation;
    }

}

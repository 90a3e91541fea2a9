using UnityEngine;

/* Ein Holder der auf den Richtigen MeshFilter/MeshRenderer weisst*/
public class MeshReference : MonoBehaviour {
    /// <summary>
    /// The child that carries the MeshFilter and MeshRenderer. Nothing in this class assigns it.
    /// </summary>
    public Transform _meshChildTransform;
}

using UnityEngine;

public class ScrollTextureThenCombine : MonoBehaviour
{
    Material _myMaterial;

    // Start is called before the first frame update
    void Start()
    {
        // .material gives this renderer its own instance, so edits do not reach other renderers
        // sharing the material.
        _myMaterial = transform.GetComponent<MeshRenderer>().material;
    }
}

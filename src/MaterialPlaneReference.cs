using UnityEngine;

/// <summary>
/// Holds the material references for the ore and product planes, assigned in the inspector.
/// </summary>
public class MaterialPlaneReference : MonoBehaviour
{
    public Material _coalOreMat, _ironOreMat, _goldOreMat, _crudeOreMat, _coalMat, _ironMat, _goldMat, _crudeMat, _ashMat;
    
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

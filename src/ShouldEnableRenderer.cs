/*
 * On wake, finds the factory building above this object and registers this component with it
 * through AddVariableMesh.
 */
using UnityEngine;

public class ShouldEnableRenderer : MonoBehaviour
{
    public MeshRenderer _myRenderer;
    public bool _shouldEnable = true;

    public FactoryBuilding _currentFactoryBuilding;

    public bool _awakeFindFactory = true;
    public LayerMask _trackCeilingCastMask;

    void Awake()
    {
        RaycastHit awakeHit;
        // When _awakeFindFactory is false, or no hit occurs within 40 units upward,
        // _currentFactoryBuilding keeps its Inspector value.
        if(_awakeFindFactory && Physics.Raycast(transform.position,Vector3.up,out awakeHit,40.0f,_trackCeilingCastMask))
        {
            StaticMeshCombineMaster mesh = awakeHit.transform.root.GetComponent<StaticMeshCombineMaster>();
            if(mesh != null)
            {
                _currentFactoryBuilding = mesh.GetComponent<FactoryBuilding>();
                _currentFactoryBuilding.AddVariableMesh(this);
            }
        }
    }

}

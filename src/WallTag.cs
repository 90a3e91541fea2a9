/*
 * Marks a wall piece and holds its door/outside flags, linked edge objects and shadow prefabs. It
 * can spawn a shadow ground or a shadow box for an outside door and add it to the root building's
 * combined mesh. It also finds the water pipes whose colliders overlap the wall.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallTag : MonoBehaviour
{
    public GameObject _factoryHighlightEdge0;
    public GameObject _factoryHighlightEdge1;
    public bool _isDoor;
    public bool _isOutside;
    public bool _isTop;
    int _maxFirstFloorHeight = 3;
    public GameObject _shadowBoxPrefab;
    public GameObject _shadowGroundPrefab;
    public GameObject _shadowBoxInstance;
    public GameObject _shadowGroundInstance;
    public GameObject _doorCounterPart;
    public GameObject _notDoorCounterPart;

    public GameObject _defaultEdge;
    public GameObject _doorEdge;

    public LayerMask _waterPipeMask;
    public GameObject _testBox;

    public List<WaterPipe> _connectedWaterPipes = new List<WaterPipe>();
    /// <summary>
    /// Spawns at most once, and only for a wall that is both a door and outside. Returns true only
    /// when a new instance was made and registered with the root BuildingMeshCombiner.
    /// </summary>
    public bool TurnOnShadowGround()
    {
        if (_shadowGroundInstance == null && _isDoor && _isOutside)
        {
            _shadowGroundInstance = Instantiate(_shadowGroundPrefab, transform.position, transform.rotation);
            transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding.AddMesh(_shadowGroundInstance.transform, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule as the shadow ground, using the box prefab.
    /// </summary>
    public bool TurnOnBlackBox()
    {
        if (_shadowBoxInstance == null && _isDoor && _isOutside)
        {
            _shadowBoxInstance = Instantiate(_shadowBoxPrefab, transform.position, transform.rotation);
            transform.root.GetComponent<BuildingMeshCombiner>()._myBuilding.AddMesh(_shadowBoxInstance.transform, true);
            return true;
        }
        return false;
    }

    public List<WaterPipe> WaterPipesUsingMe()
    {
        List<WaterPipe> toReturn = new List<WaterPipe>();
        Vector3 checkSBCenter = Vector3.forward * .1f;
        // The box is centred on the collider's local centre projected along the wall's axes, and
        // uses the wall's rotation. Its half-size is half the collider size plus 0.1 on the z axis
        // only, so pipes just touching the front or back face are still caught.
        Collider[] hitColliders = Physics.OverlapBox(transform.position + (GetComponent<BoxCollider>().center.x * transform.right) + (GetComponent<BoxCollider>().center.y * transform.up) + (GetComponent<BoxCollider>().center.z * transform.forward), GetComponent<BoxCollider>().size / 2 + checkSBCenter, transform.rotation, _waterPipeMask);
        
        foreach(Collider passedCollider in hitColliders)
        {
            WaterPipe passedWater = passedCollider.transform.GetComponent<WaterPipe>();
            // Colliders on the mask that have no WaterPipe component are skipped.
            if(passedWater != null)
            {
                toReturn.Add(passedWater);
            }
        }
        return toReturn;
    }
}

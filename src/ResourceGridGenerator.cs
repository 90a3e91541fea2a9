/*
 * Generates clusters of resource prefabs on a half-unit-offset grid inside the map bounds given by
 * a MapEdgeHighlight, running in edit mode when an inspector flag is ticked. Regeneration clears
 * the previous children and picks cluster centres either at random, spaced apart from each other,
 * or from the active children of a preset parent. It then scatters points around each centre,
 * keeping only points that have no overlapping collider on the check mask and keep a margin from
 * the map edges. A shared try budget bounds all the retries.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ResourceGridGenerator : MonoBehaviour
{
    /// <summary>
    /// Works as an inspector button: Update resets it to false as soon as it sees it set.
    /// </summary>
    public bool _regenerateResourcesButton = false;
    public bool _allowRegeneration = true;
    public bool _usePresetClusterCenterList = false;
    public Transform _presetClusterParent;
    /// <summary>
    /// Filled from _presetClusterParent's children on regeneration; generation deactivates each
    /// entry it uses, so the active ones are the centres still available.
    /// </summary>
    List<GameObject> _presetClusterCenterList = new List<GameObject>();
    public float _clusterCenterMinDistanceFromMapEdge = 10;
    public int _minCountOfResourcePerCluster = 1;
    public int _maxCountOfResourcePerCluster = 5;
    public int _minClusterCount = 1;
    public int _maxClusterCount = 2;
    public int _maxClusterXDimension = 20;
    public int _maxClusterZDimension = 20;
    public int _minClusterXDimension = 20;
    public int _minClusterZDimension = 20;
    public int _minDistanceFromOtherResources = 10;
    public int _minClusterCenterDistanceFromOtherClusterCenters = 30;
    public LayerMask _validPointCheckmask;
    public MapEdgeHighlight _mapEdgeHighlight;
    /// <summary>
    /// Random cluster centres accepted so far, used for spacing checks; preset centres are not
    /// added.
    /// </summary>
    List<Vector3> _currentClusterCenterList = new List<Vector3>();
    public GameObject _mapResource;

    // Update is called once per frame
    void Update()
    {
        if(_regenerateResourcesButton)
        {
            _regenerateResourcesButton = false;
            if(_allowRegeneration)
            {
                _currentClusterCenterList.Clear();
                if(_usePresetClusterCenterList)
                {
                    _presetClusterCenterList.Clear();
                    // Preset markers are reactivated because the previous run deactivated each one
                    // it used.
                    foreach(Transform t in _presetClusterParent)
                    {
                        _presetClusterCenterList.Add(t.gameObject);
                    }
                    foreach(GameObject g in _presetClusterCenterList)
                    {
                        g.gameObject.SetActive(true);
                    }
                }
                // DestroyImmediate is used because Destroy is not allowed in edit mode; child 0 is
                // taken each time as the list shrinks.
                while(this.transform.childCount > 0)
                {
                    DestroyImmediate(this.transform.GetChild(0).gameObject);
                }
                GenerateResources(_minClusterCount, _maxClusterCount, _minCountOfResourcePerCluster, _maxCountOfResourcePerCluster, _minClusterXDimension, _minClusterZDimension, _maxClusterXDimension, _maxClusterZDimension, _minDistanceFromOtherResources, _clusterCenterMinDistanceFromMapEdge, _mapResource);
            }
        }
    }

    void GenerateResources(int minClusterCount, int maxClusterCount, int minCountOfResourcePerCluster, int maxCountOfResourcePerCluster, int minClusterXDimension, int minClusterZDimension, int maxClusterXDimension, int maxClusterZDimension, int minDistanceBetweenResources, float clusterCenterDistanceFromMapEdge, GameObject resourcePrefab)
    {
        // Shared budget: each rejected centre and each point attempt, accepted or not, uses one
        // try, so a crowded map stops generation instead of looping forever.
        int maxTries = 10000;
        // Random.Range with ints excludes the maximum, hence the + 1 for an inclusive range.
        int clusterCountToGenerate = Random.Range(minClusterCount, maxClusterCount + 1);
        if(_usePresetClusterCenterList)
        {
            clusterCountToGenerate = _presetClusterCenterList.Count;
        }
        for( ; clusterCountToGenerate > 0 && maxTries > 0; clusterCountToGenerate--)
        {
            Debug.LogError("creating cluster: " + clusterCountToGenerate);
            int clusterXDim = Random.Range(minClusterXDimension, maxClusterXDimension + 1);
            int clusterZDim = Random.Range(minClusterZDimension, maxClusterZDimension + 1);

            // Keeps random centres the edge margin inside the map: a 200-unit dimension with a
            // margin of 10 gives -90 to 90, offset from the highlight's position.
            float randZ = Random.Range(-(float)_mapEdgeHighlight._zDimension / 2 + clusterCenterDistanceFromMapEdge, (float)_mapEdgeHighlight._zDimension / 2 - clusterCenterDistanceFromMapEdge);
            float randX = Random.Range(-(float)_mapEdgeHighlight._xDimension / 2 + clusterCenterDistanceFromMapEdge, (float)_mapEdgeHighlight._xDimension / 2 - clusterCenterDistanceFromMapEdge);
            Vector3 clusterCenter = new Vector3();
            // Preset mode takes the first still-active marker and deactivates it, so successive
            // clusters use successive markers; the random values above go unused there.
            if(_usePresetClusterCenterList)
            {
                foreach(GameObject g in _presetClusterCenterList)
                {
                    if(g.gameObject.activeSelf)
                    {
                        clusterCenter = g.transform.position;
                        g.gameObject.SetActive(false);
                        break;
                    }
                }
            }
            else
            {
                clusterCenter = _mapEdgeHighlight.transform.position + new Vector3(randX, -0.5f, randZ);
                if(NewClusterCenterValid(clusterCenter))
                {
                    _currentClusterCenterList.Add(clusterCenter);
                }
                else
                {
                    maxTries--;
                    // Undoes the loop's decrement, so a rejected centre is retried rather than
                    // skipped.
                    clusterCountToGenerate++;
                    continue;
                }
            }
            Debug.LogError("cluster Center: " + clusterCenter);
            // z counts the resources still to place and drops only on success, while maxTries
            // drops on every attempt.
            for(int z = Random.Range(minCountOfResourcePerCluster, maxCountOfResourcePerCluster + 1); z > 0 && maxTries > 0; maxTries--)
            {
                // The y of 100 is discarded by ReturnGridPoint, which sets y to -0.5.
                Vector3 generatedPoint = clusterCenter + new Vector3(Random.Range(-(float)clusterXDim/2, (float)clusterXDim / 2), 100, Random.Range(-(float)clusterZDim / 2, (float)clusterZDim / 2));
                generatedPoint = ReturnGridPoint(generatedPoint.x, generatedPoint.z);
                Debug.Log("generatedPoint: " + generatedPoint);
                if(PointValid(generatedPoint))
                {
                    GameObject newResource = Instantiate(resourcePrefab);
                    // The collider's x and y are set to the spacing value and its z to 5.
                    newResource.transform.GetComponent<BoxCollider>().size = new Vector3(minDistanceBetweenResources, minDistanceBetweenResources, 5);
                    newResource.transform.position = generatedPoint;
                    newResource.transform.SetParent(this.transform);
                    z--;
                }
            }
        }
    }

    /// <summary>
    /// Snaps to the centre of the unit cell: x of 3.7 becomes 3.5 and -0.2 becomes -0.5.
    /// </summary>
    Vector3 ReturnGridPoint(float x, float z)
    {
        Vector3 returnVal = new Vector3();
        returnVal.x = Mathf.Floor(x) + 0.5f;
        returnVal.z = Mathf.Floor(z) + 0.5f;
        returnVal.y = -0.5f;
        return returnVal;
    }

    /// <summary>
    /// Valid when a 7-unit cube around the point hits nothing on the check mask and the point lies
    /// more than 3 units inside each edge marker.
    /// </summary>
    bool PointValid(Vector3 point)
    {
        Collider[] colls = new Collider[0];
        colls = Physics.OverlapBox(point, new Vector3(3.5f, 3.5f, 3.5f), Quaternion.identity, _validPointCheckmask);
        return (colls.GetLength(0) == 0 && point.x + 3 < _mapEdgeHighlight._right.transform.position.x && point.x - 3 > _mapEdgeHighlight._left.transform.position.x && point.z + 3 < _mapEdgeHighlight._top.transform.position.z && point.z - 3 > _mapEdgeHighlight._bottom.transform.position.z);
    }

    /// <summary>
    /// Rejects a centre closer than _minClusterCenterDistanceFromOtherClusterCenters (30 by
    /// default) to any accepted one; the first centre always passes.
    /// </summary>
    bool NewClusterCenterValid(Vector3 point)
    {
        foreach(Vector3 v in _currentClusterCenterList)
        {
            if(Vector3.Distance(point, v) < _minClusterCenterDistanceFromOtherClusterCenters)
            {
                return false;
            }
        }
        return true;
    }
}

/*
 * Decides whether a dirt or AO plane should show and picks a combine level that its overlapping
 * neighbours of the same type do not already use. Awake assigns the map's material from
 * DragSelecter and can register the mesh; ShouldBeActive tests the ground with raycasts and caches
 * a positive answer; SetPlaneLevel runs once, asking each neighbour's ShouldBeActive through
 * ShouldCareAboutPlane before choosing its own level.
 */
using UnityEngine;
using System.Collections.Generic;

public class DirtPlane : TrainMesh
{
    [Tooltip("Used only for checks in scene to block water")]
    public LayerMask _pavementMask;


    public bool _isDirtPlane;

    public bool _isAOplane;

    public bool _caresAboutDirtPlanes;
    public bool _caresAboutAOPlanes;

    [Tooltip("Mask super important because of dirt plane regions. Division of functionality here.")]
    public LayerMask _ravinePlaneMask;
    public LayerMask _dirtPlaneMask;
    public LayerMask _ceilingMask;

    /// <summary>
    /// Only planes with the same type string count as neighbours when levels are chosen.
    /// </summary>
    public string _myDirtPlaneType = string.Empty;

    public bool _circle;
    public float _circleRadius;

    public bool _rectangle;
    public float _xDimensionHalf;
    public float _zDimensionHalf;

    bool _checkForSurroundingDirtPlanes = true;

    /// <summary>
    /// The level search starts here and walks downward past levels taken by neighbours.
    /// </summary>
    public int _startingHighestValueForMyDirtType = 0;
    public string _requestMaterialAwakeType = string.Empty;

    /// <summary>
    /// Level this plane ends with; defaults to 2000 until SetPlaneLevel assigns it.
    /// </summary>
    public int _combineTypeInteger = 2000;

    /// <summary>
    /// Set before any check, so SetPlaneLevel does its work at most once even if the plane turns
    /// out inactive.
    /// </summary>
    public bool _planeSetAlready = false;

    /// <summary>
    /// Cached once true; false is recomputed by each ShouldBeActive call.
    /// </summary>
    public bool _isActive = false;

    private void Awake()
    {
        // The material is swapped only when the map provides a dirt material; a "Resource" request
        // then takes the resource material.
        if (Camera.main.transform.GetComponent<DragSelecter>()._dirtplaneMaterialThisMap != null)
        {
            if (_requestMaterialAwakeType == string.Empty && (_combineType == "DirtPlane" || _combineType == "DirtPlanePitStop"))
            {
                gameObject.GetComponent<MeshRenderer>().material = Camera.main.transform.GetComponent<DragSelecter>()._dirtplaneMaterialThisMap;
            }
            else if (_requestMaterialAwakeType == "Resource")
            {
                gameObject.GetComponent<MeshRenderer>().material = Camera.main.transform.GetComponent<DragSelecter>()._resourceMaterialThisMap;
            }
        }
        if (_registersMeshOnAwake == true)
        {
            RegisterMesh();
        }
    }



    /// <summary>
    /// A neighbour counts when this plane cares about its kind (dirt or AO), its type string
    /// matches and it is itself active, which may run its raycasts now.
    /// </summary>
    bool ShouldCareAboutPlane(DirtPlane plane)
    {
        if ((_caresAboutDirtPlanes == true && plane._isDirtPlane == true) || (_caresAboutAOPlanes == true && plane._isAOplane == true))
        {
            if (plane._myDirtPlaneType == _myDirtPlaneType)
            {
                if (plane.ShouldBeActive() == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    bool IsIndoors()
    {
        RaycastHit hit;
        // Indoors means ceiling-layer geometry within 60 units straight up.
        return Physics.Raycast(transform.position, Vector3.up, out hit, 60, _ceilingMask);
    }

    public bool ShouldBeActive()
    {
        if (_isActive == true)
        {
            return _isActive;
        }
        bool indoorPavementCheck = IsIndoors();

        RaycastHit hit;
        // Active needs three things: no FactoryPlayerSelect collider from 0.5 to 2.5 units below,
        // pavement within 0.3 units above or below the plane, and a dirt plane outdoors or an AO
        // plane indoors.
        _isActive = !Physics.Raycast(transform.position + Vector3.down * 0.5f, Vector3.down, out hit, 2, 1 << LayerMask.NameToLayer("FactoryPlayerSelect")) &&
        Physics.Raycast(transform.position + Vector3.up * 0.3f, Vector3.down, out hit, .6f, _pavementMask) == true &&
        ((indoorPavementCheck == false && _isDirtPlane) || (indoorPavementCheck == true && _isAOplane));
        return _isActive;
    }

    public void SetPlaneLevel()
    {
        if (_planeSetAlready == false)
        {
            _planeSetAlready = true;
            if (ShouldBeActive() == true)
            {
                _isActive = true;
                _vertexCount = gameObject.GetComponent<MeshFilter>().sharedMesh.vertexCount;
                if (_checkForSurroundingDirtPlanes == true)
                {
                    if (_circle == true)
                    {
                        // Circle: every collider on the dirt plane mask within the radius is a
                        // candidate; the dictionary serves as a set of levels already taken.
                        Collider[] hitColliders = Physics.OverlapSphere(transform.position, _circleRadius, _dirtPlaneMask);
                        Dictionary<int, byte> currentVariantLevelsHit = new Dictionary<int, byte>();

                        for (int i = 0; i < hitColliders.Length; i++)
                        {
                            if (hitColliders[i].transform.GetInstanceID() != transform.GetInstanceID())
                            {
                                DirtPlane tempHolder = hitColliders[i].transform.GetComponent<DirtPlane>();
                                if (tempHolder != null)
                                {
                                    if (ShouldCareAboutPlane(tempHolder) == true)
                                    {
                                        if (currentVariantLevelsHit.ContainsKey(tempHolder._combineTypeInteger) == false)
                                        {
                                            currentVariantLevelsHit.Add(tempHolder._combineTypeInteger, default(byte));
                                        }
                                    }
                                }
                            }
                        }

                        // Takes the first free level downward: start 5 with neighbours on 5 and 4
                        // gives 3; with no neighbours it stays 5.
                        int lowestValueFree = _startingHighestValueForMyDirtType;

                        while (currentVariantLevelsHit.ContainsKey(lowestValueFree) == true)
                        {
                            lowestValueFree--;
                        }

                        _combineTypeInteger = lowestValueFree;
                    }
                    else if (_rectangle == true)
                    {
                        // Rectangle: a box 0.02 units thick, axis-aligned regardless of the
                        // plane's rotation, collects the candidates.
                        Collider[] hitColliders = Physics.OverlapBox(transform.position, new Vector3(_xDimensionHalf, 0.01f, _zDimensionHalf), Quaternion.identity, _dirtPlaneMask);
                        Dictionary<int, byte> currentVariantLevelsHit = new Dictionary<int, byte>();

                        for (int i = 0; i < hitColliders.Length; i++)
                        {
                            if (hitColliders[i].transform.GetInstanceID() != transform.GetInstanceID())
                            {
                                DirtPlane tempHolder = hitColliders[i].transform.GetComponent<DirtPlane>();
                                if (tempHolder != null)
                                {
                                    if (ShouldCareAboutPlane(tempHolder) == true)
                                    {
                                        if (currentVariantLevelsHit.ContainsKey(tempHolder._combineTypeInteger) == false)
                                        {
                                            currentVariantLevelsHit.Add(tempHolder._combineTypeInteger, default(byte));
                                        }
                                    }
                                }
                            }
                        }

                        int lowestValueFree = _startingHighestValueForMyDirtType;

                        while (currentVariantLevelsHit.ContainsKey(lowestValueFree) == true)
                        {
                            lowestValueFree--;
                        }

                        // Planes with neither shape flag keep their current level.
                        _combineTypeInteger = lowestValueFree;
                    }
                }

            }
        }
    }
}

/*
 * Assembles a complete factory building from objects already held in the DragSelecter's position
 * lists and piece lists, taking pieces from the front of each list as it places them. Walls are
 * built side by side in the order north, south, east, west, with one column per stored position
 * and one piece pair per storey. Floor and ceiling tiles come next, then the surrounding pavement.
 * Each group is parented under its own instance of the mesh-combiner template, combined, and
 * handed to the FactoryBuilding component together with highlight strips, robot trigger volumes, a
 * selection collider and price values. It must run after those lists and the ceiling and
 * dirt-plane extents have been filled, because every placement indexes [0] of a list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class DragSelecter : MonoBehaviour
{
    /// <summary>
    /// Builds one factory in a single pass and records it in _mostRecentlyCreatedFactory.
    /// shouldSelect only has an effect when _autoSelectFactoryOnBuild is also true.
    /// disableInteriors switches off the renderers of the floor and the four interior wall groups
    /// after they are combined; the meshes themselves are kept.
    /// </summary>
    public void CreateBuildingFromColliders(bool shouldSelect = true, bool disableInteriors = false)
    {
        #region Variables
        // Eleven combiner instances come from the same template, one per mesh group. Every outer
        // wall piece from all four sides goes into northWallsParent, which becomes the exterior
        // shell. Each side's inner pieces get their own parent, so their renderers can be swapped
        // or hidden independently.
        GameObject northWallsParent = Instantiate(_meshCombiner);
        GameObject ceilingParent = Instantiate(_meshCombiner);
        GameObject floorParent = Instantiate(_meshCombiner);
        GameObject northWallInsideParent = Instantiate(_meshCombiner);
        GameObject southWallInsideParent = Instantiate(_meshCombiner);
        GameObject eastWallInsideParent = Instantiate(_meshCombiner);
        GameObject westWallInsideParent = Instantiate(_meshCombiner);
        GameObject edgeParent = Instantiate(_meshCombiner);
        // highlightEdgeParent serves as both the hover object and the selection object. The strips
        // along one axis go in it directly. highlightEdgeParent1 holds the strips along the other
        // axis and is nested under it after both are combined, so toggling this one object shows
        // or hides the whole outline.
        GameObject highlightEdgeParent = Instantiate(_meshCombiner);
        GameObject highlightEdgeParent1 = Instantiate(_meshCombiner);
        GameObject dirtParent = Instantiate(_meshCombiner);
        // The building root comes from the ceiling-caster template. It carries FactoryBuilding,
        // PlayerSelectionAndHover, PowerConsumer and the child transforms this method repositions.
        // The select collider is a separate object and is parented to it near the end.
        GameObject building = Instantiate(_factoryCeilingCaster);
        GameObject selectCollider = Instantiate(_factorySelectCollider);
        FactoryBuilding buildingComp = building.GetComponent<FactoryBuilding>();
        // The two drag hit points are stored unchanged on the building.
        buildingComp._dragA = _startHitPosition;
        buildingComp._dragB = _endHitPosition;
        // The sub power consumer transforms are detached first, so the later move and rescale of
        // the building root to ceiling size neither drags nor stretches them. The wall loops then
        // place them in world space, and they stay unparented in this method.
        foreach (Transform t in buildingComp._subPowerConsumerTransforms)
        {
            t.transform.SetParent(null);
        }
        building.GetComponent<PlayerSelectionAndHover>()._hoverObject = highlightEdgeParent;
        building.GetComponent<PlayerSelectionAndHover>()._selectionObject = highlightEdgeParent;
        Transform ceilingCheckerParent = building.GetComponent<PlayerSelectionAndHover>()._hoverObject.transform;
        // colIterator counts wall columns from 1 and is reset to 1 before each side. middleValue
        // is Count/2 + 1 with integer division: 6 positions give 4 with isLengthEven true, and 7
        // positions also give 4 but with isLengthEven false. These values and the 1-based column
        // feed DetermineWallBuildType.
        int colIterator = 1;
        bool isLengthEven = _northWallPositions.Count % 2 == 0;
        int middleValue = _northWallPositions.Count / 2 + 1;
        int buildingIndex = 0;
        // Collects the highlight-edge children found on bottom-row outer wall pieces. They stay
        // detached while the walls are placed and are attached to highlightEdgeParent only after
        // that parent has been combined.
        List<Transform> wallHighlightHolder = new List<Transform>();
        #endregion
        // North side. Each stored position gets one piece pair per storey, and all of them are
        // placed at that same point a. Row 0 draws from the bottom-piece lists and every higher
        // row from the Top lists. With _desiredBuildingHeight 3, a column uses one bottom pair and
        // two top pairs; with 0 or less it uses nothing.
        foreach (Vector3 a in _northWallPositions)
        {
            int rowIterator = 0;
            // The returned code selects the piece lists. Codes 0 and 1 take the corner-named
            // lists, 2 takes the plain wall lists, and 3 and 4 take the pillar-named outer lists
            // with the plain inner list. Any other value leaves both pieces null, and the
            // transform access after the chain then throws.
            buildingIndex = DetermineWallBuildType(isLengthEven, middleValue, _northWallPositions.Count, colIterator);
            while (rowIterator < _desiredBuildingHeight)
            {
                if(rowIterator == 0)
                {
                    GameObject outerPiece = null;
                    GameObject innerPiece = null;
                    // Each branch takes the first entry of its lists and removes it, so the lists
                    // behave as queues. Every list must hold at least as many entries as there are
                    // columns of that type on this side, or the [0] index throws
                    // ArgumentOutOfRangeException.
                    if (buildingIndex == 0)
                    {
                        innerPiece = _northInsideWallLeftCornerPrefab[0];
                        outerPiece = _northWallRightCornerOutsidePrefab[0];
                        _northInsideWallLeftCornerPrefab.RemoveAt(0);
                        _northWallRightCornerOutsidePrefab.RemoveAt(0);
                        // On the north side, code 0 also places sub power consumer 0 at this
                        // column. Indices 0 to 3 of _subPowerConsumerTransforms are written across
                        // the sides, so the list needs at least four entries.
                        buildingComp._subPowerConsumerTransforms[0].transform.position = a;
                    }
                    else if(buildingIndex == 1)
                    {
                        innerPiece = _northInsideWallRightCornerPrefab[0];
                        outerPiece = _northWallLeftCornerOutsidePrefab[0];
                        _northInsideWallRightCornerPrefab.RemoveAt(0);
                        _northWallLeftCornerOutsidePrefab.RemoveAt(0);
                        buildingComp._subPowerConsumerTransforms[3].transform.position = a;
                        // RotateAround about the transform's own position turns it in place by 90
                        // degrees about world up. The turn is added to whatever rotation the
                        // transform already has.
                        buildingComp._subPowerConsumerTransforms[3].transform.RotateAround(buildingComp._subPowerConsumerTransforms[3].transform.position, Vector3.up, 90.0f);
                    }
                    else if(buildingIndex == 2)
                    {
                        innerPiece = _northInsideWallPrefab[0];
                        outerPiece = _northWallOutsidePrefab[0];
                        _northInsideWallPrefab.RemoveAt(0);
                        _northWallOutsidePrefab.RemoveAt(0);
                    }
                    else if (buildingIndex == 3)
                    {
                        innerPiece = _northInsideWallPrefab[0];
                        outerPiece = _northWallLeftPillarOutsidePrefab[0];
                        _northInsideWallPrefab.RemoveAt(0);
                        _northWallLeftPillarOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 4)
                    {
                        innerPiece = _northInsideWallPrefab[0];
                        outerPiece = _northWallRightPillarOutsidePrefab[0];
                        _northInsideWallPrefab.RemoveAt(0);
                        _northWallRightPillarOutsidePrefab.RemoveAt(0);
                    }
                    // Outer pieces of every side are parented under northWallsParent, the combined
                    // exterior shell. The position is set first, and SetParent keeps world
                    // position by default, so the piece stays at a.
                    outerPiece.transform.position = a;
                    outerPiece.transform.SetParent(northWallsParent.transform);
                    // Only bottom-row outer pieces are checked for a highlight edge. When one is
                    // present it is remembered and detached, which keeps it out of the exterior
                    // group so it can be regrouped under the highlight parent later.
                    if (outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1 != null)
                    {
                        wallHighlightHolder.Add(outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1.transform);
                        outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1.transform.SetParent(null);
                    }
                    // Inner pieces go under this side's interior parent.
                    innerPiece.transform.position = a;
                    innerPiece.transform.SetParent(northWallInsideParent.transform);
                    // The inner piece's default edge is moved to edgeParent. edgeParent is never
                    // combined and is later handed to the building as _edge.
                    innerPiece.GetComponent<WallTag>()._defaultEdge.transform.SetParent(edgeParent.transform);
                }
                else
                {
                    // Upper storeys only place and parent their pieces; no highlight edge or
                    // default edge is moved for these rows.
                    GameObject outerPiece1 = null;
                    GameObject innerPiece1 = null;
                    if (buildingIndex == 0)
                    {
                        innerPiece1 = _northTopInsideWallLeftCornerPrefab[0];
                        outerPiece1 = _northWallTopRightCornerOutsidePrefab[0];
                        _northTopInsideWallLeftCornerPrefab.RemoveAt(0);
                        _northWallTopRightCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 1)
                    {
                        innerPiece1 = _northTopInsideWallRightCornerPrefab[0];
                        outerPiece1 = _northWallTopLeftCornerOutsidePrefab[0];
                        _northTopInsideWallRightCornerPrefab.RemoveAt(0);
                        _northWallTopLeftCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 2)
                    {
                        innerPiece1 = _northTopInsideWallPrefab[0];
                        outerPiece1 = _northWallTopOutsidePrefab[0];
                        _northTopInsideWallPrefab.RemoveAt(0);
                        _northWallTopOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 3)
                    {
                        innerPiece1 = _northTopInsideWallPrefab[0];
                        outerPiece1 = _northWallTopLeftPillarOutsidePrefab[0];
                        _northTopInsideWallPrefab.RemoveAt(0);
                        _northWallTopLeftPillarOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 4)
                    {
                        innerPiece1 = _northTopInsideWallPrefab[0];
                        outerPiece1 = _northWallTopRightPillarOutsidePrefab[0];
                        _northTopInsideWallPrefab.RemoveAt(0);
                        _northWallTopRightPillarOutsidePrefab.RemoveAt(0);
                    }
                    outerPiece1.transform.position = a;
                    outerPiece1.transform.SetParent(northWallsParent.transform);
                    innerPiece1.transform.position = a;
                    innerPiece1.transform.SetParent(northWallInsideParent.transform);
                }
                rowIterator++;
            }
            colIterator++;
        }
        // The south side repeats the same column and storey loop with its own counts. Compared
        // with the north side, codes 0 and 1 swap which inner and outer corner lists they use, and
        // code 3 takes the right-pillar outer list while code 4 takes the left one.
        colIterator = 1;
        isLengthEven = _southWallPositions.Count % 2 == 0;
        middleValue = _southWallPositions.Count / 2 + 1;
        buildingIndex = 0;
        foreach(Vector3 a in _southWallPositions)
        {
            int rowIterator = 0;
            buildingIndex = DetermineWallBuildType(isLengthEven, middleValue, _southWallPositions.Count, colIterator);
            while (rowIterator < _desiredBuildingHeight)
            {
                if (rowIterator == 0)
                {
                    GameObject outerPiece = null;
                    GameObject innerPiece = null;
                    if (buildingIndex == 0)
                    {
                        innerPiece = _southInsideWallRightCornerPrefab[0];
                        outerPiece = _southWallLeftCornerOutsidePrefab[0];
                        _southInsideWallRightCornerPrefab.RemoveAt(0);
                        _southWallLeftCornerOutsidePrefab.RemoveAt(0);
                        // On the south side, code 0 places sub power consumer 1 here and turns it
                        // -90 degrees in place.
                        buildingComp._subPowerConsumerTransforms[1].transform.position = a;
                        buildingComp._subPowerConsumerTransforms[1].transform.RotateAround(buildingComp._subPowerConsumerTransforms[1].transform.position, Vector3.up, -90.0f);
                    }
                    else if(buildingIndex == 1)
                    {
                        innerPiece = _southInsideWallLeftCornerPrefab[0];
                        outerPiece = _southWallRightCornerOutsidePrefab[0];
                        _southInsideWallLeftCornerPrefab.RemoveAt(0);
                        _southWallRightCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 2)
                    {
                        innerPiece = _southInsideWallPrefab[0];
                        outerPiece = _southWallOutsidePrefab[0];
                        _southInsideWallPrefab.RemoveAt(0);
                        _southWallOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 3)
                    {
                        innerPiece = _southInsideWallPrefab[0];
                        outerPiece = _southWallRightPillarOutsidePrefab[0];
                        _southInsideWallPrefab.RemoveAt(0);
                        _southWallRightPillarOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 4)
                    {
                        innerPiece = _southInsideWallPrefab[0];
                        outerPiece = _southWallLeftPillarOutsidePrefab[0];
                        _southInsideWallPrefab.RemoveAt(0);
                        _southWallLeftPillarOutsidePrefab.RemoveAt(0);
                    }
                    outerPiece.transform.position = a;
                    // South outer pieces join the same single exterior group as the north ones.
                    outerPiece.transform.SetParent(northWallsParent.transform);
                    if (outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1 != null)
                    {
                        wallHighlightHolder.Add(outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1.transform);
                        outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1.transform.SetParent(null);
                    }
                    innerPiece.transform.position = a;
                    innerPiece.transform.SetParent(southWallInsideParent.transform);
                    innerPiece.GetComponent<WallTag>()._defaultEdge.transform.SetParent(edgeParent.transform);
                }
                else
                {
                    GameObject outerPiece1 = null;
                    GameObject innerPiece1 = null;
                    if (buildingIndex == 0)
                    {
                        innerPiece1 = _southTopInsideWallRightCornerPrefab[0];
                        outerPiece1 = _southWallTopLeftCornerOutsidePrefab[0];
                        _southTopInsideWallRightCornerPrefab.RemoveAt(0);
                        _southWallTopLeftCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if (buildingIndex == 1)
                    {
                        innerPiece1 = _southTopInsideWallLeftCornerPrefab[0];
                        outerPiece1 = _southWallTopRightCornerOutsidePrefab[0];
                        _southTopInsideWallLeftCornerPrefab.RemoveAt(0);
                        _southWallTopRightCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 2)
                    {
                        innerPiece1 = _southTopInsideWallPrefab[0];
                        outerPiece1 = _southWallTopOutsidePrefab[0];
                        _southTopInsideWallPrefab.RemoveAt(0);
                        _southWallTopOutsidePrefab.RemoveAt(0);
                    }
                    else if (buildingIndex == 3)
                    {
                        innerPiece1 = _southTopInsideWallPrefab[0];
                        outerPiece1 = _southWallTopRightPillarOutsidePrefab[0];
                        _southTopInsideWallPrefab.RemoveAt(0);
                        _southWallTopRightPillarOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 4)
                    {
                        innerPiece1 = _southTopInsideWallPrefab[0];
                        outerPiece1 = _southWallTopLeftPillarOutsidePrefab[0];
                        _southTopInsideWallPrefab.RemoveAt(0);
                        _southWallTopLeftPillarOutsidePrefab.RemoveAt(0);
                    }
                    outerPiece1.transform.position = a;
                    outerPiece1.transform.SetParent(northWallsParent.transform);
                    innerPiece1.transform.position = a;
                    innerPiece1.transform.SetParent(southWallInsideParent.transform);
                }
                rowIterator++;
            }
            colIterator++;
        }
        // The east side draws from its lists in the same pattern as the south side. Its code 0
        // places sub power consumer 2 and turns it 180 degrees in place.
        colIterator = 1;
        isLengthEven = _eastWallPositions.Count % 2 == 0;
        middleValue = _eastWallPositions.Count / 2 + 1;
        buildingIndex = 0;
        foreach(Vector3 a in _eastWallPositions)
        {
            int rowIterator = 0;
            buildingIndex = DetermineWallBuildType(isLengthEven, middleValue, _eastWallPositions.Count, colIterator);
            while (rowIterator < _desiredBuildingHeight)
            {
                if (rowIterator == 0)
                {
                    GameObject outerPiece = null;
                    GameObject innerPiece = null;
                    if (buildingIndex == 0)
                    {
                        innerPiece = _eastInsideWallRightCornerPrefab[0];
                        outerPiece = _eastWallLeftCornerOutsidePrefab[0];
                        _eastInsideWallRightCornerPrefab.RemoveAt(0);
                        _eastWallLeftCornerOutsidePrefab.RemoveAt(0);
                        buildingComp._subPowerConsumerTransforms[2].transform.position = a;
                        buildingComp._subPowerConsumerTransforms[2].transform.RotateAround(buildingComp._subPowerConsumerTransforms[2].transform.position, Vector3.up, 180.0f);
                }
                    else if(buildingIndex == 1)
                    {
                        innerPiece = _eastInsideWallLeftCornerPrefab[0];
                        outerPiece = _eastWallRightCornerOutsidePrefab[0];
                        _eastInsideWallLeftCornerPrefab.RemoveAt(0);
                        _eastWallRightCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 2)
                    {
                        innerPiece = _eastInsideWallPrefab[0];
                        outerPiece = _eastWallOutsidePrefab[0];
                        _eastInsideWallPrefab.RemoveAt(0);
                        _eastWallOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 3)
                    {
                        innerPiece = _eastInsideWallPrefab[0];
                        outerPiece = _eastWallRightPillarOutsidePrefab[0];
                        _eastInsideWallPrefab.RemoveAt(0);
                        _eastWallRightPillarOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 4)
                    {
                        innerPiece = _eastInsideWallPrefab[0];
                        outerPiece = _eastWallLeftPillarOutsidePrefab[0];
                        _eastInsideWallPrefab.RemoveAt(0);
                        _eastWallLeftPillarOutsidePrefab.RemoveAt(0);
                    }
                    outerPiece.transform.position = a;
                    outerPiece.transform.SetParent(northWallsParent.transform);
                    if (outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1 != null)
                    {
                        wallHighlightHolder.Add(outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1.transform);
                        outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1.transform.SetParent(null);
                    }
                    innerPiece.transform.position = a;
                    innerPiece.transform.SetParent(eastWallInsideParent.transform);
                    innerPiece.GetComponent<WallTag>()._defaultEdge.transform.SetParent(edgeParent.transform);
                }
                else
                {
                    GameObject outerPiece1 = null;
                    GameObject innerPiece1 = null;
                    if (buildingIndex == 0)
                    {
                        innerPiece1 = _eastTopInsideWallRightCornerPrefab[0];
                        outerPiece1 = _eastWallTopLeftCornerOutsidePrefab[0];
                        _eastTopInsideWallRightCornerPrefab.RemoveAt(0);
                        _eastWallTopLeftCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 1)
                    {
                        innerPiece1 = _eastTopInsideWallLeftCornerPrefab[0];
                        outerPiece1 = _eastWallTopRightCornerOutsidePrefab[0];
                        _eastTopInsideWallLeftCornerPrefab.RemoveAt(0);
                        _eastWallTopRightCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if (buildingIndex == 2)
                    {
                        innerPiece1 = _eastTopInsideWallPrefab[0];
                        outerPiece1 = _eastWallTopOutsidePrefab[0];
                        _eastTopInsideWallPrefab.RemoveAt(0);
                        _eastWallTopOutsidePrefab.RemoveAt(0);
                    }
                    else if (buildingIndex == 3)
                    {
                        innerPiece1 = _eastTopInsideWallPrefab[0];
                        outerPiece1 = _eastWallTopRightPillarOutsidePrefab[0];
                        _eastTopInsideWallPrefab.RemoveAt(0);
                        _eastWallTopRightPillarOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 4)
                    {
                        innerPiece1 = _eastTopInsideWallPrefab[0];
                        outerPiece1 = _eastWallTopLeftPillarOutsidePrefab[0];
                        _eastTopInsideWallPrefab.RemoveAt(0);
                        _eastWallTopLeftPillarOutsidePrefab.RemoveAt(0);
                    }
                    outerPiece1.transform.position = a;
                    outerPiece1.transform.SetParent(northWallsParent.transform);
                    innerPiece1.transform.position = a;
                    innerPiece1.transform.SetParent(eastWallInsideParent.transform);
                }
                rowIterator++;
            }
            colIterator++;
        }
        colIterator = 1;
        isLengthEven = _westWallPositions.Count % 2 == 0;
        middleValue = _westWallPositions.Count / 2 + 1;
        buildingIndex = 0;
        // The west side follows the north side's list choices for codes 0 to 4 and places no sub
        // power consumer.
        foreach (Vector3 a in _westWallPositions)
        {
            int rowIterator = 0;
            buildingIndex = DetermineWallBuildType(isLengthEven, middleValue, _westWallPositions.Count, colIterator);
            while (rowIterator < _desiredBuildingHeight)
            {
                if (rowIterator == 0)
                {
                    GameObject outerPiece = null;
                    GameObject innerPiece = null;
                    if (buildingIndex == 0)
                    {
                        innerPiece = _westInsideWallLeftCornerPrefab[0];
                        outerPiece = _westWallRightCornerOutsidePrefab[0];
                        _westInsideWallLeftCornerPrefab.RemoveAt(0);
                        _westWallRightCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 1)
                    {
                        innerPiece = _westInsideWallRightCornerPrefab[0];
                        outerPiece = _westWallLeftCornerOutsidePrefab[0];
                        _westInsideWallRightCornerPrefab.RemoveAt(0);
                        _westWallLeftCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 2)
                    {
                        innerPiece = _westInsideWallPrefab[0];
                        outerPiece = _westWallOutsidePrefab[0];
                        _westInsideWallPrefab.RemoveAt(0);
                        _westWallOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 3)
                    {
                        innerPiece = _westInsideWallPrefab[0];
                        outerPiece = _westWallLeftPillarOutsidePrefab[0];
                        _westInsideWallPrefab.RemoveAt(0);
                        _westWallLeftPillarOutsidePrefab.RemoveAt(0);
                    }
                    else if (buildingIndex == 4)
                    {
                        innerPiece = _westInsideWallPrefab[0];
                        outerPiece = _westWallRightPillarOutsidePrefab[0];
                        _westInsideWallPrefab.RemoveAt(0);
                        _westWallRightPillarOutsidePrefab.RemoveAt(0);
                    }
                    outerPiece.transform.position = a;
                    outerPiece.transform.SetParent(northWallsParent.transform);
                    if (outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1 != null)
                    {
                        wallHighlightHolder.Add(outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1.transform);
                        outerPiece.GetComponent<WallTag>()._factoryHighlightEdge1.transform.SetParent(null);
                    }
                    innerPiece.transform.position = a;
                    innerPiece.transform.SetParent(westWallInsideParent.transform);
                    innerPiece.GetComponent<WallTag>()._defaultEdge.transform.SetParent(edgeParent.transform);
                }
                else
                {
                    GameObject outerPiece1 = null;
                    GameObject innerPiece1 = null;
                    if (buildingIndex == 0)
                    {
                        innerPiece1 = _westTopInsideWallLeftCornerPrefab[0];
                        outerPiece1 = _westWallTopRightCornerOutsidePrefab[0];
                        _westTopInsideWallLeftCornerPrefab.RemoveAt(0);
                        _westWallTopRightCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 1)
                    {
                        innerPiece1 = _westTopInsideWallRightCornerPrefab[0];
                        outerPiece1 = _westWallTopLeftCornerOutsidePrefab[0];
                        _westTopInsideWallRightCornerPrefab.RemoveAt(0);
                        _westWallTopLeftCornerOutsidePrefab.RemoveAt(0);
                    }
                    else if (buildingIndex == 2)
                    {
                        innerPiece1 = _westTopInsideWallPrefab[0];
                        outerPiece1 = _westWallTopOutsidePrefab[0];
                        _westTopInsideWallPrefab.RemoveAt(0);
                        _westWallTopOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 3)
                    {
                        innerPiece1 = _westTopInsideWallPrefab[0];
                        outerPiece1 = _westWallTopLeftPillarOutsidePrefab[0];
                        _westTopInsideWallPrefab.RemoveAt(0);
                        _westWallTopLeftPillarOutsidePrefab.RemoveAt(0);
                    }
                    else if(buildingIndex == 4)
                    {
                        innerPiece1 = _westTopInsideWallPrefab[0];
                        outerPiece1 = _westWallTopRightPillarOutsidePrefab[0];
                        _westTopInsideWallPrefab.RemoveAt(0);
                        _westWallTopRightPillarOutsidePrefab.RemoveAt(0);
                    }
                    outerPiece1.transform.position = a;
                    outerPiece1.transform.SetParent(northWallsParent.transform);
                    innerPiece1.transform.position = a;
                    innerPiece1.transform.SetParent(westWallInsideParent.transform);
                }
                rowIterator++;
            }
            colIterator++;
        }
        #region ceilingAssemblyAndFloor
        // pastZ holds the previous tile's z multiplied by 10 and truncated to int. It starts at
        // 9999999, so the first tile always counts as a new row. floorFlush records which tile
        // type began the current row. chunkTimer records the type for the current tile: 0 picks
        // _factoryFloorsA and 10 picks _factoryFloorsB.
        int floorCeilingA = 0;
        int colIter = 0;
        int floorFlush = -1;
        int pastZ = 9999999;
        int chunkTimer = 0;
        // Tracing positions grouped by row: the first tile of row one sets floorFlush 0 and
        // chunkTimer 0, giving A. The following tiles in that row flip chunkTimer to 10, 0, 10,
        // giving B, A, B. A new row flips floorFlush to 10 and starts with B, and the row after
        // returns to 0 and A. The result is a checkerboard, provided tiles sharing a z arrive
        // consecutively.
        foreach (Vector3 a in _floorPositions)
        {
            int rowIterator = 0;
            GameObject colParent = null;
            // The four flags report whether this tile lies on the east, west, north or south
            // ceiling edge. The returned code 0 to 7 picks a corner or side piece list, and any
            // other code falls through to the middle pieces.
            colIter = DetermineCeilingBuildType(TestFloatEquivalence(_ceilingEastX, a.x, 10), TestFloatEquivalence(_ceilingWestX, a.x, 10),
                          TestFloatEquivalence(_ceilingNorthZ, a.z, 10), TestFloatEquivalence(_ceilingSouthZ, a.z, 10));
            // Scaling z by 10 and truncating treats positions within the same 0.1 step as one row.
            // For example, z 4.02 and 4.08 both give 40.
            if (pastZ == (int)(a.z * 10.0f))
            {
                if(floorFlush == -1)
                {
                    floorFlush = 0;
                    chunkTimer = 0;
                }
                else if(chunkTimer == 0)
                {
                    chunkTimer = 10;
                }
                else
                {
                    chunkTimer = 0;
                }
            }
            else
            {
                // On a new row, its z is recorded and the starting tile type flips from the
                // previous row's.
                pastZ = (int)(a.z * 10.0f);
                if(floorFlush == 0)
                {
                    floorFlush = 10;
                    chunkTimer = 10;
                }
                else
                {
                    floorFlush = 0;
                    chunkTimer = 0;
                }
            }
            // Each position gets two passes: pass 0 lays a floor tile and pass 1 a ceiling tile at
            // the same point. _floorPositions therefore also sets how many ceiling pieces are
            // used.
            while(rowIterator < 2)
            {
                if(rowIterator == 0)
                {
                    GameObject temp;
                    if(chunkTimer == 0)
                    {
                        temp = _factoryFloorsA[0];
                        _factoryFloorsA.RemoveAt(0);
                    }
                    else
                    {
                        temp = _factoryFloorsB[0];
                        _factoryFloorsB.RemoveAt(0);
                    }
                    temp.transform.position = a;
                    temp.transform.SetParent(floorParent.transform);
                    colParent = temp;
                }
                else
                {
                    GameObject temp;
                    // The ceiling lists are used up like the wall lists, so each needs one entry
                    // per tile of its edge or corner type.
                    if (colIter == 0)
                    {
                        temp = _factoryCeilingTopRightCornerPieces[0];
                        _factoryCeilingTopRightCornerPieces.RemoveAt(0);
                    }
                    else if (colIter == 1)
                    {
                        temp = _factoryCeilingTopLeftCornerPieces[0];
                        _factoryCeilingTopLeftCornerPieces.RemoveAt(0);
                    }
                    else if (colIter == 2)
                    {
                        temp = _factoryCeilingTopSidePieces[0];
                        _factoryCeilingTopSidePieces.RemoveAt(0);
                    }
                    else if (colIter == 3)
                    {
                        temp = _factoryCeilingBottomRightCornerPieces[0];
                        _factoryCeilingBottomRightCornerPieces.RemoveAt(0);
                    }
                    else if (colIter == 4)
                    {
                        temp = _factoryCeilingBottomLeftCornerPieces[0];
                        _factoryCeilingBottomLeftCornerPieces.RemoveAt(0);
                    }
                    else if (colIter == 5)
                    {
                        temp = _factoryCeilingBottomSidePieces[0];
                        _factoryCeilingBottomSidePieces.RemoveAt(0);
                    }
                    else if (colIter == 6)
                    {
                        temp = _factoryCeilingRightSidePieces[0];
                        _factoryCeilingRightSidePieces.RemoveAt(0);
                    }
                    else if (colIter == 7)
                    {
                        temp = _factoryCeilingLeftSidePieces[0];
                        _factoryCeilingLeftSidePieces.RemoveAt(0);
                    }
                    else
                    {
                        temp = _factoryCeilingMiddlePieces[0];
                        _factoryCeilingMiddlePieces.RemoveAt(0);
                    }
                    temp.transform.position = a;
                    temp.transform.SetParent(ceilingParent.transform);
                }
                rowIterator++;
            }
        }
        #endregion
        #region createFactoryPavement
        // Pavement tiles use the dirt plane's edges instead of the ceiling's. Codes 0 to 6 pick
        // corner or side lists. Every other code, including 7, takes from the left-side list,
        // because there is no middle pavement list.
        foreach(Vector3 a in _pavementPosition)
        {
            floorCeilingA = DetermineCeilingBuildType(TestFloatEquivalence(_dirtPlaneEastX, a.x, 10), TestFloatEquivalence(_dirtPlaneWestX, a.x, 10),
                          TestFloatEquivalence(_dirtPlaneNorthZ, a.z, 10), TestFloatEquivalence(_dirtPlaneSouthZ, a.z, 10));
            GameObject temp;
            if (floorCeilingA == 0)
            {
                temp = _factoryDirtTopRightCornerPieces[0];
                _factoryDirtTopRightCornerPieces.RemoveAt(0);
            }
            else if (floorCeilingA == 1)
            {
                temp = _factoryDirtTopLeftCornerPieces[0];
                _factoryDirtTopLeftCornerPieces.RemoveAt(0);
            }
            else if (floorCeilingA == 2)
            {
                temp = _factoryDirtTopSidePieces[0];
                _factoryDirtTopSidePieces.RemoveAt(0);
            }
            else if (floorCeilingA == 3)
            {
                temp = _factoryDirtBottomRightCornerPieces[0];
                _factoryDirtBottomRightCornerPieces.RemoveAt(0);
            }
            else if (floorCeilingA == 4)
            {
                temp = _factoryDirtBottomLeftCornerPieces[0];
                _factoryDirtBottomLeftCornerPieces.RemoveAt(0);
            }
            else if (floorCeilingA == 5)
            {
                temp = _factoryDirtBottomSidePieces[0];
                _factoryDirtBottomSidePieces.RemoveAt(0);
            }
            else if (floorCeilingA == 6)
            {
                temp = _factoryDirtRightSidePieces[0];
                _factoryDirtRightSidePieces.RemoveAt(0);
            }
            else
            {
                temp = _factoryDirtLeftSidePieces[0];
                _factoryDirtLeftSidePieces.RemoveAt(0);
            }
            temp.transform.position = a;
            temp.transform.SetParent(dirtParent.transform);
        }
        #endregion
        // Each group gets its shadow mode before CombineMesh is called on it. The exterior casts
        // shadows from both faces; the interior groups, floor and pavement cast none.
        northWallsParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
        northWallsParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
        northWallsParent.transform.name = "OutsideBuildingParent";
        floorParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        floorParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
        floorParent.transform.name = "FloorBuildingParent";
        northWallInsideParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        northWallInsideParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
        northWallInsideParent.transform.name = "NorthBuildingParent";
        southWallInsideParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        southWallInsideParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
        southWallInsideParent.transform.name = "SouthBuildingParent";
        eastWallInsideParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        eastWallInsideParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
        eastWallInsideParent.transform.name = "EastBuildingParent";
        westWallInsideParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        westWallInsideParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
        westWallInsideParent.transform.name = "WestBuildingParent";
        dirtParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        dirtParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
        dirtParent.transform.name = "PAVEMENT";
        // Hiding happens after combining, so the interior meshes still exist and only their
        // renderers are off. This requires each combiner object to carry a MeshRenderer.
        if (disableInteriors)
        {
            floorParent.GetComponent<MeshRenderer>().enabled = false;
            northWallInsideParent.GetComponent<MeshRenderer>().enabled = false;
            southWallInsideParent.GetComponent<MeshRenderer>().enabled = false;
            eastWallInsideParent.GetComponent<MeshRenderer>().enabled = false;
            westWallInsideParent.GetComponent<MeshRenderer>().enabled = false;
        }
        ceilingParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        ceilingParent.GetComponent<BuildingMeshCombiner>().CombineMesh();

        // Four stretched strips outline the footprint at height -0.5. The first sits 1.5 units in
        // from the ceiling's lower-z edge and the second 1.5 units in from its upper-z edge. A
        // ceiling centred at z 10 with half extent 8 puts them at z 3.5 and 16.5.
        GameObject stretchHighlight = Instantiate(_factoryStretchHighlightObject);
        stretchHighlight.transform.position = new Vector3(_factoryCeilingPosition.x, -0.5f, _factoryCeilingPosition.z - _factoryCeilingHalfExtents.z + 1.5f);
        // The x scale is set to the column count, and the texture's x tiling is set to the same
        // value, so the texture repeats once per unit instead of stretching. For example, 12 north
        // columns give scale 12 and tiling 12. Both strips on this axis use the north count.
        stretchHighlight.transform.localScale = new Vector3(_northWallPositions.Count, 1, stretchHighlight.transform.localScale.z);
        // Rotation is copied from the first remaining entry of the outside wall list. That list
        // must therefore still hold an entry after the wall loop has used its share.
        stretchHighlight.transform.rotation = _northWallOutsidePrefab[0].transform.rotation;
        // Reading Renderer.materials gives this renderer its own material instances, so the tiling
        // set here does not change the shared material asset.
        stretchHighlight.transform.GetComponent<MeshRenderer>().materials[0].mainTextureScale = new Vector2(stretchHighlight.transform.localScale.x, 1);
        stretchHighlight.transform.SetParent(highlightEdgeParent1.transform);
        stretchHighlight = Instantiate(_factoryStretchHighlightObject);
        stretchHighlight.transform.position = new Vector3(_factoryCeilingPosition.x, -0.5f, _factoryCeilingPosition.z + _factoryCeilingHalfExtents.z - 1.5f);
        stretchHighlight.transform.localScale = new Vector3(_northWallPositions.Count, 1, stretchHighlight.transform.localScale.z);
        stretchHighlight.transform.rotation = _southWallOutsidePrefab[0].transform.rotation;
        stretchHighlight.transform.GetComponent<MeshRenderer>().materials[0].mainTextureScale = new Vector2(stretchHighlight.transform.localScale.x, 1);
        stretchHighlight.transform.SetParent(highlightEdgeParent1.transform);

        stretchHighlight = Instantiate(_factoryStretchHighlightObject);
        // These two strips sit 1.5 units inside the lower-x and upper-x edges and are sized by the
        // east count. A ceiling centred at x 20 with half extent 10 puts them at x 11.5 and 28.5.
        stretchHighlight.transform.position = new Vector3(_factoryCeilingPosition.x - _factoryCeilingHalfExtents.x + 1.5f, -0.5f, _factoryCeilingPosition.z);
        stretchHighlight.transform.localScale = new Vector3(_eastWallPositions.Count, 1, stretchHighlight.transform.localScale.z);
        stretchHighlight.transform.rotation = _eastWallOutsidePrefab[0].transform.rotation;
        stretchHighlight.transform.GetComponent<MeshRenderer>().materials[0].mainTextureScale = new Vector2(stretchHighlight.transform.localScale.x, 1);
        stretchHighlight.transform.SetParent(highlightEdgeParent.transform);
        stretchHighlight = Instantiate(_factoryStretchHighlightObject);
        stretchHighlight.transform.position = new Vector3(_factoryCeilingPosition.x + _factoryCeilingHalfExtents.x - 1.5f, -0.5f, _factoryCeilingPosition.z);
        stretchHighlight.transform.localScale = new Vector3(_eastWallPositions.Count, 1, stretchHighlight.transform.localScale.z);
        stretchHighlight.transform.rotation = _westWallOutsidePrefab[0].transform.rotation;
        stretchHighlight.transform.GetComponent<MeshRenderer>().materials[0].mainTextureScale = new Vector2(stretchHighlight.transform.localScale.x, 1);
        stretchHighlight.transform.SetParent(highlightEdgeParent.transform);

        // Both highlight groups are combined before highlightEdgeParent1 is nested. Each therefore
        // keeps its own combined mesh and its own first material, which the scroll component reads
        // below.
        highlightEdgeParent.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        highlightEdgeParent.GetComponent<BuildingMeshCombiner>().CombineMesh();
        highlightEdgeParent1.GetComponent<BuildingMeshCombiner>()._shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        highlightEdgeParent1.GetComponent<BuildingMeshCombiner>().CombineMesh();
        highlightEdgeParent1.transform.SetParent(highlightEdgeParent.transform);

        // The outline starts hidden. The added HighlightEdgeScroll receives the first material of
        // each combined highlight mesh, one from each group.
        highlightEdgeParent.gameObject.SetActive(false);
        highlightEdgeParent.AddComponent<HighlightEdgeScroll>();
        highlightEdgeParent.GetComponent<HighlightEdgeScroll>()._scrollMat = highlightEdgeParent.transform.GetComponent<MeshRenderer>().materials[0];
        highlightEdgeParent.GetComponent<HighlightEdgeScroll>()._secondaryScrollMat = highlightEdgeParent1.transform.GetComponent<MeshRenderer>().materials[0];
        // The wall highlight edges collected earlier are attached only now, after the combine.
        // They become children of the highlight object without having been among its children when
        // its mesh was combined.
        foreach(Transform t in wallHighlightHolder)
        {
            t.SetParent(highlightEdgeParent.transform);
        }
        // The centre keeper is detached and placed at the ceiling centre at height 3, so the
        // root's rescale on the next lines does not affect it.
        buildingComp._centerKeeper.transform.SetParent(null);
        buildingComp._centerKeeper.transform.position = new Vector3(_factoryCeilingPosition.x, 3.0f, _factoryCeilingPosition.z);
        // The root moves to the ceiling centre and is scaled to the full ceiling size, twice the
        // half extents. For example, half extents (10, 2, 8) give scale (20, 4, 16).
        building.transform.position = _factoryCeilingPosition;
        building.transform.localScale = _factoryCeilingHalfExtents * 2;
        // Child 0 is detached before sizing, so its scale is a world size rather than a value
        // multiplied by the root's new scale. SetParent keeps world scale by default, so
        // reattaching preserves it. With the root at (20, 4, 16) and _pavementSize 1, the result
        // is (17.66, 4, 13.66).
        Transform trackCeiling = building.transform.GetChild(0);
        trackCeiling.SetParent(null);
        trackCeiling.transform.localScale = building.transform.localScale - 2.34f * new Vector3(_pavementSize, 0, _pavementSize);
        trackCeiling.SetParent(building.transform);
        buildingComp._ceilingParent = ceilingParent.transform;
        buildingComp._ceilingParent.transform.name = "CEILING";
        buildingComp._exterior = northWallsParent.transform;
        buildingComp._floor = floorParent.transform;
        buildingComp._pavement = dirtParent.transform;
        // The PowerConsumer's first pipe is detached, raised to floor height plus 3, and scaled to
        // the building's x and z footprint with height 6. It is then reattached, keeping that
        // world size.
        WaterPipe wP = building.transform.GetComponent<PowerConsumer>()._myPipes[0];
        wP.transform.SetParent(null);
        wP.transform.position = new Vector3(wP.transform.position.x, _floorPositions[0].y + 3.0f, wP.transform.position.z);
        wP.transform.localScale = new Vector3(building.transform.localScale.x, 6, building.transform.localScale.z);
        wP.transform.SetParent(building.transform);
        // The robot trigger starts from the pipe's position and world scale. It is then detached,
        // widened by _pavementSize on x and z, and turned into a strip 3 deep whose x is 3
        // shorter. A 20-wide building with _pavementSize 1 gives x = 20 + 1 - 3 = 18.
        Transform rTrigger = buildingComp._robotFactoryMeshCollider;
        rTrigger.transform.position = wP.transform.position;
        rTrigger.transform.localScale = wP.transform.localScale;
        rTrigger.SetParent(null);
        rTrigger.transform.localScale += new Vector3(_pavementSize, 0, _pavementSize);
        rTrigger.transform.localScale = new Vector3(rTrigger.transform.localScale.x - 3.0f, rTrigger.transform.localScale.y, 3.0f);
        rTrigger.SetParent(buildingComp.transform);
        // The flag is set before the trigger is cloned, so every Instantiate copy below carries it
        // as well.
        rTrigger.transform.GetComponent<RobotMeshRegisterTrigger>()._heightChangeTrigger = true;
        // Child 0 is detached before the clones are made, so the clones do not contain it. It is
        // re-added under rTrigger at the end.
        Transform north = rTrigger.transform.GetChild(0);
        north.SetParent(null);
        // The south strip is a clone placed half the building depth below the trigger's current
        // centre. The west and east clones are sized 3 by 5 by the building depth and sit half the
        // width to either side. For a 20 by 16 building, that is 16 deep with an x offset of 10.
        Transform south = Instantiate<Transform>(rTrigger);
        south.SetParent(null);
        south.transform.localScale = new Vector3(building.transform.localScale.x, 5, 3f);
        south.transform.position = rTrigger.transform.position - new Vector3(0, 0, building.transform.localScale.z / 2.0f);
        Transform west = Instantiate<Transform>(rTrigger);
        west.SetParent(null);
        west.transform.localScale = new Vector3(3f, 5, building.transform.localScale.z);
        west.transform.position = rTrigger.transform.position - new Vector3(building.transform.localScale.x / 2.0f, 0, 0);
        Transform east = Instantiate<Transform>(west);
        east.SetParent(null);
        east.transform.localScale = new Vector3(3f, 5, building.transform.localScale.z);
        east.transform.position = rTrigger.transform.position + new Vector3(building.transform.localScale.x / 2.0f, 0, 0);
        // rTrigger itself moves half the depth toward +z only after the clones have taken their
        // positions from its centred spot. Moving it earlier would shift all three clones by the
        // same amount.
        rTrigger.transform.position = rTrigger.transform.position + new Vector3(0, 0, building.transform.localScale.z / 2.0f);
        // All four strips are regrouped under rTrigger, keeping their world transforms.
        north.SetParent(rTrigger);
        south.SetParent(rTrigger);
        west.SetParent(rTrigger);
        east.SetParent(rTrigger);
        // The puff effect is requested at the ceiling centre with the building's x and z size.
        Camera.main.transform.GetComponent<PuffManager>().SetPuff("Factory", _factoryCeilingPosition.x, _factoryCeilingPosition.z, Quaternion.identity, false, building.transform.localScale.x, building.transform.localScale.z);
        // rMeshCollider is whichever child is at index 0 of the robot trigger now that north has
        // been detached. It is sized to the footprint minus twice the pavement on x and z: a 20 by
        // 16 building with pavement 1 gives (18, 5, 14).
        Transform rMeshCollider = buildingComp._robotFactoryMeshCollider.transform.GetChild(0);
        rMeshCollider.SetParent(null);
        rMeshCollider.transform.position = wP.transform.position;
        rMeshCollider.transform.localScale = new Vector3(building.transform.localScale.x, 5, building.transform.localScale.z) - (new Vector3(_pavementSize, 0, _pavementSize) * 2.0f);
        rMeshCollider.transform.SetParent(rTrigger.transform);
        // Moving it to the first sibling keeps it at child index 0 under rTrigger.
        rMeshCollider.SetAsFirstSibling();
        #region finalVariableSetsAndChecks
        // The floor is registered through AddMesh with false, while the exterior shell and ceiling
        // go through AddOutsideMesh. Only the exterior and the four interior combiners receive a
        // back reference to the building.
        buildingComp.AddMesh(floorParent.transform, false);
        buildingComp.AddOutsideMesh(northWallsParent.transform);
        buildingComp.AddOutsideMesh(ceilingParent.transform);
        northWallsParent.transform.GetComponent<BuildingMeshCombiner>()._myBuilding = buildingComp;
        northWallInsideParent.GetComponent<BuildingMeshCombiner>()._myBuilding = buildingComp;
        southWallInsideParent.GetComponent<BuildingMeshCombiner>()._myBuilding = buildingComp;
        eastWallInsideParent.GetComponent<BuildingMeshCombiner>()._myBuilding = buildingComp;
        westWallInsideParent.GetComponent<BuildingMeshCombiner>()._myBuilding = buildingComp;
        buildingComp._trackCeiling = trackCeiling;

        // The select collider and the building now reference each other.
        selectCollider.GetComponent<FactorySelectCollider>()._myBuilding = buildingComp;
        buildingComp._mySelectCollider = selectCollider;
        selectCollider.transform.position = new Vector3(building.transform.position.x, _floorPositions[0].y, building.transform.position.z);
        // The select collider is centred on the building at floor height. Its size is the ceiling
        // half extents with 2 × _pavementSize added on y only, then doubled: half extents (10, 2,
        // 8) and pavement 1 give (20, 8, 16). Root child 1 receives the same scale.
        selectCollider.transform.localScale = (_factoryCeilingHalfExtents + new Vector3(0.0f, (2 * _pavementSize), 0.0f)) * 2.0f;
        // The collider's centre x and z are stored as the building's middle coordinates.
        buildingComp._middleForwardBack = selectCollider.transform.position.z;
        buildingComp._middleLeftRight = selectCollider.transform.position.x;
        buildingComp._northWallInterior = northWallInsideParent.transform;
        buildingComp._southWallInterior = southWallInsideParent.transform;
        buildingComp._eastWallInterior = eastWallInsideParent.transform;
        buildingComp._westWallInterior = westWallInsideParent.transform;
        buildingComp._edge = edgeParent.transform;
        buildingComp._edge.transform.name = "edge parent";
        buildingComp.transform.GetChild(1).transform.localScale = selectCollider.transform.localScale;
        selectCollider.transform.SetParent(building.transform);
        // Each value is the half extent halved, minus 0.5. For example, a half extent of 10 gives
        // 4.5.
        buildingComp._halfSizeXDimension = _factoryCeilingHalfExtents.x / 2.0f - 0.5f;
        buildingComp._halfSizeZDimension = _factoryCeilingHalfExtents.z / 2.0f - 0.5f;
        // The price scales with the number of floor tiles: 48 tiles at a unit cost of 25 give
        // 1200. The sale price and its original copy start equal to the purchase amount.
        buildingComp.transform.root.GetComponent<PlayerSelectionAndHover>()._purchaseAmount = _floorPositions.Count * _costOfBuildingFloorUnit;
        buildingComp.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectSalePrice = buildingComp.transform.root.GetComponent<PlayerSelectionAndHover>()._purchaseAmount;
        buildingComp.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectSalePriceFactoryOriginal = buildingComp.transform.root.GetComponent<PlayerSelectionAndHover>()._myObjectSalePrice;
        // Wire searches run only after all four sub consumers have been placed at their columns.
        foreach (Transform t in buildingComp._subPowerConsumerTransforms)
        {
            t.GetComponent<PowerWire>().FactoryPowerWireFindSurrounding();
        }
        // Selection is not done here. Instead, a flag is set on the root's
        // PlayerSelectionAndHover, and only when both conditions hold.
        if (_autoSelectFactoryOnBuild && shouldSelect)
        {
            buildingComp.transform.root.GetComponent<PlayerSelectionAndHover>()._turnOnMySelectionInStart = true; //select it
        }
        #endregion

        // This is set after combining and overrides the Off given to the ceiling's combiner, so
        // the combined ceiling casts shadows.
        ceilingParent.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;

        // Colour 2 keeps the materials the combined meshes already have. Colours 0, 1 and 3 assign
        // their own material sets, and any other value, including negatives or values above 4,
        // uses set 4. Only the exterior and the four interiors change; the floor, ceiling and
        // pavement keep their materials.
        buildingComp._buildingColor = _factoryColorSelected;
        if (_factoryColorSelected == 0)
        {
            northWallsParent.GetComponent<MeshRenderer>().material = _factoryMaterial0;
            northWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt0;
            southWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt0;
            eastWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt0;
            westWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt0;
        }
        else if (_factoryColorSelected == 1)
        {
            northWallsParent.GetComponent<MeshRenderer>().material = _factoryMaterial1;
            northWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt1;
            southWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt1;
            eastWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt1;
            westWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt1;
        }
        else if(_factoryColorSelected == 2)
        {
            //default
        }
        else if(_factoryColorSelected == 3)
        {
            northWallsParent.GetComponent<MeshRenderer>().material = _factoryMaterial3;
            northWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt3;
            southWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt3;
            eastWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt3;
            westWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt3;
        }
        else
        {
            northWallsParent.GetComponent<MeshRenderer>().material = _factoryMaterial4;
            northWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt4;
            southWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt4;
            eastWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt4;
            westWallInsideParent.GetComponent<MeshRenderer>().material = _factoryMaterialInt4;
        }
        // The new building is recorded last, after all of its setup is complete.
        _mostRecentlyCreatedFactory = buildingComp;
    }
}

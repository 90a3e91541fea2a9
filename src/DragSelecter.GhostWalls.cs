/*
 * Previews a building as pooled ghost pieces over a rectangle of tiles picked by two tiles, then
 * turns that preview into real wall objects. PlaceGhostWalls clamps the rectangle to
 * _maxWallLength tiles measured from tileA and probes the floor and the four edges with
 * Physics.OverlapBox. For every tile collider found on an edge, it stacks buildingHeight ghosts
 * from per-side pools, records them in the in-use lists and colours them by _canCreateBuilding.
 * TurnOffGhostWallsInUse hides and empties those lists before each new preview, and
 * CreateBuildingFromGhosts consumes them, so it only has something to build after a
 * PlaceGhostWalls call. The remaining methods map a position or a set of side flags to a small
 * integer build code.
 */
using UnityEngine;

public partial class DragSelecter : MonoBehaviour
{
    /// <summary>
    /// Rebuilds the wall preview for the rectangle spanned by tileA and tileB, raising each wall
    /// buildingHeight pieces; tileA is the fixed corner that the length clamp is measured from.
    /// </summary>
    private void PlaceGhostWalls(GameObject tileA, GameObject tileB, int buildingHeight)
    {
        // If either tile is null nothing happens at all, so the previous preview stays visible and
        // listed.
        if(tileA != null && tileB != null)
        {
            #region Wall Placement
            // The two flags only say which tile has the larger coordinate; the branches below
            // order the values so that zA is always the larger z and zB the smaller, and likewise
            // xA and xB.
            bool northSide = tileA.transform.position.z > tileB.transform.position.z;
            bool eastSide = tileA.transform.position.x > tileB.transform.position.x;

            float xA, xB, zA, zB;

            if (northSide)
            {
                zA = tileA.transform.position.z;
                zB = tileB.transform.position.z;

                // The span is clamped to _maxWallLength tiles counted from tileA by moving the
                // other side. With _maxWallLength 5, scale 1, tileA.z 10 and tileB.z 0, the span
                // 10 exceeds 4, so zB becomes 6 and covers five tile centres.
                if(Mathf.Abs(zA - zB) > (_maxWallLength - 1) * tileA.transform.localScale.z)
                {
                    zB = tileA.transform.position.z - (_maxWallLength - 1) * tileA.transform.localScale.z;
                }
            }
            else
            {
                zA = tileB.transform.position.z;
                zB = tileA.transform.position.z;

                if (Mathf.Abs(zA - zB) > (_maxWallLength - 1) * tileA.transform.localScale.z)
                {
                    // Here tileA is the southern tile, so the far side is zA. With tileA.z 0 and
                    // tileB.z 10 it becomes 0 + 4 = 4.
                    zA = tileA.transform.position.z + (_maxWallLength - 1) * tileA.transform.localScale.z;
                }
            }

            if (eastSide)
            {
                xA = tileA.transform.position.x;
                xB = tileB.transform.position.x;
                // The x span is also measured with tileA's z scale, so a tile's x size is taken to
                // equal its z scale.
                if (Mathf.Abs(xA - xB) > (_maxWallLength - 1) * tileA.transform.localScale.z)
                {
                    xB = tileA.transform.position.x - (_maxWallLength - 1) * tileA.transform.localScale.z;
                }
            }
            else
            {
                xA = tileB.transform.position.x;
                xB = tileA.transform.position.x;
                if (Mathf.Abs(xA - xB) > (_maxWallLength - 1) * tileA.transform.localScale.z)
                {
                    xA = tileA.transform.position.x + (_maxWallLength - 1) * tileA.transform.localScale.z;
                }
            }

            // Centre of the clamped rectangle, used as the centre of the floor box and of the edge
            // boxes running along it.
            float xC = (xA + xB) / 2;
            float zC = (zA + zB) / 2;

            // Half extents for OverlapBox; they are never negative because xA ≥ xB and zA ≥ zB.
            // With xA 4 and xB 0, xC is 2 and xDiffHalf is 2, so the box reaches from 0 to 4 and
            // includes the tile centres at both ends.
            float xDiffHalf = xC - xB;
            float zDiffHalf = zC - zB;

            // Each edge box is a thin slab, 0.01 thick and 0.1 half-high around _levelHeight,
            // lying along one side of the rectangle so that it catches only the tile colliders on
            // that side.
            Vector3 northWallPos = new Vector3(xC, _levelHeight, zA);
            Vector3 northWallBox = new Vector3(xDiffHalf, 0.1f, 0.01f);
            Vector3 southWallPos = new Vector3(xC, _levelHeight, zB);
            Vector3 southWallBox = new Vector3(xDiffHalf, 0.1f, 0.01f);
            Vector3 eastWallPos = new Vector3(xA, _levelHeight, zC);
            Vector3 eastWallBox = new Vector3(0.01f, 0.1f, zDiffHalf);
            Vector3 westWallPos = new Vector3(xB, _levelHeight, zC);
            Vector3 westWallBox = new Vector3(0.01f, 0.1f, zDiffHalf);
            Vector3 floorPos = new Vector3(xC, _levelHeight, zC);
            Vector3 floorBox = new Vector3(xDiffHalf, 0.1f, zDiffHalf);

            #endregion

            // The previous preview is hidden and its lists emptied first, because the pools below
            // are filled from index 0 again and would otherwise be added to the in-use lists
            // twice.
            TurnOffGhostWallsInUse();

            int index = 0;
            // The floor box covers the whole rectangle, so it returns every tile collider inside
            // it, edges included.
            Collider[] floorHit = Physics.OverlapBox(floorPos, floorBox);
            // Called before any wall is coloured; every wall loop below reads _canCreateBuilding.
            EvaluateCanCreateBuildingFromFloor(floorHit, floorHit, 0, 0);

            foreach (Collider hit in floorHit)
            {
                _floorGhostsInUse.Add(_floorGhosts[index]);
                // Puts the floor ghost on the top face of the tile by adding half the tile's
                // height to its centre.
                _floorGhosts[index].transform.position = hit.transform.position + new Vector3(0, hit.transform.localScale.y/2, 0);

                _floorGhosts[index].transform.GetComponent<GhostWallType>()._type = 2;

                index++;
            }

            index = 0;
            // One column of ghosts is stacked per tile collider on the north edge. Columns follow
            // the order OverlapBox returns, but each column takes its position from its own hit,
            // so that order does not affect placement.
            Collider[] northHit = Physics.OverlapBox(northWallPos, northWallBox);
            foreach (Collider hit in northHit)
            {
                // The pools are indexed [layer][column], so each side's pool needs at least
                // buildingHeight layers of _maxWallLength pieces.
                for(int i = 0; i < buildingHeight; i++)
                {
                    if (i == 0)
                    {
                        _northWallGhostsInUse.Add(_northWallGhosts[i][index]);
                        // The base piece is raised by _wallSpawnHeight and pushed half a tile
                        // toward +z, onto the tile's north edge.
                        _northWallGhosts[i][index].transform.position = hit.transform.position + new Vector3(0, _wallSpawnHeight, tileA.transform.localScale.z / 2);
                        _northWallGhosts[i][index].gameObject.SetActive(true);
                        // Type 0 marks a bottom piece and 1 an upper piece;
                        // CreateBuildingFromGhosts picks its prefab by this value.
                        _northWallGhosts[i][index].transform.GetComponent<GhostWallType>()._type = 0;

                        // White shows that the building can be made and red that it cannot; the
                        // same test colours every layer.
                        if(_canCreateBuilding == true)
                        {
                            _northWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        else
                        {
                            _northWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }
                    }
                    else
                    {
                        // Layer i reads the position of layer i-1 in the same column, which this
                        // loop has just set. For example, with a tile at y 0, _wallSpawnHeight 0.5
                        // and pieces 1 high, layer 0 sits at 0.5 and layer 1 at 0.5 + 1 - 0 = 1.5.
                        _northWallGhostsInUse.Add(_northWallGhosts[i][index]);
                        // The y offset is added to the tile's own y and has the tile's y taken
                        // out, so each piece sits at the previous piece's world y plus its height.
                        _northWallGhosts[i][index].transform.position = hit.transform.position + new Vector3(0, _northWallGhosts[i - 1][index].transform.position.y + _northWallGhosts[i - 1][index].transform.localScale.y - hit.transform.position.y, tileA.transform.localScale.z / 2);
                        _northWallGhosts[i][index].gameObject.SetActive(true);
                        _northWallGhosts[i][index].transform.GetComponent<GhostWallType>()._type = 1;

                        if (_canCreateBuilding == true)
                        {
                            _northWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        else
                        {
                            _northWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }
                    }
                }

                index++;
                // Stops after _maxWallLength columns, the number of columns each pool layer holds,
                // even if the slab found more colliders.
                if(index == _maxWallLength)
                {
                    break;
                }
            }

            index = 0;
            // The south edge is handled like the north edge, using zB and the same stacking rule.
            Collider[] southHit = Physics.OverlapBox(southWallPos, southWallBox);
            foreach (Collider hit in southHit)
            {
                for (int i = 0; i < buildingHeight; i++)
                {
                    if (i == 0)
                    {
                        _southWallGhostsInUse.Add(_southWallGhosts[i][index]);
                        // Shifted half a tile toward -z, onto the tile's south edge.
                        _southWallGhosts[i][index].transform.position = hit.transform.position + new Vector3(0, _wallSpawnHeight, -tileA.transform.localScale.z / 2);
                        _southWallGhosts[i][index].gameObject.SetActive(true);
                        _southWallGhosts[i][index].transform.GetComponent<GhostWallType>()._type = 0;

                        if (_canCreateBuilding == true)
                        {
                            _southWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        else
                        {
                            _southWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }
                    }
                    else
                    {
                        _southWallGhostsInUse.Add(_southWallGhosts[i][index]);
                        // Same stacking as the north wall: the previous layer's world top minus
                        // the tile's y, added back onto the tile position.
                        _southWallGhosts[i][index].transform.position = hit.transform.position + new Vector3(0, _southWallGhosts[i - 1][index].transform.position.y + _southWallGhosts[i - 1][index].transform.localScale.y - hit.transform.position.y, -tileA.transform.localScale.z / 2);
                        _southWallGhosts[i][index].gameObject.SetActive(true);
                        _southWallGhosts[i][index].transform.GetComponent<GhostWallType>()._type = 1;

                        if (_canCreateBuilding == true)
                        {
                            _southWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        else
                        {
                            _southWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }
                    }
                }

                index++;
                if (index == _maxWallLength)
                {
                    break;
                }
            }

            index = 0;
            // East and west slabs run along z at xA and xB, so their x half extent is the thin
            // one.
            Collider[] eastHit = Physics.OverlapBox(eastWallPos, eastWallBox);
            foreach (Collider hit in eastHit)
            {
                for (int i = 0; i < buildingHeight; i++)
                {
                    if (i == 0)
                    {
                        _eastWallGhostsInUse.Add(_eastWallGhosts[i][index]);
                        // Pushed half a tile toward +x, still using the z scale as the tile size.
                        _eastWallGhosts[i][index].transform.position = hit.transform.position + new Vector3(tileA.transform.localScale.z / 2, _wallSpawnHeight, 0);
                        _eastWallGhosts[i][index].gameObject.SetActive(true);
                        _eastWallGhosts[i][index].transform.GetComponent<GhostWallType>()._type = 0;

                        if (_canCreateBuilding == true)
                        {
                            _eastWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        else
                        {
                            _eastWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }
                    }
                    else
                    {
                        _eastWallGhostsInUse.Add(_eastWallGhosts[i][index]);
                        // Upper east pieces keep the x shift and stack on the layer below in the
                        // same way.
                        _eastWallGhosts[i][index].transform.position = hit.transform.position + new Vector3(tileA.transform.localScale.z / 2, _eastWallGhosts[i - 1][index].transform.position.y + _eastWallGhosts[i - 1][index].transform.localScale.y - hit.transform.position.y, 0);
                        _eastWallGhosts[i][index].gameObject.SetActive(true);
                        _eastWallGhosts[i][index].transform.GetComponent<GhostWallType>()._type = 1;

                        if (_canCreateBuilding == true)
                        {
                            _eastWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        else
                        {
                            _eastWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }
                    }
                }

                index++;
                if (index == _maxWallLength)
                {
                    break;
                }
            }

            index = 0;
            // The west edge mirrors the east edge at the smaller x, xB.
            Collider[] westHit = Physics.OverlapBox(westWallPos, westWallBox);
            foreach (Collider hit in westHit)
            {
                for (int i = 0; i < buildingHeight; i++)
                {
                    if (i == 0)
                    {
                        _westWallGhostsInUse.Add(_westWallGhosts[i][index]);
                        // Shifted half a tile toward -x, onto the tile's west edge.
                        _westWallGhosts[i][index].transform.position = hit.transform.position + new Vector3(-tileA.transform.localScale.z/2, _wallSpawnHeight, 0);
                        _westWallGhosts[i][index].gameObject.SetActive(true);
                        _westWallGhosts[i][index].transform.GetComponent<GhostWallType>()._type = 0;

                        if (_canCreateBuilding == true)
                        {
                            _westWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        else
                        {
                            _westWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }
                    }
                    else
                    {
                        _westWallGhostsInUse.Add(_westWallGhosts[i][index]);
                        // The west wall uses the same stacking rule as the other sides.
                        _westWallGhosts[i][index].transform.position = hit.transform.position + new Vector3(-tileA.transform.localScale.z / 2, _westWallGhosts[i - 1][index].transform.position.y + _westWallGhosts[i - 1][index].transform.localScale.y - hit.transform.position.y, 0);
                        _westWallGhosts[i][index].gameObject.SetActive(true);
                        _westWallGhosts[i][index].transform.GetComponent<GhostWallType>()._type = 1;

                        if (_canCreateBuilding == true)
                        {
                            _westWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.white;
                        }
                        else
                        {
                            _westWallGhosts[i][index].transform.GetComponent<MeshRenderer>().material.color = Color.red;
                        }
                    }
                }

                index++;
                if(index == _maxWallLength)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Hides every wall ghost listed by the last preview and empties the four in-use lists, leaving
    /// the pooled objects to be placed again.
    /// </summary>
    private void TurnOffGhostWallsInUse()
    {
        foreach(GameObject ghost in _northWallGhostsInUse)
        {
            ghost.gameObject.SetActive(false);
        }

        foreach (GameObject ghost in _southWallGhostsInUse)
        {
            ghost.gameObject.SetActive(false);
        }

        foreach (GameObject ghost in _eastWallGhostsInUse)
        {
            ghost.gameObject.SetActive(false);
        }

        foreach (GameObject ghost in _westWallGhostsInUse)
        {
            ghost.gameObject.SetActive(false);
        }

        // The lists are cleared only after the loops have finished, since a list cannot be changed
        // while foreach is walking it.
        _northWallGhostsInUse.Clear();
        _southWallGhostsInUse.Clear();
        _eastWallGhostsInUse.Clear();
        _westWallGhostsInUse.Clear();
    }

    /// <summary>
    /// Turns the current preview into real geometry: each listed ghost is hidden and replaced by a
    /// prefab at its pose under a new combiner object. If the lists are empty, an empty combiner is
    /// still created and combined.
    /// </summary>
    private void CreateBuildingFromGhosts()
    {
        // All walls become children of this object so that one CombineMesh call at the end can
        // merge them.
        GameObject buildingMesh = Instantiate(_meshCombiner);

        foreach(GameObject ghost in _northWallGhostsInUse)
        {
            ghost.gameObject.SetActive(false);

            // Type 0 ghosts become bottom walls; any other type becomes a top wall.
            if(ghost.GetComponent<GhostWallType>()._type == 0)
            {
                GameObject wall = Instantiate(_bottomWallPrefab);
                wall.transform.position = ghost.transform.position;
                wall.transform.rotation = ghost.transform.rotation;
                // SetParent keeps the world position and rotation just copied from the ghost.
                wall.transform.SetParent(buildingMesh.transform);
            }
            else
            {
                GameObject wall = Instantiate(_topWallPrefab);
                wall.transform.position = ghost.transform.position;
                wall.transform.rotation = ghost.transform.rotation;
                wall.transform.SetParent(buildingMesh.transform);
            }
        }

        foreach (GameObject ghost in _southWallGhostsInUse)
        {
            ghost.gameObject.SetActive(false);

            if (ghost.GetComponent<GhostWallType>()._type == 0)
            {
                GameObject wall = Instantiate(_bottomWallPrefab);
                wall.transform.position = ghost.transform.position;
                wall.transform.rotation = ghost.transform.rotation;
                wall.transform.SetParent(buildingMesh.transform);
            }
            else
            {
                GameObject wall = Instantiate(_topWallPrefab);
                wall.transform.position = ghost.transform.position;
                wall.transform.rotation = ghost.transform.rotation;
                wall.transform.SetParent(buildingMesh.transform);
            }
        }

        foreach (GameObject ghost in _eastWallGhostsInUse)
        {
            ghost.gameObject.SetActive(false);

            if (ghost.GetComponent<GhostWallType>()._type == 0)
            {
                GameObject wall = Instantiate(_bottomWallPrefab);
                wall.transform.position = ghost.transform.position;
                wall.transform.rotation = ghost.transform.rotation;
                wall.transform.SetParent(buildingMesh.transform);
            }
            else
            {
                GameObject wall = Instantiate(_topWallPrefab);
                wall.transform.position = ghost.transform.position;
                wall.transform.rotation = ghost.transform.rotation;
                wall.transform.SetParent(buildingMesh.transform);
            }
        }

        foreach (GameObject ghost in _westWallGhostsInUse)
        {
            ghost.gameObject.SetActive(false);

            if (ghost.GetComponent<GhostWallType>()._type == 0)
            {
                GameObject wall = Instantiate(_bottomWallPrefab);
                wall.transform.position = ghost.transform.position;
                wall.transform.rotation = ghost.transform.rotation;
                wall.transform.SetParent(buildingMesh.transform);
            }
            else
            {
                GameObject wall = Instantiate(_topWallPrefab);
                wall.transform.position = ghost.transform.position;
                wall.transform.rotation = ghost.transform.rotation;
                wall.transform.SetParent(buildingMesh.transform);
            }
        }

        // Emptying the lists means a following TurnOffGhostWallsInUse or CreateBuildingFromGhosts
        // does nothing until the next preview.
        _northWallGhostsInUse.Clear();
        _southWallGhostsInUse.Clear();
        _eastWallGhostsInUse.Clear();
        _westWallGhostsInUse.Clear();

        // Runs last, once every wall has been parented, so that the merge includes all of them.
        buildingMesh.GetComponent<BuildingMeshCombiner>().CombineMesh();
    }

    /// <summary>
    /// Returns an int corresponding the what type of wall should go at the given position within the list.
    /// </summary>
    private int DetermineWallBuildType(bool listEvenLength, int middlePosition, int listCount, int positionCount)
    {
        // positionCount is 1-based. The first and last positions are tested before anything else,
        // so a one-item list gets 0. With listCount 7, middlePosition 4 and odd length, positions
        // 1 to 7 give 0, 3, 4, 2, 3, 4, 1.
        if(positionCount == 1)
        {
            return 0;
        }
        if(positionCount == listCount)
        {
            return 1;
        }
        // listEvenLength and middlePosition come from the caller and are not checked against
        // listCount here. For an even list, interior positions simply alternate, so 6 items give
        // 0, 3, 4, 3, 4, 1.
        if(listEvenLength == true)
        {
            if(positionCount % 2 == 0)
            {
                return 3;
            }
            else
            {
                return 4;
            }
        }
        else
        {
            // Only odd-length lists have a middle code. The neighbours on either side take code 2
            // when their parity would otherwise repeat the middle pattern: with listCount 9 and
            // middle 5, positions 4, 5 and 6 all give 2.
            if(positionCount == middlePosition)
            {
                return 2;
            }
            else
            {
                if(positionCount < middlePosition)
                {
                    // Just below the middle: an even position gives 2 and an odd one gives 4.
                    // Further below, even gives 3 and odd gives 4.
                    if(positionCount == middlePosition - 1)
                    {
                        if(positionCount % 2 == 0)
                        {
                            return 2;
                        }
                        else
                        {
                            return 4;
                        }
                    }
                    else
                    {
                        if (positionCount % 2 == 0)
                        {
                            return 3;
                        }
                        else
                        {
                            return 4;
                        }
                    }
                }
                else
                {
                    // Above the middle the parity test is reversed: odd positions give 3. Just
                    // after the middle an even position gives 2, and further on it gives 4.
                    if (positionCount == middlePosition + 1)
                    {
                        if (positionCount % 2 != 0)
                        {
                            return 3;
                        }
                        else
                        {
                            return 2;
                        }
                    }
                    else
                    {
                        if (positionCount % 2 != 0)
                        {
                            return 3;
                        }
                        else
                        {
                            return 4;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps the side flags to one of nine codes laid out as a 3×3 grid: rows are north, south or
    /// neither (0-2, 3-5, 6-8), and within a row east, west or neither. North wins over south and
    /// east over west when both flags of a pair are set.
    /// </summary>
    private int DetermineCeilingBuildType(bool eastSide, bool westSide, bool northSide, bool southSide)
    {
        if (northSide)
        {
            if (eastSide)
            {
                return 0;
            }
            else if (westSide)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
        else if (southSide)
        {
            if (eastSide)
            {
                return 3;
            }
            else if (westSide)
            {
                return 4;
            }
            else
            {
                return 5;
            }
        }
        else
        {
            if (eastSide)
            {
                return 6;
            }
            else if(westSide)
            {
                return 7;
            }
            else
            {
                return 8;
            }
        }
    }

    /// <summary>
    /// Uses exactly the same flag-to-code mapping and priorities as DetermineCeilingBuildType.
    /// </summary>
    private int DetermineFloorBuildType(bool eastSide, bool westSide, bool northSide, bool southSide)
    {
        if (northSide)
        {
            if (eastSide)
            {
                return 0;
            }
            else if (westSide)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
        else if (southSide)
        {
            if (eastSide)
            {
                return 3;
            }
            else if (westSide)
            {
                return 4;
            }
            else
            {
                return 5;
            }
        }
        else
        {
            if (eastSide)
            {
                return 6;
            }
            else if (westSide)
            {
                return 7;
            }
            else
            {
                return 8;
            }
        }
    }
}

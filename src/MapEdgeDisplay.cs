/*
 * Builds a rectangular border of edge pieces around the map when the scene starts, then each frame
 * shows only the pieces near points of interest. Start places four no-build barriers on the
 * rectangle's sides and fills four lists with corner and side pieces set _objectSpacing apart, so
 * a list index maps straight back to a coordinate along its edge. Each LateUpdate hides last
 * frame's selection and calls CollectHighlights for probe points around the camera's look-at
 * point. While a build is being attempted and the cursor ray hits _myLayer, it also probes around
 * the points from DragSelecter. CollectHighlights appends seven neighbouring pieces per point to
 * _cachedGOs, which EnableCachedGOs then shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapEdgeDisplay : MonoBehaviour
{
    public GameObject _topLeftCornerPrefab;
    public GameObject _topRightCornerPrefab;

    /// <summary>
    /// Cloned for every piece between the two ends of each row; rows that run along z turn each
    /// clone 90 degrees about Y.
    /// </summary>
    public GameObject _topSideGoPrefab;

    /// <summary>
    /// Template for the four barriers made in Start; each clone is scaled into a 100-tall,
    /// 0.01-thick wall and activated, so the template's own active state does not matter.
    /// </summary>
    public GameObject _noBuildCollider;
    /// <summary>
    /// Layers the cursor ray in LateUpdate must hit before the DragSelecter points are probed.
    /// </summary>
    public LayerMask _myLayer;
    /// <summary>
    /// Map extent along z and x in world units; the rows and CollectHighlights halve them with
    /// integer division, so an odd size loses half a unit there.
    /// </summary>
    public int _verticalSize = 500;
    public int _horizontalSize = 500;
    /// <summary>
    /// Distance between neighbouring pieces in a row, and also the divisor that turns a coordinate
    /// back into a list index. It must be positive, or the row loops in Start never advance.
    /// </summary>
    public int _objectSpacing = 10;

    /// <summary>
    /// Pieces chosen for display this frame: filled by CollectHighlights, shown by EnableCachedGOs,
    /// then hidden and emptied by DisableCachedGOs at the start of the next LateUpdate; overlapping
    /// probes can add the same piece more than once.
    /// </summary>
    List<GameObject> _cachedGOs = new List<GameObject>();

     /// <summary>
     /// One list per edge, ordered from the start corner onward, so index i sits at the start
     /// coordinate plus i * _objectSpacing; CollectHighlights needs at least seven entries in each.
     /// </summary>
     List<GameObject> _topSideGOs = new List<GameObject>();
     List<GameObject> _botSideGOs = new List<GameObject>();
     List<GameObject> _leftSideGOs = new List<GameObject>();
     List<GameObject> _righSideGOs = new List<GameObject>();
    /// <summary>
    /// Builds the barriers and the four rows once; the rows must exist before LateUpdate runs,
    /// because CollectHighlights indexes them directly.
    /// </summary>
    void Start()
    {
        GameObject piece = null;

        // Barriers are centred on the world origin, not on this object, and left unparented, so
        // moving this object does not move them.
        GameObject barrier = Instantiate(_noBuildCollider);
        barrier.transform.position = new Vector3(0, 0, _verticalSize/2f);
        barrier.transform.SetParent(null);
        barrier.transform.localScale = new Vector3(_horizontalSize, 100,.01f);
        barrier.gameObject.SetActive(true);

        barrier = Instantiate(_noBuildCollider);
        barrier.transform.position = new Vector3(0, 0,- _verticalSize /2f);
        barrier.transform.SetParent(null);
        barrier.transform.localScale = new Vector3(_horizontalSize, 100, .01f);
        barrier.gameObject.SetActive(true);

        barrier = Instantiate(_noBuildCollider);
        barrier.transform.position = new Vector3( _horizontalSize/2f, 0, 0);
        barrier.transform.SetParent(null);
        barrier.transform.localScale = new Vector3(.01f, 100, _verticalSize);
        barrier.gameObject.SetActive(true);

        barrier = Instantiate(_noBuildCollider);
        barrier.transform.position = new Vector3(-_horizontalSize / 2f, 0, 0);
        barrier.transform.SetParent(null);
        barrier.transform.localScale = new Vector3(.01f, 100, _verticalSize);
        barrier.gameObject.SetActive(true);

        // top row
        piece = Instantiate(_topLeftCornerPrefab, transform);
        // The start corner goes to the row's left end relative to this object and is dropped to y
        // = -0.4. Every later piece in the row inherits that height through nextpostion.
        piece.transform.position = transform.position - new Vector3(_horizontalSize / 2,0,0);
        piece.transform.position = piece.transform.position + new Vector3(0, 0, _verticalSize / 2);
        piece.transform.position = new Vector3(piece.transform.position.x,-.4f,piece.transform.position.z);
        piece.transform.name = "TopLeft";
        _topSideGOs.Add(piece);

        // Side pieces advance by _objectSpacing while still strictly short of the row end. Example
        // with size 500, spacing 10 and this object at the origin: corner at -250, pieces at -240
        // to 240 (49 of them), closing corner at 250, giving 51 entries with index i at -250 +
        // 10i.
        Vector3 nextpostion = piece.transform.position + new Vector3(_objectSpacing, 0, 0);
        while (nextpostion.x < transform.position.x + _horizontalSize/2)
        {
            piece = Instantiate(_topSideGoPrefab, transform);
            piece.transform.position = nextpostion;
            _topSideGOs.Add(piece);
            nextpostion = piece.transform.position + new Vector3(_objectSpacing, 0, 0);
        }

        // The closing corner goes one step past the last piece, so it overshoots the row end when
        // the size is not a multiple of the spacing; if the loop never ran, it sits one step past
        // the start corner.
        nextpostion = piece.transform.position + new Vector3(_objectSpacing, 0, 0);
        piece = Instantiate(_topLeftCornerPrefab, transform);
        piece.transform.position = nextpostion;
        piece.transform.name = "TopRight";
        _topSideGOs.Add(piece);

        // bottom row
        piece = Instantiate(_topLeftCornerPrefab, transform);
        // Same layout as the top row, placed on the negative z edge.
        piece.transform.position = transform.position - new Vector3(_horizontalSize / 2, 0, 0);
        piece.transform.position = piece.transform.position + new Vector3(0, 0, -_verticalSize / 2);
        piece.transform.position = new Vector3(piece.transform.position.x, -.4f, piece.transform.position.z);
        piece.transform.name = "TopLeft";
        _botSideGOs.Add(piece);

        nextpostion = piece.transform.position + new Vector3(_objectSpacing, 0, 0);
        while (nextpostion.x < transform.position.x + _horizontalSize /2)
        {
            piece = Instantiate(_topSideGoPrefab, transform);
            piece.transform.position = nextpostion;
            _botSideGOs.Add(piece);
            nextpostion = piece.transform.position + new Vector3(_objectSpacing, 0, 0);
        }

        nextpostion = piece.transform.position + new Vector3(_objectSpacing, 0, 0);
        piece = Instantiate(_topLeftCornerPrefab, transform);
        piece.transform.position = nextpostion;
        piece.transform.name = "TopRight";
        _botSideGOs.Add(piece);

        // left row
        piece = Instantiate(_topLeftCornerPrefab, transform);
        // Rotating about the piece's own position only turns it, so setting the position
        // afterwards is not affected. The left row starts at the bottom-left corner and advances
        // along +z.
        piece.transform.RotateAround(piece.transform.position, Vector3.up, 90);
        piece.transform.position = transform.position - new Vector3(_horizontalSize / 2, 0, 0);
        piece.transform.position = piece.transform.position + new Vector3(0, 0, -_verticalSize / 2);
        piece.transform.position = new Vector3(piece.transform.position.x, -.4f, piece.transform.position.z);
        piece.transform.name = "TopLeft";
        _leftSideGOs.Add(piece);

        nextpostion = piece.transform.position + new Vector3(0, 0, _objectSpacing);
        // Stops strictly before the far edge, so index i sits at -_verticalSize/2 + i *
        // _objectSpacing relative to this object, matching the z index CollectHighlights computes.
        while (nextpostion.z < transform.position.z + _verticalSize /2)
        {
            piece = Instantiate(_topSideGoPrefab, transform);
            piece.transform.RotateAround(piece.transform.position, Vector3.up, 90);
            piece.transform.position = nextpostion;
            _leftSideGOs.Add(piece);
            nextpostion = piece.transform.position + new Vector3(0, 0, _objectSpacing);
        }

        nextpostion = piece.transform.position + new Vector3(0, 0, _objectSpacing);
        piece = Instantiate(_topLeftCornerPrefab, transform);
        piece.transform.RotateAround(piece.transform.position, Vector3.up, 90);
        piece.transform.position = nextpostion;
        piece.transform.name = "TopRight";
        _leftSideGOs.Add(piece);


        // right row
        piece = Instantiate(_topLeftCornerPrefab, transform);
        piece.transform.RotateAround(piece.transform.position, Vector3.up, 90);
        // Mirrors the left row on the +x edge.
        piece.transform.position = transform.position + new Vector3(_horizontalSize / 2, 0, 0);
        piece.transform.position = piece.transform.position + new Vector3(0, 0, -_verticalSize / 2);
        piece.transform.position = new Vector3(piece.transform.position.x, -.4f, piece.transform.position.z);
        piece.transform.name = "TopLeft";
        _righSideGOs.Add(piece);

        nextpostion = piece.transform.position + new Vector3(0, 0, _objectSpacing);
        while (nextpostion.z < transform.position.z + _verticalSize /2)
        {
            piece = Instantiate(_topSideGoPrefab, transform);
            piece.transform.RotateAround(piece.transform.position, Vector3.up, 90);
            piece.transform.position = nextpostion;
            _righSideGOs.Add(piece);
            nextpostion = piece.transform.position + new Vector3(0, 0, _objectSpacing);
        }

        nextpostion = piece.transform.position + new Vector3(0, 0, _objectSpacing);
        piece = Instantiate(_topLeftCornerPrefab, transform);
        piece.transform.RotateAround(piece.transform.position, Vector3.up, 90);
        piece.transform.position = nextpostion;
        piece.transform.name = "TopRight";
        _righSideGOs.Add(piece);

        return;
    }

    /// <summary>
    /// Maps one point outside the origin-centred map rectangle to seven consecutive pieces on the
    /// edge it lies beyond and appends them to _cachedGOs. Edges are tested top, bottom, left,
    /// right and the first match returns, so a point past a corner lights only the top or bottom
    /// row. A point inside the rectangle adds nothing.
    /// </summary>
    public void CollectHighlights(Vector3 hitPosition)
    {


        if(hitPosition.z - _verticalSize/2 > 0)
        {
            // top row
            int xpos = Mathf.Clamp(Mathf.RoundToInt((hitPosition.x + _horizontalSize / 2) / _objectSpacing), 0, _topSideGOs.Count - 1);

            // Near either end the seven-piece window is shifted to stay inside the list: an index
            // of 0 to 3 takes pieces 0 to 6, and an index above Count - 5 takes the last seven.
            // Otherwise the index lies between 4 and Count - 5, so index ± 3 is always in range.
            if (xpos < 4)
            {
                _cachedGOs.Add(_topSideGOs[0]);
                _cachedGOs.Add(_topSideGOs[1]);
                _cachedGOs.Add(_topSideGOs[2]);
                _cachedGOs.Add(_topSideGOs[3]);
                _cachedGOs.Add(_topSideGOs[4]);
                _cachedGOs.Add(_topSideGOs[5]);
                _cachedGOs.Add(_topSideGOs[6]);
            }
            else if (xpos > _topSideGOs.Count -5)
            {
                _cachedGOs.Add(_topSideGOs[_topSideGOs.Count - 1]);
                _cachedGOs.Add(_topSideGOs[_topSideGOs.Count - 2]);
                _cachedGOs.Add(_topSideGOs[_topSideGOs.Count - 3]);
                _cachedGOs.Add(_topSideGOs[_topSideGOs.Count - 4]);
                _cachedGOs.Add(_topSideGOs[_topSideGOs.Count - 5]);
                _cachedGOs.Add(_topSideGOs[_topSideGOs.Count - 6]);
                _cachedGOs.Add(_topSideGOs[_topSideGOs.Count - 7]);
            }
            else
            {
                _cachedGOs.Add(_topSideGOs[xpos-3]);
                _cachedGOs.Add(_topSideGOs[xpos-2]);
                _cachedGOs.Add(_topSideGOs[xpos-1]);
                _cachedGOs.Add(_topSideGOs[xpos]);
                _cachedGOs.Add(_topSideGOs[xpos+1]);
                _cachedGOs.Add(_topSideGOs[xpos+2]);
                _cachedGOs.Add(_topSideGOs[xpos+3]);
            }





            return;
        }
            

        // Beyond the bottom edge: the same window rule is applied to the bottom row.
        if (_verticalSize/2 + hitPosition.z < 0)
        {
            int xpos = Mathf.Clamp(Mathf.RoundToInt((hitPosition.x + _horizontalSize / 2) / _objectSpacing),0, _botSideGOs.Count-1);
            if (xpos < 4)
            {
                _cachedGOs.Add(_botSideGOs[0]);
                _cachedGOs.Add(_botSideGOs[1]);
                _cachedGOs.Add(_botSideGOs[2]);
                _cachedGOs.Add(_botSideGOs[3]);
                _cachedGOs.Add(_botSideGOs[4]);
                _cachedGOs.Add(_botSideGOs[5]);
                _cachedGOs.Add(_botSideGOs[6]);
            }
            else if (xpos > _botSideGOs.Count - 5)
            {
                _cachedGOs.Add(_botSideGOs[_botSideGOs.Count - 1]);
                _cachedGOs.Add(_botSideGOs[_botSideGOs.Count - 2]);
                _cachedGOs.Add(_botSideGOs[_botSideGOs.Count - 3]);
                _cachedGOs.Add(_botSideGOs[_botSideGOs.Count - 4]);
                _cachedGOs.Add(_botSideGOs[_botSideGOs.Count - 5]);
                _cachedGOs.Add(_botSideGOs[_botSideGOs.Count - 6]);
                _cachedGOs.Add(_botSideGOs[_botSideGOs.Count - 7]);
            }
            else
            {
                _cachedGOs.Add(_botSideGOs[xpos - 3]);
                _cachedGOs.Add(_botSideGOs[xpos - 2]);
                _cachedGOs.Add(_botSideGOs[xpos - 1]);
                _cachedGOs.Add(_botSideGOs[xpos]);
                _cachedGOs.Add(_botSideGOs[xpos + 1]);
                _cachedGOs.Add(_botSideGOs[xpos + 2]);
                _cachedGOs.Add(_botSideGOs[xpos + 3]);
            }







            return;
        }

        // Beyond the left edge: the index comes from z because the left and right rows run along
        // z.
        if ( hitPosition.x + _horizontalSize/2 < 0)
        {
            int zpos = Mathf.Clamp(Mathf.RoundToInt((hitPosition.z + _verticalSize / 2) / _objectSpacing), 0, _leftSideGOs.Count - 1);
            if (zpos < 4)
            {
                _cachedGOs.Add(_leftSideGOs[0]);
                _cachedGOs.Add(_leftSideGOs[1]);
                _cachedGOs.Add(_leftSideGOs[2]);
                _cachedGOs.Add(_leftSideGOs[3]);
                _cachedGOs.Add(_leftSideGOs[4]);
                _cachedGOs.Add(_leftSideGOs[5]);
                _cachedGOs.Add(_leftSideGOs[6]);
            }
            else if (zpos > _leftSideGOs.Count - 5)
            {
                _cachedGOs.Add(_leftSideGOs[_leftSideGOs.Count - 1]);
                _cachedGOs.Add(_leftSideGOs[_leftSideGOs.Count - 2]);
                _cachedGOs.Add(_leftSideGOs[_leftSideGOs.Count - 3]);
                _cachedGOs.Add(_leftSideGOs[_leftSideGOs.Count - 4]);
                _cachedGOs.Add(_leftSideGOs[_leftSideGOs.Count - 5]);
                _cachedGOs.Add(_leftSideGOs[_leftSideGOs.Count - 6]);
                _cachedGOs.Add(_leftSideGOs[_leftSideGOs.Count - 7]);
            }
            else
            {
                _cachedGOs.Add(_leftSideGOs[zpos - 3]);
                _cachedGOs.Add(_leftSideGOs[zpos - 2]);
                _cachedGOs.Add(_leftSideGOs[zpos - 1]);
                _cachedGOs.Add(_leftSideGOs[zpos]);
                _cachedGOs.Add(_leftSideGOs[zpos + 1]);
                _cachedGOs.Add(_leftSideGOs[zpos + 2]);
                _cachedGOs.Add(_leftSideGOs[zpos + 3]);
            }






            return;
        }

        

        // Beyond the right edge: the same z-based window is applied to the right row.
        if (hitPosition.x- _horizontalSize / 2 > 0)
        {
            int zpos = Mathf.Clamp(Mathf.RoundToInt((hitPosition.z + _verticalSize / 2) / _objectSpacing), 0, _righSideGOs.Count - 1);

            if (zpos < 4)
            {
                _cachedGOs.Add(_righSideGOs[0]);
                _cachedGOs.Add(_righSideGOs[1]);
                _cachedGOs.Add(_righSideGOs[2]);
                _cachedGOs.Add(_righSideGOs[3]);
                _cachedGOs.Add(_righSideGOs[4]);
                _cachedGOs.Add(_righSideGOs[5]);
                _cachedGOs.Add(_righSideGOs[6]);
            }
            else if (zpos > _righSideGOs.Count - 5)
            {
                _cachedGOs.Add(_righSideGOs[_righSideGOs.Count - 1]);
                _cachedGOs.Add(_righSideGOs[_righSideGOs.Count - 2]);
                _cachedGOs.Add(_righSideGOs[_righSideGOs.Count - 3]);
                _cachedGOs.Add(_righSideGOs[_righSideGOs.Count - 4]);
                _cachedGOs.Add(_righSideGOs[_righSideGOs.Count - 5]);
                _cachedGOs.Add(_righSideGOs[_righSideGOs.Count - 6]);
                _cachedGOs.Add(_righSideGOs[_righSideGOs.Count - 7]);
            }
            else
            {
                _cachedGOs.Add(_righSideGOs[zpos - 3]);
                _cachedGOs.Add(_righSideGOs[zpos - 2]);
                _cachedGOs.Add(_righSideGOs[zpos - 1]);
                _cachedGOs.Add(_righSideGOs[zpos]);
                _cachedGOs.Add(_righSideGOs[zpos + 1]);
                _cachedGOs.Add(_righSideGOs[zpos + 2]);
                _cachedGOs.Add(_righSideGOs[zpos + 3]);
            }


            return;
        }
    }


    /// <summary>
    /// Activates every gathered piece; a piece listed twice is simply activated twice.
    /// </summary>
    void EnableCachedGOs()
    {
        foreach (GameObject go in _cachedGOs)
        {
            go.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the previous selection and empties the list so this frame's CollectHighlights calls
    /// start fresh; without the Clear the list would keep growing.
    /// </summary>
    void DisableCachedGOs()
    {
        foreach (GameObject go in _cachedGOs)
        {
            go.gameObject.SetActive(false);
        }
        _cachedGOs.Clear();
    }

    /// <summary>
    /// A piece selected in both the previous frame and this one is deactivated and reactivated
    /// within the same call, so it stays visible.
    /// </summary>
    void LateUpdate()
    {
        if(Camera.main != null)
        {
            DisableCachedGOs();

            // Build-point probing happens only while the CurosorSetter on the root of the camera's
            // canvas reference reports _attemptingBuild. The GetComponent chain expects each of
            // these components to be present.
            if (Camera.main.transform.GetComponent<CanvasReferenceWorldSprite>()._canvasReference.transform.root.GetComponent<CurosorSetter>()._attemptingBuild)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // The ray must hit something on _myLayer within 90000 units; the result acts only
                // as a condition for probing the DragSelecter points.
                if (Physics.Raycast(ray, out hit, 90000, _myLayer))
                {
                    List<Vector3> hits = Camera.main.transform.GetComponent<DragSelecter>().MapEdgeFunction();

                    foreach (Vector3 hitPosition in hits)
                    {
                        // Four probes 2 units away along ±z and ±x, so a point within 2 units of
                        // an edge, or past it, reaches that edge's row.
                        CollectHighlights(hitPosition + Vector3.forward * 2);
                        CollectHighlights(hitPosition - Vector3.forward * 2);
                        CollectHighlights(hitPosition + Vector3.right * 2);
                        CollectHighlights(hitPosition - Vector3.right * 2);
                    }
                }
            }

            // The look-at point is probed 1 unit away in four directions, so the edge near the
            // camera's focus is shown whether or not a build is in progress.
            CollectHighlights(Camera.main.transform.GetComponent<RtsCamera>().LookAt + Vector3.forward);
            CollectHighlights(Camera.main.transform.GetComponent<RtsCamera>().LookAt - Vector3.forward);
            CollectHighlights(Camera.main.transform.GetComponent<RtsCamera>().LookAt + Vector3.right);
            CollectHighlights(Camera.main.transform.GetComponent<RtsCamera>().LookAt - Vector3.right);

            EnableCachedGOs();
        }
    }
}

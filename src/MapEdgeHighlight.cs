/*
 * Lays out four edge objects around a rectangle of _xDimension by _zDimension on this object's
 * local axes, in the editor as well as in play. Update compares each size with a cached copy. When
 * either differs, it moves the sides out to the half-extents and stretches each side along its
 * edge by a tenth of that edge's length.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapEdgeHighlight : MonoBehaviour
{
    public GameObject _top;
    public GameObject _bottom;
    public GameObject _left;
    public GameObject _right;
    public int _xDimension;
    /// <summary>
    /// The cached copies start at 0, so the first Update lays out the edges unless both sizes are
    /// also 0.
    /// </summary>
    int _cacheXDimension;
    public int _zDimension;
    int _cacheZDimension;

    void Update()
    {
        if (_xDimension != _cacheXDimension)
        {
            _cacheXDimension = _xDimension;
            // Example with _xDimension 500 and _zDimension 300: left and right go to x = -250 and
            // 250 with z scale 30, and top and bottom go to z = 150 and -150 with x scale 50. The
            // other scale axes keep their current values.
            float r = _xDimension / 2.0f;
            float r2 = _zDimension / 10.0f;
            _left.transform.localPosition = new Vector3(-r, 0, 0);
            _left.transform.localScale = new Vector3(_left.transform.localScale.x, 1, r2);
            _right.transform.localPosition = new Vector3(r, 0, 0);
            _right.transform.localScale = new Vector3(_right.transform.localScale.x, 1, r2);

            r = _zDimension / 2.0f;
            r2 = _xDimension / 10.0f;
            _top.transform.localPosition = new Vector3(0, 0, r);
            _top.transform.localScale = new Vector3(r2, 1, _top.transform.localScale.z);
            _bottom.transform.localPosition = new Vector3(0, 0, -r);
            _bottom.transform.localScale = new Vector3(r2, 1, _bottom.transform.localScale.z);
        }
        // Same layout as the block above; when both sizes change in one frame it runs twice with
        // identical results.
        if (_zDimension != _cacheZDimension)
        {
            _cacheZDimension = _zDimension;

            float r = _zDimension / 2.0f;
            float r2 = _xDimension / 10.0f;
            _top.transform.localPosition = new Vector3(0, 0, r);
            _top.transform.localScale = new Vector3(r2, 1, _top.transform.localScale.z);
            _bottom.transform.localPosition = new Vector3(0, 0, -r);
            _bottom.transform.localScale = new Vector3(r2, 1, _bottom.transform.localScale.z);

            r = _xDimension / 2.0f;
            r2 = _zDimension / 10.0f;
            _left.transform.localPosition = new Vector3(-r, 0, 0);
            _left.transform.localScale = new Vector3(_left.transform.localScale.x, 1, r2);
            _right.transform.localPosition = new Vector3(r, 0, 0);
            _right.transform.localScale = new Vector3(_right.transform.localScale.x, 1, r2);
        }

    }
}

/*
 * Holds three transform references set in the inspector; it has no behaviour of its own.
 */
using UnityEngine;

public class CanvasReferenceWorldSprite : MonoBehaviour {

    public Transform _canvasReference;
    public Transform _iconsOnCanvasTransformParent;
    public Transform _3dCashFlyTransformParent;

}

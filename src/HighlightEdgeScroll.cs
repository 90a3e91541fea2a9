using UnityEngine;

/// <summary>
/// Scrolls the main texture of one or two materials sideways over time to animate a highlight edge.
/// </summary>
public class HighlightEdgeScroll : MonoBehaviour
{
    public Material _scrollMat;
    public Material _secondaryScrollMat;
    public float _speed = 1.0f;

    //NECESSARY INITIALIZATION:
    //Whatever material on the below mesh this is attached to, this material must be set to FULLY TRANSPARENT at ALL TIMES.
    //The scrolling will occur on this textue. This material transparency should not be modified. Additionally, there must another mesh overlapping this scrolling mesh.
    //This mesh must have an opaque material. The main part of this opaque material must be fully transparent and outlined, while maintaining an alpha meter that varies
    //from hard to soft, with the lowest values closest to world space. This soft outline will create the necessary falloff to make a proper highlight edge. If this
    //edge appears unoutlined, then it will merge into the scrolling low-alpha, world space, mesh and just appear as if it is pale blue. (bad)
    void Start()
    {
        SetDefaultOffset();
    }
    
    //This function must be called after this component is enabled, or it is just enabled. Normally, this will only occur when the component is disabled was well.
    public void SetDefaultOffset()
    {
        if (_scrollMat != null)
        {
            _scrollMat.mainTextureOffset = Vector2.zero;
        }

        if (_secondaryScrollMat != null)
        {
            _secondaryScrollMat.mainTextureOffset = Vector2.zero;
        }
    }

    void Update()
    {
        if (_scrollMat != null)
        {
            // The time is wrapped every 14400 seconds so the offset stays bounded and keeps float
            // precision in long sessions.
            _scrollMat.mainTextureOffset = new Vector2((Time.time % 14400.0f), 0);
        }

        if (_secondaryScrollMat != null)
        {
            _secondaryScrollMat.mainTextureOffset = new Vector2((Time.time % 14400.0f), 0);
        }
    }

    //Always use this reset function if this component will be disabled.
    void OnDisable()
    {
        // Resetting here means a re-enabled highlight starts from a zero offset instead of where
        // it stopped.
        SetDefaultOffset();
    }
}

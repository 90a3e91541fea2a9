using UnityEngine;

/// <summary>
/// The parent of one highlight set built over a chain of conveyor stations. The highlight pieces
/// belong to the stations and are only parented here while the set is shown.
/// </summary>
public class CLSHighlightConstructor : MonoBehaviour
{
    /// <summary>
    /// The Time.time at which this set was built. A station building a set at another moment
    /// detaches and destroys this one first.
    /// </summary>
    public float _timeStamp;

    /// <summary>
    /// Unparents every highlight piece, so destroying this set leaves the pieces for the next set.
    /// </summary>
    public void DetachMyChildren()
    {
        transform.DetachChildren();
    }
}

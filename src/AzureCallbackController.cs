using UnityEngine;

/// <summary>
/// Callback type with no arguments, invoked when something finishes.
/// </summary>
public delegate void OnEndCallback();

/// <summary>
/// Pairs a wall with a position measured relative to it.
/// </summary>
public struct WallCoord
{
    public Vector3 _relativePos;
    public Wall _thisWall;
}

/*
 * A slice contract that takes a plane and returns a bool, and exposes the positive and negative
 * output object arrays.
 */
using UnityEngine;

namespace WelnoLio.ObjectSlicer
{
    public interface IBzSliceable
    {
        bool Slice(Plane plane);
        GameObject[] OutObjectsPositive { get; }
        GameObject[] OutObjectsNegative { get; }
    }
}

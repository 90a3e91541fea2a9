/*
 * An asynchronous slice contract that takes a plane and an id and reports a BzSliceTryResult
 * through a callback.
 */
using System;
using UnityEngine;

namespace WelnoLio.ObjectSlicer
{
    public interface IBzSliceableAsync
    {
        void Slice(Plane plane, int slicdId, Action<BzSliceTryResult> callBack);
    }
}

/*
 * A per-component slice hook with a Success flag, a worker-thread step over SliceTryItem arrays,
 * and a main-thread step given both result objects and their renderers.
 */
using UnityEngine;

namespace WelnoLio.ObjectSlicer
{
    public interface IComponentManager
    {
        bool Success { get; }
        void OnSlicedWorkerThread(SliceTryItem[] items);
        void OnSlicedMainThread(GameObject resultObjNeg, GameObject resultObjPos, Renderer[] renderersNeg, Renderer[] renderersPos);
    }
}

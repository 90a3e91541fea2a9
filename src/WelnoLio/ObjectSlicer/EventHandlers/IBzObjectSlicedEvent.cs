/*
 * A callback contract that receives the source object and both the negative and positive result
 * objects after a slice.
 */
using UnityEngine;

namespace WelnoLio.ObjectSlicer.EventHandlers
{
    public interface IBzObjectSlicedEvent
    {
        void ObjectSliced(GameObject original, GameObject resutlNeg, GameObject resultPos);
    }
}

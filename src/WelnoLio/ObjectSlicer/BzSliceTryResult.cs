/*
 * Declares two slicer enums: SliceResult with four outcomes (Neg, Pos, Sliced, Duplicate) and
 * SliceType with three modes.
 */
using WelnoLio.ObjectSlicer.EventHandlers;
using UnityEngine;
using UnityEngine.AI;

namespace WelnoLio.ObjectSlicer
{
    public enum SliceResult
    {
        Neg,
        Pos,
        Sliced,
        Duplicate,
    }

    public enum SliceType
    {
        Slice,
        Duplicate,
        KeepOne
    }
}

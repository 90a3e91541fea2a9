using System;
using UnityEngine;

/// <summary>
/// Interface for heaps
/// </summary>
public interface IHeapItem<T> : IComparable<T>
{
    /// <summary>
    /// Position of the item in the heap's backing array, kept in sync by the heap.
    /// </summary>
    int HeapIndex
    {
        get;
        set;
    }
}

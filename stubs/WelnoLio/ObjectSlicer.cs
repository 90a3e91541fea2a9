// Stands in for the types of the WelnoLio object slicer library that its interfaces in
// src/WelnoLio name but the sources lack. Nothing calls the interfaces, so these carry no members.
namespace WelnoLio.ObjectSlicer
{
    /// <summary>
    /// Mesh data that a slice adapter checks and reads world positions from.
    /// </summary>
    public class BzMeshData
    {
    }

    /// <summary>
    /// What an asynchronous slice attempt hands to its callback.
    /// </summary>
    public class BzSliceTryResult
    {
    }

    /// <summary>
    /// One item of a slice attempt, handed to the component managers on the worker thread.
    /// </summary>
    public class SliceTryItem
    {
    }
}

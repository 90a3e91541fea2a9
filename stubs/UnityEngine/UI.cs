// Stands in for the Unity engine: UI controls keep their state and raise their events.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
    }
}

/*
 * Declares CollectObjects in UnityEngine.AI with three values: All, Volume and Children.
 */
using UnityEngine.AI;
namespace UnityEngine.AI
{
    public enum CollectObjects { All, Volume, Children }
}

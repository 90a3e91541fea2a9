/*
 * Component that lets a game object carry a reference to a Box.
 */
using UnityEngine;

public class BoxTag : MonoBehaviour
{
    public Box _myBox;
}

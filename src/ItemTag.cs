/*
 * Holds a reference to an item GameObject for other components to read.
 */
using UnityEngine;

public class ItemTag : MonoBehaviour {
    public GameObject _item;

}

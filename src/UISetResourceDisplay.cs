/*
 * Only holds a GameObject reference, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetResourceDisplay : MonoBehaviour {
	public GameObject _resourceDisplayCache;
}

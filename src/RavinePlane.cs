/*
 * Tags a ravine plane object with an integer depth, one by default.
 */
using UnityEngine;

public class RavinePlane : MonoBehaviour
{
	public int _depth = 1;
}

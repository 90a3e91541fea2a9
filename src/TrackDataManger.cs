/*
 * Unity component exposing three public string-keyed dictionaries of positions, rotations and
 * frame counts, each created empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackDataManger : MonoBehaviour
{
    public Dictionary<string, Vector3> _posDict = new Dictionary<string, Vector3>();
    public Dictionary<string, Quaternion> _rotDict = new Dictionary<string, Quaternion>();
    public Dictionary<string, int> _frameCountDict = new Dictionary<string, int>();
    

	/// <summary>
	/// Has an empty body, so the dictionaries are still empty after startup.
	/// </summary>
	void Awake () {
	
	}
}

/*
 * Holds a list of triangle indices for one mesh part.
 */
using System.Collections.Generic;
using UnityEngine;
/* Meshparte Besitz Informationen: Speichert globale Triangles 
 *  */
public class MeshInfoHolder : MonoBehaviour {
	public int _triangleStartIndex;
	public int _triangleEndIndex;
	public List<int> _triangleList = new List<int>();

	/// <summary>
	/// Replaces every entry equal to convertFrom with convertTo; other entries stay.
	/// </summary>
	public void ConvertValue(int convertFrom, int convertTo){
		for(int i=0; i<_triangleList.Count;i++){
			if(_triangleList[i] == convertFrom){
				_triangleList[i] = convertTo;
			}
		}
	}
}

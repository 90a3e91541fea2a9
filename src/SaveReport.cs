/*
 * Tracks a component in the scene's SaveLoader under an integer ID and turns transform data into
 * plus-separated text. AwakeFunction finds the SaveLoader by tag if none is assigned, draws a new
 * ID only while the ID is still -1, and adds the entry only if that ID is free. DestroyFunction
 * removes the entry. ReportSave does nothing here, so subclasses supply it.
 */
using UnityEngine; 
using UnityEngine.UI;
using System.Collections.Generic;

public class SaveReport : MonoBehaviour {
	public SaveLoader _saveLoader;
	public int _priority = 2;
	public int _identifier = -1;
	
	public virtual void ReportSave() {

	}
	
	public void AwakeFunction() {
		if (_saveLoader == null) {
			_saveLoader = GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SaveLoader>();
		}
		if (_identifier == -1) {
			_identifier = _saveLoader.GenerateID();
		}
		if (!_saveLoader._goDict.ContainsKey(_identifier)) {
			_saveLoader._goDict.Add(_identifier, this);
		}
	}
	
	public void DestroyFunction() {
		if (_saveLoader == null) {
			_saveLoader = GameObject.FindGameObjectWithTag("SaveLoader").GetComponent<SaveLoader>();
		}
		if (_saveLoader._goDict.ContainsKey(_identifier)) {
			_saveLoader._goDict.Remove(_identifier);
		}
	}
	
	public string GetPositionRotation() {
		// Rotation is written as its four quaternion parts (x, y, z, w), not as Euler angles, so
		// the string holds seven values.
		return transform.position.x + "+" + transform.position.y + "+" + transform.position.z + "+" + transform.rotation.x + "+" + transform.rotation.y + "+" + transform.rotation.z + "+" + transform.rotation.w;
	}	

	public string GetLocalScale() {
		return transform.localScale.x + "+" + transform.localScale.y + "+" + transform.localScale.z;
	}	
}       

/*
 * Drives all registered BoxCreators. FixedUpdate advances only one creator per physics step in
 * round-robin, while LateUpdate runs UpdateBehavior on all of them every frame; destroyed entries
 * are removed from the list when they are reached.
 */
using System.Collections.Generic;
using UnityEngine;

//manager for the box maker
public class BoxCreatorManager : MonoBehaviour {
	public List<BoxCreator> _boxCreatorList = new List<BoxCreator>();
	private int _count;

	private void FixedUpdate(){
		if (_boxCreatorList.Count > 0) {
			if (_count < _boxCreatorList.Count) {
				//sometimes objects are destroyed
				if (_boxCreatorList [_count] != null) {
					_boxCreatorList [_count].FixedUpdateBehavior ();
					_count++;
				} else {
					// _count is not advanced after a removal, so the next entry, shifted into this
					// index, runs on the next step.
					_boxCreatorList.RemoveAt (_count);
				}
			} else {
				_count = 0;
				//sometimes objects are destroyed
				if (_boxCreatorList [_count] != null) {
					_boxCreatorList [_count].FixedUpdateBehavior ();
					_count++;
				} else {
					_boxCreatorList.RemoveAt (_count);
				}
			}
		}
	}
	private void LateUpdate(){
		for (int i = 0; i < _boxCreatorList.Count; i++) {
			if (_boxCreatorList [i] != null) {
				_boxCreatorList [i].UpdateBehavior ();
			} else {
				_boxCreatorList.RemoveAt (i);
				i--;
			}
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// RemoveAt from the middle is O(n), so each shuffle of 2000 items costs O(n²) per frame.
/// </summary>
public class ListScrambleTester : MonoBehaviour {

	List<int> _list = new List<int> ();
	List<int> newList = new List<int> ();

	int _listLength = 2000;
	int _loopTimes = 1;

	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < _listLength; i++)
		{
			// The int overload excludes the max, so values are 0–99.
			_list.Add (Random.Range (0, 100));
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		for (int k = 0; k < _loopTimes; k++)
		{
			//Scramble new list
			newList.Clear ();
			//assign each index from a random new from old
			while (_list.Count > 0)
			{
				//the random number from previous count to scramble
				int _randomScrambleInt = Random.Range (0, _list.Count);
				newList.Add (_list [_randomScrambleInt]);
				//remove previous scrambled item so it doesnt count again into the new list
				_list.RemoveAt (_randomScrambleInt);
			}

			//After new list is created, wipe the old list and re-write it from new 
			_list.Clear ();
			// This copies the list. Sharing newList would let the next Clear empty _list as well.
			_list = new List<int> (newList);
		}
	}
}

/*
 * Holds a list of tracks and clears the occupant id on each track that currently matches a given
 * id.
 */
using System.Collections.Generic;
using UnityEngine;

public class TruckPitStopTrackCollection : MonoBehaviour {

	public List<Track> _trackCollection = new List<Track>();

	public void ClearParticularOccupant(string id) {
		foreach(Track t in _trackCollection) {
			if(t._occupant == id) {
				t._occupant = string.Empty;
            }
        }
    }
}

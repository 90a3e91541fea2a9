/*
 * Groups ClawTrack pieces so that their load stations' truck-stop state can be switched in one
 * call. The red model is shown whenever that state is off. On Awake it registers its TrainMesh, if
 * one is assigned. The numbered forward and backward track and integer pairs are only held as data
 * here.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClawTrackCollection : MonoBehaviour
{
	public GameObject _redModel;

	public TrainMesh _myMesh;

	public List<ClawTrack> _containedTracks= new List<ClawTrack>();

	public bool _defaultOrientation = true;

	public ClawTrack _forwardCLS1;
	public int _forwardbackFrontMiddle1;
	public ClawTrack _forwardCLS2;
	public int _forwardbackFrontMiddle2;
	public ClawTrack _forwardCLS3;
	public int _forwardbackFrontMiddle3;
	public ClawTrack _forwardCLS4;
	public int _forwardbackFrontMiddle4;
	public ClawTrack _forwardCLS5;
	public int _forwardbackFrontMiddle5;
	public ClawTrack _forwardCLS6;
	public int _forwardbackFrontMiddle6;

	public ClawTrack _backwardCLS1;
	public int _backwardbackFrontMiddle1;
	public ClawTrack _backwardCLS2;
	public int _backwardbackFrontMiddle2;
	public ClawTrack _backwardCLS3;
	public int _backwardbackFrontMiddle3;
	public ClawTrack _backwardCLS4;
	public int _backwardbackFrontMiddle4;
	public ClawTrack _backwardCLS5;
	public int _backwardbackFrontMiddle5;
	public ClawTrack _backwardCLS6;
	public int _backwardbackFrontMiddle6;


	public void SetOnOffTruckStop(bool value)
	{
		foreach (ClawTrack track in _containedTracks)
		{
			// Every contained track receives the same value. An empty list leaves only the red
			// model changing.
			track.SetLoadStationsOnOffTruckStop(value);
		}

		_redModel.gameObject.SetActive(!value);
	}

	void Awake()
	{
		// The mesh is optional; with none assigned, registration is skipped.
		if (_myMesh != null)
		{
			_myMesh.RegisterMesh();
		}
	}
}

/*
 * Each Track is one piece of a track network that links to at most one forward and one back
 * neighbour, plus an optional crossing track in _xRoad. CheckForTrackUpdate finds neighbours by
 * probing with physics spheres just past the end arrows. It joins matching pieces, moves the
 * shared arrows to a common point and hides end caps. Its neighbours run the same check in return.
 * The five direction arrows are control points for a two-part quadratic Bézier, which gives
 * positions, rotations and arc length. SetUpDirectionArrows must fill the arrow list before any
 * index is read. Trains query occupancy through the _occupant strings, and recursive walks over
 * the links find the entrances and exits. OnDestroy clears occupancy, unlinks the piece from its
 * neighbours and makes them probe again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;



public class Track : MonoBehaviour
{
	public bool _isStraight = false;

	public Track _bigTrainExitBackTrack = null;

	public float _arcLengthForBrad = 0f;

	public FactoryBuilding _myFactory;

	public LayerMask _trackCeilingCastMask;

	//enums broken up until end of unity2017 *crying*
	public int _trackTypeInt = 0;

	/// <summary>
	/// Id of whoever holds this piece; an empty string means free. StopForOccupancy compares it
	/// with the requester's id, and the ClearOccupancy methods reset it.
	/// </summary>
	public string _occupant = string.Empty;

	public List<Transform> _transferTubeCheckTransforms = new List<Transform>();

	public bool _playerMade = false;

	public LayerMask _buildingLayerMask;

	public AudioRegister _myAudioRegister;

	public bool _bigTrainExit = false;

	public bool _bigTrainEntrance = false;

	public Track _xRoad = null;

	public TransferTubeSimple _backTube;
	public bool _backTubeOutput;

	public TransferTubeSimple _middleTube;
	public bool _middleTubeOutput;

	public TransferTubeSimple _frontTube;
	public bool _frontTubeOutput;

	public TrainMesh _trackMesh;

	public bool _loadingStation = false;

	public bool _unloadingStation = false;
	
	public bool _hasTransferTubeOutput = false;
	public TransferTubeSimple _transferTube;

	public RobotTransferTube _transferTubeRobot;

	public bool _inputTube;

	/// <summary>
	/// Set by CheckForTrackUpdate when the forward neighbour links back through its own forward
	/// slot, so the two pieces meet forward end to forward end.
	/// </summary>
	public bool _forwardTrackFacesOppositeDirection;
	/// <summary>
	/// Set when the back neighbour links back through its own back slot, so the two pieces meet
	/// back end to back end.
	/// </summary>
	public bool _backTrackFacesOppositeDirection;

	public Vector3 _exitDirection;
	public Vector3 _midDirection;

	public Vector3 _midPoint;
	public Vector3 _exitPoint;

	public GameObject _exitArrow;
	public GameObject _midArrow;

	/// <summary>
	/// Child arrows in child order, filled once by SetUpDirectionArrows. Index 0 is the back end, 4
	/// is the forward end, and 1 to 3 are the inner control points used by the Bézier methods.
	/// </summary>
	public List<GameObject> _directionArrows = new List<GameObject>();
	public int _arrowCount;

	public Track _forwardTrack;
	public Track _backTrack;

	public LayerMask _trackMask;

	public float _turnSpeed = 1f;

	public bool _setupTracks = false;

	public bool _forwardTrackGoesMyDirection;
	public bool _backTrackGoesMyDirection;

	private Dictionary<float, Vector3> _timeToPos = new Dictionary<float, Vector3>();

	public string _trackType = "TurnTrack";
	public string _rotationValue = "";
	public int _frameCount;

	public TrackDataManger _trackDataManager;

	public string _trackTypePlusRotValue = "";

	//used to add or subtract arclength in billboard when setting up attachpoints on mcs to keep track worthiness in chain unit calculations
	public float _trackLengthMult = 1f;

	public ScaffoldingCheck _myScaffolding;

	public LayerMask _transferTubeMask;

	public bool _setupDirectionArrows = false;

	/// <summary>
	/// Time.frameCount stored by CheckForTrackUpdateInvoke, so the delayed update can wait until a
	/// later frame.
	/// </summary>
	public int _invokeCallFrame = 0;

	public bool _createTestSpheres = false;

	/// <summary>
	/// Set for the length of CheckForTrackUpdate, so a crossing track that calls back through
	/// _xRoad does not start it again on this piece.
	/// </summary>
	public bool _currentEvaluatingCheckForTrackUpdate = false;

	public GameObject _frontCap;
	public GameObject _backCap;

	public float _arcLength= 0f;

	public bool _truckTrackPitStopSecondTrack = false;
	public bool _truckTrackPitStopFifthTrack = false;

	public bool _truckTrackPitStopSixthTrack = false;

	//for occupancy checking on sometimes relocating multi turntracks to forbid crasheposible updates
	public Track _additionalOccupancyCheckTrack = null;

	/// <summary>
	/// Divisor for the sample count in FillCache; at 1 unit per second, each unit of arc length
	/// gives 600 samples.
	/// </summary>
	private float _mineCartMaxUnitsPerSecond = 1f;

	public bool _upLevelMineCartPiece = false;

	/// <summary>
	/// Casts a ray 40 units straight up on _trackCeilingCastMask. If the hit object has a
	/// StaticMeshCombineMaster, its building becomes _myFactory; on a miss, or a hit without that
	/// component, _myFactory keeps its current value.
	/// </summary>
	public virtual void TrackCheckInsideFactory()
	{
		RaycastHit hit ;
		if (Physics.Raycast (transform.position, Vector3.up , out hit, 40f, _trackCeilingCastMask))
		{
			StaticMeshCombineMaster s = hit.transform.GetComponent<StaticMeshCombineMaster> ();
			if (s != null)
			{
				_myFactory = s._myBuilding;


			}		
		
		}


	}

	/// <summary>
	/// Returns 1 if an entrance is reached, 2 if an exit, 3 if the forward and back sides reach
	/// different kinds, and 0 if neither is reached. A piece that is itself an entrance or exit
	/// answers at once without searching.
	/// </summary>
	public int ConnectedEntranceOrExitStart()
	{
		if (_bigTrainEntrance == true)
		{
			return 1;
		}
		if (_bigTrainExit == true)
		{
			return 2;
		}
		

		// One visited set is shared by both searches, so the back search skips every piece the
		// forward search has already seen. A loop that joins back onto the forward side can
		// therefore leave entranceOrExitBack at 0.
		Dictionary<int, byte> trackIDDict = new Dictionary<int, byte>();
		trackIDDict.Add(transform.GetInstanceID(), 0);
		int entranceOrExitForward = 0;
		if (_forwardTrack != null)
		{
			entranceOrExitForward = _forwardTrack.ConnectedEntranceOrExit(trackIDDict);
		}


		int entranceOrExitBack = 0;
		if (_backTrack != null)
		{
			entranceOrExitBack = _backTrack.ConnectedEntranceOrExit(trackIDDict);
		}

		if ((entranceOrExitForward == 1 && entranceOrExitBack == 2) || (entranceOrExitForward == 2 && entranceOrExitBack == 1))
		{
			return 3;

		}

		// When only one side, or both sides, find the same kind, the forward result wins, then the
		// back result.
		if (entranceOrExitForward == 1)
		{
			return 1;
		}
		else if (entranceOrExitForward == 2)
		{
			return 2;
		}		
		else if (entranceOrExitBack == 1)
		{
			return 1;
		}
		else if (entranceOrExitBack == 2)
		{
			return 2;
		}
		else
		{
			return 0;
		}
	}


	/// <summary>
	/// Walks the links depth first and adds the root instance id of every entrance or exit piece it
	/// reaches. The walk does not go past those pieces. visitedTracks stops it from looping on
	/// circular track, and the HashSet drops any duplicate root.
	/// </summary>
	public void GetEntranceOrExitID(HashSet<int> returnHash,HashSet<int> visitedTracks)
	{
		if (!visitedTracks.Contains(transform.GetInstanceID()))
		{
			visitedTracks.Add(transform.GetInstanceID());
			if (_bigTrainEntrance == true)
			{
				if (!returnHash.Contains(transform.root.GetInstanceID()))
				{
					returnHash.Add(transform.root.GetInstanceID());
				}
			}
			else if (_bigTrainExit == true)
			{
				if (!returnHash.Contains(transform.root.GetInstanceID()))
				{
					returnHash.Add(transform.root.GetInstanceID());
				}
			}
			else
			{
				
				if (_forwardTrack != null)
				{
					_forwardTrack.GetEntranceOrExitID(returnHash, visitedTracks);
				}
				if (_backTrack != null)
				{
					_backTrack.GetEntranceOrExitID(returnHash, visitedTracks);
				}
			}
		}
	}

	/// <summary>
	/// Returns true, and names the blocker on requestingTrain, if another id holds this piece, the
	/// extra check piece or either of its neighbours, a crossing, or a neighbour other than the
	/// requester's current piece. An occupant equal to idOfRequester never blocks, so a train is
	/// not stopped by its own claim. The checks run in a fixed order, and the first blocker found
	/// is the one recorded.
	/// </summary>
	public bool StopForOccupancy(string idOfRequester, Track currentTrackOfRequester, Train requestingTrain = null)
	{
		if (_occupant != string.Empty)
		{
			if (idOfRequester != _occupant)
			{
				if (requestingTrain != null)
				{
					requestingTrain._blockerID = _occupant;
				}
				return true;							
			}
		}

		if (_additionalOccupancyCheckTrack != null)
		{
			if (_additionalOccupancyCheckTrack._occupant != string.Empty)
			{
				if (idOfRequester != _additionalOccupancyCheckTrack._occupant)
				{
					if (requestingTrain != null)
					{
						requestingTrain._blockerID = _additionalOccupancyCheckTrack._occupant;
					}
					return true;
				}			
			}
			if (_additionalOccupancyCheckTrack._forwardTrack != null)
			{
				if (_additionalOccupancyCheckTrack._forwardTrack._occupant != string.Empty)
				{
					if (idOfRequester != _additionalOccupancyCheckTrack._forwardTrack._occupant)
					{
						if (requestingTrain != null)
						{
							requestingTrain._blockerID = _additionalOccupancyCheckTrack._forwardTrack._occupant;
						}
						return true;
					}
				}
			}

			if (_additionalOccupancyCheckTrack._backTrack != null)
			{
				if (_additionalOccupancyCheckTrack._backTrack._occupant != string.Empty)
				{
					if (idOfRequester != _additionalOccupancyCheckTrack._backTrack._occupant)
					{
						if (requestingTrain != null)
						{
							requestingTrain._blockerID = _additionalOccupancyCheckTrack._backTrack._occupant;
						}
						return true;
					}
				}
			}
			

		}


		if (_xRoad != null)
		{			
			bool returnValue = _xRoad.StopForOccupancyXRoad(idOfRequester, currentTrackOfRequester, requestingTrain);
			if (returnValue == true)
			{
				return true;
			}
		}	

		// The requester's current piece is skipped because the train is already on it.
		// currentTrackOfRequester is read without a null check, so it must not be null.
		if (_forwardTrack != null)
		{
			if (_forwardTrack.transform.GetInstanceID() != currentTrackOfRequester.transform.GetInstanceID())
			{

				if (_forwardTrack._occupant != string.Empty)
				{
					if (_forwardTrack._occupant != idOfRequester)
					{
						if (requestingTrain != null)
						{
							requestingTrain._blockerID = _forwardTrack._occupant;
						}
						return true;					
					}
				}

				if (_forwardTrack._xRoad != null)
				{
					bool returnValue = _forwardTrack._xRoad.StopForOccupancyXRoad(idOfRequester, currentTrackOfRequester, requestingTrain);
					if (returnValue == true)
					{
						return true;
					}
				}
			}
		}

		if (_backTrack != null)
		{
			if (_backTrack.transform.GetInstanceID() != currentTrackOfRequester.transform.GetInstanceID())
			{


				if (_backTrack._occupant != string.Empty)
				{
					if (_backTrack._occupant != idOfRequester)
					{
						if (requestingTrain != null)
						{
							requestingTrain._blockerID = _backTrack._occupant;
						}
						return true;			
					}
				}

				if (_backTrack._xRoad != null)
				{
					bool returnValue = _backTrack._xRoad.StopForOccupancyXRoad(idOfRequester, currentTrackOfRequester, requestingTrain);
					if (returnValue == true)
					{
						return true;
					}
				}
			}
		}		


		return false;
	}

	//track occupancy check helper
	public bool StopForOccupancyXRoad(string idOfRequester, Track currentTrackOfRequester, Train requestingTrain = null)
	{
		if (_occupant != string.Empty)
		{
			if (idOfRequester != _occupant)
			{
				if (requestingTrain != null)
				{
					requestingTrain._blockerID = _occupant;
				}
				return true;				
			}
		}

		if (_forwardTrack != null)
		{
			if (_forwardTrack.transform.GetInstanceID() != currentTrackOfRequester.transform.GetInstanceID())
			{
				if (_forwardTrack._occupant != string.Empty)
				{
					if (_forwardTrack._occupant != idOfRequester)
					{
						if (requestingTrain != null)
						{
							requestingTrain._blockerID = _forwardTrack._occupant;
						}
						return true;			
					}
				}
			}
		}

		if (_backTrack != null)
		{
			if (_backTrack.transform.GetInstanceID() != currentTrackOfRequester.transform.GetInstanceID())
			{


				if (_backTrack._occupant != string.Empty)
				{
					if (_backTrack._occupant != idOfRequester)
					{
						if (requestingTrain != null)
						{
							requestingTrain._blockerID = _backTrack._occupant;
						}
						return true;				
					}
				}
			}
		}


		return false;
	}

	//recursive helper searching the connected tracks for an entrance or exit
	public int ConnectedEntranceOrExit(Dictionary<int, byte> trackIDDict)
	{
		if (!trackIDDict.ContainsKey(transform.GetInstanceID()))
		{
			trackIDDict.Add(transform.GetInstanceID(),0);
			if (_bigTrainEntrance == true)
			{
				return 1;
			}
			if (_bigTrainExit == true)
			{
				return 2;
			}

			int entranceOrExitForward = 0;
			int entranceOrExitBack = 0;
			if (_forwardTrack != null  && !trackIDDict.ContainsKey(_forwardTrack.transform.GetInstanceID()))
			{
				entranceOrExitForward = _forwardTrack.ConnectedEntranceOrExit(trackIDDict);
			}			
			if (entranceOrExitForward == 1)
			{
				return 1;
			}
			else if (entranceOrExitForward == 2)
			{
				return 2;
			}
			if (_backTrack != null && !trackIDDict.ContainsKey(_backTrack.transform.GetInstanceID()))
			{
				entranceOrExitBack = _backTrack.ConnectedEntranceOrExit(trackIDDict);
			}
			if (entranceOrExitBack == 1)
			{
				return 1;
			}
			else if (entranceOrExitBack == 2)
			{
				return 2;
			}
			else
			{
				return 0;
			}
		}
		return 0;
	}


	/// <summary>
	/// For each arrow, looks in a 1-unit sphere 2.9 units above it and turns on the ground shadow
	/// of every WallTag found. An arrow that touches several walls turns on all of them.
	/// </summary>
	public void CheckToTurnOnDoorTrackGradient()
	{		
		foreach (GameObject g in _directionArrows)
		{
			Collider[] _facilityCheckTransforms = Physics.OverlapSphere(g.transform.position + (Vector3.up*2.9f), 1f);
			foreach (Collider c in _facilityCheckTransforms)
			{
				if (c.GetComponent<WallTag>() != null)
				{
					c.GetComponent<WallTag>().TurnOnShadowGround();
				}
			}

		}
	}





	/// <summary>
	/// Arrows must be collected before anything reads them by index. Pieces not made by the player
	/// are linked, reset and registered at start. Every piece then caches its arc length, which
	/// reads the arrows as they stand after any merging.
	/// </summary>
	void Start()
	{

		SetUpDirectionArrows();
		SetInputOutputSurroundingTransferTubes();
		if (_playerMade == false)
		{			
			CheckForTrackUpdate();
			if (_myScaffolding != null)
			{
				_myScaffolding.ResetScaffolding();
			}
			GainSpreadDictionary();
			TrackCheckInsideFactory();
		}
		_arcLengthForBrad = GetArcLength();
	}

	/// <summary>
	/// Does nothing when the piece has no TrackIDHolder.
	/// </summary>
	public void GainSpreadDictionary()
	{
		if (transform.GetComponent<TrackIDHolder>() != null)
		{
			transform.GetComponent<TrackIDHolder>().GainThenSpreadDictionary();
		}
	}

	/// <summary>
	/// For each check point, only the first TransferTubeSimple found within 0.45 units is set. The
	/// input-only or output-only flags pick the mode, and with neither set the tube gets both.
	/// </summary>
	private void SetInputOutputSurroundingTransferTubes()
	{
		foreach (Transform t in _transferTubeCheckTransforms)
		{
			Collider[] cols = Physics.OverlapSphere(t.position, 0.45f, _transferTubeMask);
			foreach(Collider c in cols)
			{
				TransferTubeSimple tt = c.transform.GetComponent<TransferTubeSimple>();
				if (tt != null)
				{
					if (tt._onlySetsOutput == true)
					{
						tt.SetOutput();
					}
					else if (tt._onlySetsInput == true)
					{
						tt.SetInput();
					}
					else
					{
						tt.SetInputAndOutput();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns true when an end arrow of otherTrack (index 0 or 4) lies within 1 unit of
	/// directionArrow, because a squared distance below 1 means a distance below 1. Its forward
	/// must also be within 5 degrees of directionArrow's forward or backward direction, so pieces
	/// join whether they point the same way or meet head to head. A type mismatch or a null track
	/// returns false before the other piece's arrows are set up.
	/// </summary>
	public bool ShouldConnect(Track otherTrack, Transform directionArrow)
	{

		if (otherTrack == null)
		{
			return false;
		}
		if (otherTrack._trackTypeInt != _trackTypeInt)
		{
			return false;
		}

		float angle;
		float sqrMagnitude;

		//check forward		
		otherTrack.SetUpDirectionArrows();
		sqrMagnitude = (otherTrack._directionArrows[0].transform.position - directionArrow.position).sqrMagnitude;
		if (sqrMagnitude < 1f)
		{
			angle = Vector3.Angle(otherTrack._directionArrows[0].transform.forward, directionArrow.forward);
			if (angle < 5f)
			{
				return true;				
			}

			angle = Vector3.Angle(otherTrack._directionArrows[0].transform.forward, -directionArrow.forward);
			if (angle < 5f)
			{

				return true;
			}
		}
		//check back
		sqrMagnitude = (otherTrack._directionArrows[4].transform.position - directionArrow.position).sqrMagnitude;
		if (sqrMagnitude < 1f)
		{
			angle = Vector3.Angle(otherTrack._directionArrows[4].transform.forward, directionArrow.forward);
			if (angle < 5f)
			{
				return true;
			}

			angle = Vector3.Angle(otherTrack._directionArrows[4].transform.forward, -directionArrow.forward);
			if (angle < 5f)
			{
				return true;
			}
		}


		return false;

	}

	/// <summary>
	/// Runs once. Child 0 is skipped, and only children 1 to 5 that carry a TrackArrow are kept;
	/// each is tagged with its child index. _arrowCount is the full child count minus one, whatever
	/// the children carry. With seven children, for example, it is 6, but at most five arrows are
	/// kept.
	/// </summary>
	public void SetUpDirectionArrows()
	{
		if (_setupDirectionArrows == false)
		{
			
			int count = 0;
			foreach (Transform t in transform)
			{
				if (count > 0 && count < 6 && t.GetComponent<TrackArrow>() != null)
				{
					_directionArrows.Add(t.gameObject);
					t.GetComponent<TrackArrow>()._trackCount = count;
				}
				count++;
			}
			_arrowCount = count - 1;
			_setupDirectionArrows = true;
		}
	}

	/// <summary>
	/// The delayed method keeps re-arming until a later frame than this call, so linking runs only
	/// after objects placed in the same frame exist.
	/// </summary>
	public virtual void CheckForTrackUpdateInvoke()
	{
		_invokeCallFrame = Time.frameCount;
		Invoke("CheckForTrackUpdateFrameCountDelay", 0.0001f);
	}

	public virtual void CheckForTrackUpdateFrameCountDelay()
	{
		if (Time.frameCount > _invokeCallFrame)
		{
			CheckForTrackUpdate();
			GainSpreadDictionary();
			TrackCheckInsideFactory();		
		}
		else
		{
			Invoke("CheckForTrackUpdateFrameCountDelay", 0.1f);
		}
	}
	

	/// <summary>
	/// Only empty slots are probed. A forward probe is centred 0.5 units past arrow 4, and a back
	/// probe 0.5 units behind arrow 0, each with radius 0.45. The first matching piece fills the
	/// slot, marks the taken spot on this piece's holder and has the neighbour run its own check,
	/// which links it back. When this piece has a crossing, the new neighbour's own links are
	/// cleared before it is checked again. Afterwards the shared end arrows are moved to their
	/// midpoint, and the caps are hidden on joined ends or shown on open ends.
	/// </summary>
	public virtual void CheckForTrackUpdate()
	{


		_currentEvaluatingCheckForTrackUpdate = true;

		SetUpDirectionArrows();
		if (_xRoad != null)
		{
			if (_xRoad._currentEvaluatingCheckForTrackUpdate == false)
			{
				_xRoad.CheckForTrackUpdate();
			}
		}

		
		if (_forwardTrack == null)
		{
			if (_createTestSpheres == true)
			{ 
				GameObject g = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				g.transform.position = _directionArrows[4].transform.position + _directionArrows[4].transform.forward * .5f;
				g.transform.name = transform.name;
				g.GetComponent<SphereCollider>().enabled = false;
			}
			Collider[] cols = Physics.OverlapSphere(_directionArrows[4].transform.position + _directionArrows[4].transform.forward * .5f, 0.45f, _trackMask);
			foreach (Collider c in cols)
			{
				// The probe can hit this piece's own collider, so that case is skipped.
				if (c.transform.GetInstanceID() != transform.GetInstanceID())
				{
					Track collision = c.GetComponent<Track>();

					if (collision != null)
					{
						if (collision._trackTypeInt == _trackTypeInt)
						{
							if (ShouldConnect(collision, _directionArrows[4].transform) == true)
							{
								_forwardTrack = collision;
								transform.GetComponent<TrackForwardBackwardTransformHolder>()._forwardSpotTaken = true;
								if (_xRoad != null)
								{
									_forwardTrack._forwardTrack = null;
									_forwardTrack._backTrack = null;
								}
								_forwardTrack.CheckForTrackUpdate();

								break;
							}
						}
					}
				}
			}
		}
		if (_backTrack == null)
		{
			if (_createTestSpheres == true)
			{
				GameObject g = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				g.transform.position = _directionArrows[0].transform.position - _directionArrows[0].transform.forward * .5f;
				g.transform.name = transform.name;
				g.GetComponent<SphereCollider>().enabled = false;
			}
			Collider[] cols = Physics.OverlapSphere(_directionArrows[0].transform.position - _directionArrows[0].transform.forward * .5f, 0.45f, _trackMask);
			foreach (Collider c in cols)
			{
				if (c.transform.GetInstanceID() != transform.GetInstanceID())
				{
					Track collision = c.GetComponent<Track>();

					if (collision != null)
					{
						if (collision._trackTypeInt == _trackTypeInt)
						{
							if (ShouldConnect(collision, _directionArrows[0].transform) == true)
							{
								_backTrack = c.GetComponent<Track>();
								transform.GetComponent<TrackForwardBackwardTransformHolder>()._backSpotTaken = true;
								if (_xRoad != null)
								{	
									_backTrack._forwardTrack = null;
									_backTrack._backTrack = null;

								}
								_backTrack.CheckForTrackUpdate();
								// A truck piece with a redirect also has that redirect checked
								// again, because the back link just made can change what the
								// redirect connects to.
								if (_backTrack.GetComponent<TruckTrack>() != null  && _backTrack.GetComponent<TruckTrack>()._trackRedirect != null)
								{
									_backTrack.GetComponent<TruckTrack>()._trackRedirect.CheckForTrackUpdate();
								}
								break;
							}
						}
					}
				}
			}
		}


		// Marks on each neighbour's holder the slot that points at this piece. This must run after
		// both probes, so that links made in return are in place.
		SetFrontBackTransformHolders(true);
		//connect arrows between forward track
		
		if (_forwardTrack != null)
		{
			if (_frontCap != null)
			{
				_frontCap.gameObject.SetActive(false);
			}

			_forwardTrackFacesOppositeDirection = false;

				if (_forwardTrack._forwardTrack != null)
				{
					if (_forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
					{
						if (_forwardTrack._frontCap != null)
						{
							_forwardTrack._frontCap.gameObject.SetActive(false);
						}

						_forwardTrack.SetUpDirectionArrows();
						Transform currentArrow = _directionArrows[4].transform;
						Transform forwardArrow = _forwardTrack._directionArrows[4].transform;
						// Both end arrows are moved to their midpoint, for example (0,0,0) and
						// (0,0,0.2) both become (0,0,0.1), so the two curves meet at one point.
						Vector3 arrowLocation = (currentArrow.transform.position + forwardArrow.transform.position) / 2;
						currentArrow.transform.position = arrowLocation;
						forwardArrow.transform.position = arrowLocation;
						currentArrow.SetParent(transform);
						forwardArrow.transform.SetParent(_forwardTrack.transform);

						_forwardTrackFacesOppositeDirection = true;
					}
				}
				if (_forwardTrack._backTrack != null)
				{
					if (_forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
					{
						if (_forwardTrack._backCap != null)
						{
							_forwardTrack._backCap.gameObject.SetActive(false);
						}

						_forwardTrack.SetUpDirectionArrows();
						Transform currentArrow = _directionArrows[4].transform;
						Transform forwardArrow = _forwardTrack._directionArrows[0].transform;
						Vector3 arrowLocation = (currentArrow.transform.position + forwardArrow.transform.position) / 2;
						currentArrow.transform.position = arrowLocation;
						forwardArrow.transform.position = arrowLocation;
						currentArrow.SetParent(transform);
						forwardArrow.transform.SetParent(_forwardTrack.transform);
						// Index 1 is the child slot that SetUpDirectionArrows reads as the first
						// arrow (child 0 is skipped).
						forwardArrow.transform.SetSiblingIndex(1);
					}
				}
			

		}
		else
		{
				if (_frontCap != null)
				{
					_frontCap.gameObject.SetActive(true);
				}
				
		}

		//connect arrows between back track
		if (_backTrack != null)
		{
				if (_backCap != null)
				{
					_backCap.gameObject.SetActive(false);
				}

				_backTrackFacesOppositeDirection = false;

				if (_backTrack._forwardTrack != null)
				{
					if (_backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
					{
						if (_backTrack._frontCap != null)
						{
							_backTrack._frontCap.gameObject.SetActive(false);
						}

						_backTrack.SetUpDirectionArrows();
						Transform currentArrow = _directionArrows[0].transform;
						Transform backArrow = _backTrack._directionArrows[4].transform;
						Vector3 arrowLocation = (currentArrow.transform.position + backArrow.transform.position) / 2;
						currentArrow.transform.position = arrowLocation;
						backArrow.transform.position = arrowLocation;
						currentArrow.SetParent(transform);
						currentArrow.transform.SetSiblingIndex(1);
						backArrow.transform.SetParent(_backTrack.transform);
					}
				}

				if (_backTrack._backTrack != null)
				{
					if (_backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
					{
						if (_backTrack._backCap != null)
						{
							_backTrack._backCap.gameObject.SetActive(false);
						}

						_backTrack.SetUpDirectionArrows();
						Transform currentArrow = _directionArrows[0].transform;
						Transform backArrow = _backTrack._directionArrows[0].transform;
						Vector3 arrowLocation = (currentArrow.transform.position + backArrow.transform.position) / 2;
						currentArrow.transform.position = arrowLocation;
						backArrow.transform.position = arrowLocation;
						currentArrow.SetParent(transform);
						backArrow.transform.SetParent(_backTrack.transform);
						backArrow.transform.SetSiblingIndex(1);
						
					currentArrow.transform.SetSiblingIndex(1);
					

						_backTrackFacesOppositeDirection = true;
					}
				}
				
			
			}
			else
			{
					if (_backCap != null)
					{
						_backCap.gameObject.SetActive(true);
					}
				
			}		

		_currentEvaluatingCheckForTrackUpdate = false;
	}



	/// <summary>
	/// Sets the flag on each neighbour's TrackForwardBackwardTransformHolder for the slot (forward
	/// or back) through which that neighbour links to this piece. A neighbour that does not link
	/// back is left alone. The neighbours must carry that component.
	/// </summary>
	public virtual void SetFrontBackTransformHolders(bool value)
	{
		if (_forwardTrack != null)
		{
			if (_forwardTrack._forwardTrack != null)
			{
				if (_forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
				{
					_forwardTrack.transform.GetComponent<TrackForwardBackwardTransformHolder>()._forwardSpotTaken = value;
				}
			}
			if (_forwardTrack._backTrack != null)
			{
				if (_forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
				{
					_forwardTrack.transform.GetComponent<TrackForwardBackwardTransformHolder>()._backSpotTaken = value;
				}
			}
		}
		if (_backTrack != null)
		{
			if (_backTrack._forwardTrack != null)
			{
				if (_backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
				{
					_backTrack.transform.GetComponent<TrackForwardBackwardTransformHolder>()._forwardSpotTaken = value;
				}
			}
			if (_backTrack._backTrack != null)
			{
				if (_backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
				{
					_backTrack.transform.GetComponent<TrackForwardBackwardTransformHolder>()._backSpotTaken = value;
				}
			}
		}
	}

	/// <summary>
	/// Splits time into quarters and blends between consecutive arrow rotations with a local factor
	/// of four times the offset. For example, 0.6 blends arrows 2 and 3 at 0.4. Quaternion.Lerp
	/// clamps its factor, so time 1 gives arrow 4's rotation. When moving backwards, each arrow
	/// rotation is first multiplied by the fixed quaternion backwards.
	/// </summary>
	public Quaternion BezierTimeToRotation(float time, Track track, bool movingForward)
	{
		if (movingForward == true)
		{
			if (time < .25f)
			{
				return Quaternion.Lerp(track._directionArrows[0].transform.rotation, track._directionArrows[1].transform.rotation, time * 4f);
			}
			else if (time < .5f)
			{
				return Quaternion.Lerp(track._directionArrows[1].transform.rotation, track._directionArrows[2].transform.rotation, (time - .25f) * 4f);
			}
			else if (time < .75f)
			{
				return Quaternion.Lerp(track._directionArrows[2].transform.rotation, track._directionArrows[3].transform.rotation, (time - .50f) * 4f);
			}
			else
			{
				return Quaternion.Lerp(track._directionArrows[3].transform.rotation, track._directionArrows[4].transform.rotation, (time - .75f) * 4f);
			}
		}
		else
		{
			// Quaternion's constructor stores these components as given without normalising them.
			Quaternion backwards = new Quaternion(0f, 10000000000000000000f, 0f, 1f);
			if (time < .25f)
			{
				return Quaternion.Lerp(track._directionArrows[0].transform.rotation * backwards, track._directionArrows[1].transform.rotation * backwards, time * 4f);
			}
			else if (time < .5f)
			{
				return Quaternion.Lerp(track._directionArrows[1].transform.rotation * backwards, track._directionArrows[2].transform.rotation * backwards, (time - .25f) * 4f);
			}
			else if (time < .75f)
			{
				return Quaternion.Lerp(track._directionArrows[2].transform.rotation * backwards, track._directionArrows[3].transform.rotation * backwards, (time - .50f) * 4f);
			}
			else
			{
				return Quaternion.Lerp(track._directionArrows[3].transform.rotation * backwards, track._directionArrows[4].transform.rotation * backwards, (time - .75f) * 4f);
			}
		}
	}

	/// <summary>
	/// Two quadratic Bézier halves: arrows 0, 1 and 2 for time below 0.5, then arrows 2, 3 and 4,
	/// with time scaled to the range 0 to 1. For example, time 0.25 gives local t 0.5, which is
	/// 0.25·p0 + 0.5·p1 + 0.25·p2. Time 0.5 returns arrow 2 exactly, so the halves join without a
	/// gap.
	/// </summary>
	public Vector3 BezierTimeToPosition(float time)
	{
		if (time < .5f)
		{
			Vector3 p0 = _directionArrows[0].transform.position;
			Vector3 p1 = _directionArrows[1].transform.position;
			Vector3 p2 = _directionArrows[2].transform.position;
			time = time * 2;
			float _one = 1 - time;
			return _one * (_one * p0 + time * p1) + time * ((1 - time) * p1 + time * p2);
		}
		else
		{
			Vector3 p0 = _directionArrows[2].transform.position;
			Vector3 p1 = _directionArrows[3].transform.position;
			Vector3 p2 = _directionArrows[4].transform.position;
			time = (time - .50f) * 2;
			float _one = 1 - time;
			return _one * (_one * p0 + time * p1) + time * ((1 - time) * p1 + time * p2);
		}
	}

	/// <summary>
	/// Sums 1000 chord lengths between samples i/1000 and (i+1)/1000. The last sample is at time
	/// 1.0, which is arrow 4, so the total is slightly under the true curve length. The result is
	/// also stored in _arcLength.
	/// </summary>
	public float GetArcLength()
	{

		int subParts = 1000;
		float arcLength = 0;

		for (int i = 0; i < subParts; i++)
		{
			Vector3 debugPos = BezierTimeToPosition(i / (float)subParts);
			Vector3 testPos = BezierTimeToPosition((i + 1) / (float)subParts);
			arcLength  += (debugPos - testPos).magnitude ;
		}
		_arcLength = arcLength;
		return arcLength;
	}


	/// <summary>
	/// Caches samples once per track type and yaw in the shared TrackDataManger on the main camera,
	/// under keys of type plus yaw plus P, F or B and the sample index. The piece is moved to the
	/// world origin while sampling, so cached positions are relative to its own position, and it is
	/// then moved back. Presence of sample P0 marks the whole set as cached.
	/// </summary>
	void FillCache()
	{
		_trackDataManager = Camera.main.transform.GetComponent<TrackDataManger>();
		_rotationValue = this.transform.eulerAngles.y.ToString();

		if (!_trackDataManager._posDict.ContainsKey(_trackType + _rotationValue + "P" + 0))
		{
			Vector3 temp = this.transform.position;
			this.transform.position = Vector3.zero;

			float _arcLegth = this.GetArcLength();

			// For example, an arc length of 2.5 gives 2.5 / 1 × 600 = 1500 samples.
			_frameCount = (int)((_arcLegth / _mineCartMaxUnitsPerSecond) * 600);

			_trackDataManager._frameCountDict[_trackType + _rotationValue] = _frameCount;


			for (int i = 0; i < _frameCount; i++)
			{
				// Dividing by count minus one puts the first sample at time 0 and the last at time
				// 1.
				float time = (float)i / (float)(_frameCount - 1);
				Vector3 pos = BezierTimeToPosition(time);
				Quaternion forwardRotation = BezierTimeToRotation(time, this, true);
				Quaternion backwardsRotation = BezierTimeToRotation(time, this, false);

				_trackDataManager._posDict[_trackType + _rotationValue + "P" + i] = pos;
				_trackDataManager._rotDict[_trackType + _rotationValue + "F" + i] = forwardRotation;
				_trackDataManager._rotDict[_trackType + _rotationValue + "B" + i] = backwardsRotation;
			}
			this.transform.position = temp;
		}
		else
		{
			_frameCount = _trackDataManager._frameCountDict[_trackType + _rotationValue];
		}

	}

	/// <summary>
	/// Scales, rounds and scales back. For example, 3.14159 with 2 places gives
	/// Mathf.Round(314.159) / 100 = 3.14.
	/// </summary>
	float RoundToDecimal(float value, int decimalPlaces)
	{
		float scaleFactor = Mathf.Pow(10f, decimalPlaces);
		return Mathf.Round(value * scaleFactor) / scaleFactor;
	}

	/// <summary>
	/// Clears this piece, then follows every occupied neighbour, whatever its id. The piece's own
	/// id is cleared before it recurses, so a neighbour does not walk back here.
	/// </summary>
	public void ClearOccupancyBigTrain()
	{
		if (_occupant != string.Empty)
		{
			_occupant = string.Empty;
			if (_forwardTrack != null)
			{
				if (_forwardTrack._occupant != string.Empty)
				{
					_forwardTrack.ClearOccupancyBigTrain();
				}
			}
			if (_backTrack != null)
			{
				if (_backTrack._occupant != string.Empty)
				{
					_backTrack.ClearOccupancyBigTrain();
				}
			}
		}		
	}

	/// <summary>
	/// Clears only the direct neighbours that hold the same id as this piece, then this piece
	/// itself. It does not spread further along the track.
	/// </summary>
	public void ClearOccupancyTruck()
	{
		if (_occupant != string.Empty)
		{
			if (_forwardTrack != null)
			{
				if (_forwardTrack._occupant == _occupant)
				{
					_forwardTrack._occupant = string.Empty;
				}
			}
			if (_backTrack!= null)
			{
				if (_backTrack._occupant == _occupant)
				{
					_backTrack._occupant = string.Empty;
				}
			}
			_occupant = string.Empty;			
		}
	}


	private void OnDestroy()
	{
		// Type 2 uses the chained big-train clearing, and type 1 uses the neighbour-only truck
		// clearing; other types leave occupancy as it is.
		if (_trackTypeInt == 2)
		{
			ClearOccupancyBigTrain();
		}
		else if (_trackTypeInt == 1)
		{
			ClearOccupancyTruck();
		}
	
		if (transform.GetComponent<TrackIDHolder>() != null)
		{
			transform.GetComponent<TrackIDHolder>().DestroyBehavior();
		}

		SetFrontBackTransformHolders(false);

		// With scaffolding, its active model is destroyed instead of the track mesh, and the mesh
		// is destroyed only when no model is active.
		if (_myScaffolding != null)
		{
			if (_myScaffolding._currentlyActiveModel == null)
			{
				if (_trackMesh != null)
				{
					_trackMesh.DestroyMe();
				}
			}
			else if (_myScaffolding._currentlyActiveModel != null)
			{
				_myScaffolding._currentlyActiveModel.DestroyMe();
			}
		}
		else
		{
			if (_trackMesh != null)
			{
				_trackMesh.DestroyMe();
			}
		}
		// Moved far up so the probes that neighbours run in CheckForTrackUpdate, just below,
		// cannot find this piece again.
		transform.position += Vector3.up * 10000f;

		//recalculate connecting tracks
		if (_forwardTrack != null)
		{
			if (_forwardTrack._forwardTrack != null)
			{
				if (_forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
				{
					_forwardTrack._forwardTrack = null;
				}
			}
			if (_forwardTrack._backTrack != null)
			{
				if (_forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
				{
					_forwardTrack._backTrack = null;
				}
			}

			_forwardTrack.CheckForTrackUpdate();
		}
		if (_backTrack != null)
		{
			if (_backTrack._forwardTrack != null)
			{
				if (_backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID())
				{
					_backTrack._forwardTrack = null;
				}
			}
			if (_backTrack._backTrack != null)
			{
				if (_backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID())
				{
					_backTrack._backTrack = null;
				}
			}
			_backTrack.CheckForTrackUpdate();
		}
	}
}

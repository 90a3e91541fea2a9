/*
 * A track piece component that shapes its curve from five child arrow transforms, links to
 * neighbouring pieces at both ends, and binds conveyor stations at three slots along its length.
 * Start collects the arrows and check transforms from the children, then uses physics overlaps to
 * find neighbour tracks, load stations and an optional truck track, and finally measures the curve
 * and looks for a factory ceiling above. Positions come from two quadratic Bezier halves through
 * the arrows, and rotations come from lerping between arrow rotations. FillCache samples both into
 * a shared manager keyed by track type and rotation. Station state is kept per slot (front,
 * middle, back), and nearest-point lookups pick the slot as 2, 1 or 0. SetUpDirectionArrows must
 * run before anything indexes the arrow or check lists, which is why most entry points call it
 * first.
 */
using System.Collections.Generic;
using UnityEngine;


public class ClawTrack : MonoBehaviour {
	public float	_turnSpeed = 1f;
    private Dictionary<float, Vector3> _timeToPos = new Dictionary<float, Vector3>();

    public ClawTrackBounceStation _frontBounceStation;
    public ClawTrackBounceStation _middleBounceStation;
    public ClawTrackBounceStation _backBounceStation;

    /// <summary>
    /// Joined with _rotationValue to form _trackTypePlusRotValue in Start and the cache key prefix
    /// in FillCache.
    /// </summary>
    public string _trackType = "TurnTrack";





	public bool _partOfTruckTrack;
    public bool _findsTruckTrackOnStart;
	public Vector3 _findTruckTrackLocalPosition = new Vector3();

	/// <summary>
	/// Per-slot skip settings: each SetSkipNumber method stores the new target and resets the
	/// matching current counter to zero.
	/// </summary>
	public int 					_currentSkipNumberFront;
	public int 					_skipNumberFront;
	public GameObject 			_frontPickupStation;
	public GameObject 			_frontPutdownStation;
	public int 					_currentSkipNumberMiddle;
	public int 					_skipNumberMiddle;
	public GameObject 			_middlePickupStation;
	public GameObject 			_middlePutdownStation;
	public int 					_currentSkipNumberBack;
	public int 					_skipNumberBack;
	public GameObject 			_backPickupStation;
	public GameObject 			_backPutdownStation;

	public bool					_playerMade;

    public FactoryBuilding		_myFactory;
    public LayerMask 			_trackCeilingCastMask;


	/// <summary>
	/// Red markers for each slot are shown while that slot's station is off and hidden while it is
	/// on; turning a station on also activates the marker's parent.
	/// </summary>
	public GameObject 			_redPickUpFront;
	public GameObject 			_redPickUpMiddle;
	public GameObject 			_redPickUpBack;
	public GameObject 			_redPutdownFront;
	public GameObject 			_redPutdownMiddle;
	public GameObject 			_redPutdownBack;
    public AudioRegister 		_myAudioRegister;



	/// <summary>
	/// Slot stations bound by CheckForLoadStation, which also gives each station a back-reference
	/// and a slot number: 1 front, 2 middle, 3 back.
	/// </summary>
	public ConveyorUnloadingStation	_backloadStation;
    public bool						_backIsUnloadingStation;

	public ConveyorUnloadingStation	_middleloadStation;
    public bool						_middleIsUnloadingStation;

	public ConveyorUnloadingStation	_frontloadStation;
    public bool						_frontIsUnloadingStation;

    /// <summary>
    /// The _turnOn flags decide which slots CheckForLoadStation searches. The LoadingStationOn
    /// flags hold the on state, and pickup and putdown share one flag per slot.
    /// </summary>
    public bool						_turnOnBackLoadStation;
    public bool						_backLoadingStationOn;

    public bool						_turnOnMiddleLoadStation;
    public bool						_middleLoadingStationOn;

    public bool						_turnOnFrontLoadStation;
    public bool						_frontLoadingStationOn;


	public bool					_turnTrack;
	public bool					_loadingStation;
	public bool					_unloadingStation;
	public bool					_hasTransferTubeOutput;
    public TransferTubeSimple	_transferTube;
    public RobotTransferTube	_transferTubeRobot;
    public bool					_inputTube;
	public bool					_forwardTrackFacesOppositeDirection;
	public bool					_backTrackFacesOppositeDirection;

    public Vector3				_exitDirection;
    public Vector3				_midDirection;
    public Vector3				_midPoint;
    public Vector3				_exitPoint;

	/// <summary>
	/// Filled once by SetUpDirectionArrows from children at sibling indices 1 to 5. Later code
	/// indexes 0 to 4, so all five must carry a TrackArrow.
	/// </summary>
	public List<GameObject>		_directionArrows = new List<GameObject>();
	public GameObject			_exitArrow;
	public GameObject			_midArrow;
	public int					_arrowCount;

	/// <summary>
	/// Neighbour links found by CheckForTrackUpdate: forward past arrow 4, back behind arrow 0.
	/// </summary>
	public ClawTrack			_forwardTrack;
	public ClawTrack			_backTrack;
    public LayerMask  			_trackMask;
    private bool				_setupTracks;
	public bool					_forwardTrackGoesMyDirection;
	public bool					_backTrackGoesMyDirection;

	/// <summary>
	/// The track's y Euler angle as text, set in FillCache; part of every cache key.
	/// </summary>
	public string				_rotationValue;
	public int					_frameCount;

    public TrackDataManger		_trackDataManager;
	public string				_trackTypePlusRotValue;

	/// <summary>
	/// Children at sibling indices 6 to 8. CheckForLoadStation reads index 2 for front, 1 for
	/// middle and 0 for back.
	/// </summary>
	private List<Transform>		_clsCheckTransforms = new List<Transform>();
	public GameObject			_testCube;
	public ScaffoldingCheck		_myScaffolding;
	/// <summary>
	/// Frame number recorded by CheckForTrackUpdateInvoke so the delayed check can tell whether a
	/// frame has passed.
	/// </summary>
	int							_invokeCallFrame;

	public LayerMask		_loadStationMask;
	public ConveyorUnloadingStation		_loadStation;
	public ConveyorUnloadingStation		_unloadStation;

    public LayerMask _transferTubeMask;

	public GameObject 	_frontCap;
	public GameObject  	_backCap;
	public bool 	   	_setupDirectionArrows;

    public GameObject	_testSphere;
    public float		_arcLength;
    /// <summary>
    /// Divisor in FillCache's sample count; with 1, a 4-unit curve gives 4 × 600 = 2400 samples.
    /// </summary>
    private float		_mineCartMaxUnitsPerSecond = 1f;

    public TrainMesh	_trackMesh;
    public bool			_allowsStationAddon = true;
    public bool			_upLevelMineCartPiece;


    public float		_firstStationBezierTime		= 0.16f;
    public float		_secondStationBezierTime	= 0.50f;
    public float		_thirdStationBezierTime		= 0.84f;
    


	/// <summary>
	/// Storing a new skip number also restarts the current count at zero, so the new period counts
	/// from the start.
	/// </summary>
	public void SetSkipNumberFront(int value) {
        _skipNumberFront        = value;
        _currentSkipNumberFront = 0;

    }

    public void SetSkipNumberMiddle(int value) {
        _skipNumberMiddle        = value;
        _currentSkipNumberMiddle = 0;
    }

    public void SetSkipNumberBack(int value) {
        _skipNumberBack        = value;
        _currentSkipNumberBack = 0;
    }

    /// <summary>
    /// Casts a ray straight up for up to 40 units against the ceiling mask. If the first hit
    /// carries a StaticMeshCombineMaster, its building becomes _myFactory. On a miss, or a hit
    /// without that component, _myFactory keeps its previous value.
    /// </summary>
    public virtual void TrackCheckInsideFactory() {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, Vector3.up, out hit, 40f, _trackCeilingCastMask)) {
            StaticMeshCombineMaster staticMeshCombineMaster = hit.transform.GetComponent<StaticMeshCombineMaster>();

            if (staticMeshCombineMaster != null) {
                _myFactory = staticMeshCombineMaster._myBuilding;
            }
        }
    }

	/// <summary>
	/// Only slots whose red putdown marker exists take the new value; other slots keep their state.
	/// </summary>
	public void SetLoadStationsOnOffTruckStop( bool value ) {
		
		if (_redPutdownFront != null) {
			_frontLoadingStationOn = value;
		}

		if (_redPutdownMiddle != null) {
			_middleLoadingStationOn = value;
		}

		if (_redPutdownBack != null) {
			_backLoadingStationOn = value;
		}
	}

	/// <summary>
	/// Finds the pickup slot nearest the point, then sets that slot's on flag, marks it as an
	/// unloading station and toggles its red marker. Example: a point nearest the middle pickup
	/// station gives 1, so only the middle fields change. Turning off hides nothing but the
	/// marker's own state; the parent stays active.
	/// </summary>
	public void SetOnPickupStationAtPoint( Vector3 point, bool value ) 
	{
		int backMiddleFront = 0;
		GameObject chosenStation = GetPickupStationClosestToPoint( point, out backMiddleFront );

		switch ( backMiddleFront ) {
		case 2:
			_redPickUpFront.gameObject.SetActive( !value );
			_frontLoadingStationOn = value;
            _frontIsUnloadingStation = true;

			if (value) {
				_redPickUpFront.transform.parent.gameObject.SetActive(value);
			}
			break;
		
		case 1:
			_redPickUpMiddle.gameObject.SetActive( !value );
			_middleLoadingStationOn = value;
            _middleIsUnloadingStation = true;

			if (value) {
				_redPickUpMiddle.transform.parent.gameObject.SetActive(value);
			}
			break;
		
		case 0:
			_redPickUpBack.gameObject.SetActive( !value );
			_backLoadingStationOn = value;
            _backIsUnloadingStation = true;

			if (value) {
				_redPickUpBack.transform.parent.gameObject.SetActive(value);
			}
			break;
		}
	}

	/// <summary>
	/// The three flags are shared by pickup and putdown, so this reports a slot turned on by either
	/// setter.
	/// </summary>
	public bool GetAnyPutdownStationOn() {
		return _frontLoadingStationOn || _middleLoadingStationOn || _backLoadingStationOn;
	}

	/// <summary>
	/// Mirrors SetOnPickupStationAtPoint, but uses putdown stations and marks the slot as not
	/// unloading.
	/// </summary>
	public void SetOnPutdownStationAtPoint( Vector3 point, bool value ) 
	{
		int backMiddleFront = 0;
		GameObject chosenStation = GetPutdownStationClosestToPoint( point, out backMiddleFront );

		switch ( backMiddleFront ) {
		case 2:
			_redPutdownFront.gameObject.SetActive( !value );
			_frontLoadingStationOn = value;
            _frontIsUnloadingStation = false;

			if (value) {
				_redPutdownFront.transform.parent.gameObject.SetActive(value);
			}
			break;
		
		case 1:
			_redPutdownMiddle.gameObject.SetActive( !value );
			_middleLoadingStationOn = value;
            _middleIsUnloadingStation = false;

			if (value) {
				_redPutdownMiddle.transform.parent.gameObject.SetActive(value);
			}
			break;
		
		case 0:
			_redPutdownBack.gameObject.SetActive( !value );
			_backLoadingStationOn = value;
            _backIsUnloadingStation = false;

			if (value) {
				_redPutdownBack.transform.parent.gameObject.SetActive(value);
			}
			break;
		}
	}

	/// <summary>
	/// Returns the shared slot flag, so it also reports true when the slot was turned on through
	/// the putdown setter. The lookup only yields 0, 1 or 2, so the final false covers no reachable
	/// slot.
	/// </summary>
	public bool GetOnPickupStationAtPoint( Vector3 point ) {
		int backMiddleFront = 0;
		GameObject chosenStation = GetPickupStationClosestToPoint( point, out backMiddleFront );

		switch ( backMiddleFront ) {
		case 2:
			return _frontLoadingStationOn;
		
		case 1:
			return _middleLoadingStationOn;

		case 0:
			return _backLoadingStationOn;
		}

		return false;
	}

	public bool GetOnPutdownStationAtPoint( Vector3 point )  {
		int backMiddleFront = 0;
		GameObject chosenStation = GetPutdownStationClosestToPoint( point, out backMiddleFront );

		switch ( backMiddleFront ) {
		case 2:
			return _frontLoadingStationOn;
		
		case 1:
			return _middleLoadingStationOn;

		case 0:
			return _backLoadingStationOn;
		}

		return false;
	}

	/// <summary>
	/// Starts from the front station and replaces it only on a strictly smaller distance, so ties
	/// favour front over middle and middle over back. Example: front 3, middle 2, back 2.5 gives
	/// middle (1). With no front station, it returns the middle one as 1 without checking back.
	/// Middle and back must exist whenever front does.
	/// </summary>
	public GameObject GetPickupStationClosestToPoint( Vector3 point, out int backMiddleFront ) {
		backMiddleFront 		= 2;
		float closestDistance 	= 99f;
		float newDistance 		= 99f;
		GameObject closestStation = null;

		if (_frontPickupStation != null) {
			closestStation 	= _frontPickupStation;
			closestDistance = Vector3.Distance( point, _frontPickupStation.transform.position );

		} else {
			backMiddleFront = 1;
			return _middlePickupStation;
		}

		newDistance = Vector3.Distance( point, _middlePickupStation.transform.position );

		if (newDistance < closestDistance) {
			backMiddleFront = 1;
			closestDistance = newDistance;
			closestStation 	= _middlePickupStation;
		}

		newDistance = Vector3.Distance( point, _backPickupStation.transform.position );

		if (newDistance < closestDistance) {
			backMiddleFront = 0;
			closestStation 	= _backPickupStation;
		}

		return closestStation;
	}

	/// <summary>
	/// Same selection as GetPickupStationClosestToPoint, applied to the putdown stations.
	/// </summary>
	public GameObject GetPutdownStationClosestToPoint( Vector3 point, out int backMiddleFront ) {
		backMiddleFront 		= 2;
		float closestDistance 	= 99f;
		float newDistance 		= 99f;
		GameObject closestStation = null;

		if (_frontPutdownStation != null) {
			closestStation 	 = _frontPutdownStation;
			closestDistance  = Vector3.Distance( point, _frontPutdownStation.transform.position );
		} else {
			backMiddleFront = 1;
			return _middlePutdownStation;
		}

		newDistance = Vector3.Distance( point, _middlePutdownStation.transform.position );

		if (newDistance < closestDistance) {
			backMiddleFront = 1;
			closestDistance = newDistance;
			closestStation 	= _middlePutdownStation;
		}

		newDistance = Vector3.Distance( point, _backPutdownStation.transform.position );

		if (newDistance < closestDistance) {
			backMiddleFront = 0;
			closestStation 	= _backPutdownStation;
		}

		return closestStation;
	}

    /// <summary>
    /// Each slot is null-checked. With no front station, the middle one is returned if present.
    /// With neither front nor middle, the back wins only if it lies under 99 units away; otherwise
    /// null comes back with the index left at 1.
    /// </summary>
    public GameObject GetBounceStationClosestToPoint( Vector3 point, out int backMiddleFront ) {
        backMiddleFront = 2;
        float closestDistance = 99f;
        float newDistance = 99f;
        GameObject closestStation = null;

        if (_frontBounceStation != null) {
            closestStation  = _frontBounceStation.transform.gameObject;
            closestDistance = Vector3.Distance(point, _frontBounceStation.transform.position);

        } else {
            backMiddleFront = 1;

            if (_middleBounceStation != null) {
                return _middleBounceStation.transform.gameObject;
            }
        }

        if (_middleBounceStation != null) {
            newDistance = Vector3.Distance( point, _middleBounceStation.transform.position );

            if ( newDistance < closestDistance ) {
                backMiddleFront = 1;
                closestDistance = newDistance;
                closestStation  = _middleBounceStation.transform.gameObject;
            }
        }
        if (_backBounceStation != null) {
            newDistance = Vector3.Distance( point, _backBounceStation.transform.position );

            if ( newDistance < closestDistance ) {
                backMiddleFront = 0;
                closestStation  = _backBounceStation.transform.gameObject;
            }
        }

        return closestStation;
    }
	public void AttachLoadStation () {
	}

	/// <summary>
	/// For each enabled slot, probes a 0.4-radius sphere 4 units below that slot's check transform.
	/// It binds the first ConveyorUnloadingStation that allows claw-train interaction and sets the
	/// station's back-reference and slot number. Disabled slots, or slots where nothing is found,
	/// keep their previous station. Three check transforms must exist.
	/// </summary>
	public void CheckForLoadStation () {
		
		SetUpDirectionArrows();




		if (_turnOnFrontLoadStation) {
			Collider[] colliders = Physics.OverlapSphere( _clsCheckTransforms[2].position + Vector3.down * 4f, 0.4f, _loadStationMask );

			foreach ( Collider collider in colliders ) {
				
				ConveyorUnloadingStation loadStation = collider.transform.GetComponent<ConveyorUnloadingStation>();

				if (loadStation != null && loadStation._allowClawTrainInteraction == true ) {
					_frontloadStation = loadStation;
					_frontloadStation._myClawTrack = this;
					_frontloadStation._loadStationClawTrackCount = 1;
					break;
				}
			}
		}

		if (_turnOnMiddleLoadStation) {
			Collider[] colliders = Physics.OverlapSphere( _clsCheckTransforms[1].position + Vector3.down * 4f, 0.4f, _loadStationMask );

			foreach ( Collider collider in colliders ) {
				
				ConveyorUnloadingStation loadStation = collider.transform.GetComponent<ConveyorUnloadingStation>();

				if (loadStation != null && loadStation._allowClawTrainInteraction == true ) {
					_middleloadStation = loadStation;
					_middleloadStation._myClawTrack = this;
					_middleloadStation._loadStationClawTrackCount = 2;
					break;
				}
			}
		}

		if (_turnOnBackLoadStation) {
			Collider[] colliders = Physics.OverlapSphere( _clsCheckTransforms[0].position + Vector3.down * 4f, 0.4f, _loadStationMask );

			foreach ( Collider collider in colliders ) {
				
				ConveyorUnloadingStation loadStation = collider.transform.GetComponent<ConveyorUnloadingStation>();

				if (loadStation != null && loadStation._allowClawTrainInteraction == true ) {
					_backloadStation = loadStation;
					_backloadStation._myClawTrack = this;
					_backloadStation._loadStationClawTrackCount = 3;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same as CheckForLoadStation but with a smaller 0.3 probe radius, so only stations closer to
	/// each check point bind.
	/// </summary>
	public void CheckForLoadStationTruck () {
		
		SetUpDirectionArrows();


		if (_turnOnFrontLoadStation) {
			Collider[] colliders = Physics.OverlapSphere( _clsCheckTransforms[2].position + Vector3.down * 4f, 0.3f, _loadStationMask );

			foreach ( Collider collider in colliders ) {
				
				ConveyorUnloadingStation loadStation = collider.transform.GetComponent<ConveyorUnloadingStation>();

				if (loadStation != null && loadStation._allowClawTrainInteraction == true ) {
					_frontloadStation = loadStation;
					_frontloadStation._myClawTrack = this;
					_frontloadStation._loadStationClawTrackCount = 1;
					break;
				}
			}
		}

		if (_turnOnMiddleLoadStation) {
			Collider[] colliders = Physics.OverlapSphere( _clsCheckTransforms[1].position + Vector3.down * 4f, 0.3f, _loadStationMask );

			foreach ( Collider collider in colliders ) {
				
				ConveyorUnloadingStation loadStation = collider.transform.GetComponent<ConveyorUnloadingStation>();

				if (loadStation != null && loadStation._allowClawTrainInteraction == true ) {
					_middleloadStation = loadStation;
					_middleloadStation._myClawTrack = this;
					_middleloadStation._loadStationClawTrackCount = 2;
					break;
				}
			}
		}

		if (_turnOnBackLoadStation) {
			Collider[] colliders = Physics.OverlapSphere( _clsCheckTransforms[0].position + Vector3.down * 4f, 0.3f, _loadStationMask );

			foreach ( Collider collider in colliders ) {
				
				ConveyorUnloadingStation loadStation = collider.transform.GetComponent<ConveyorUnloadingStation>();

				if (loadStation != null && loadStation._allowClawTrainInteraction == true ) {
					_backloadStation = loadStation;
					_backloadStation._myClawTrack = this;
					_backloadStation._loadStationClawTrackCount = 3;
					break;
				}
			}
		}
	}

    /// <summary>
    /// Approximates the curve length by summing 1000 chords between samples at i/1000 and
    /// (i+1)/1000, and caches the sum in _arcLength. Example: five arrows evenly spaced on a
    /// straight 4-unit line give chords of 0.004 each, summing to 4. Subtraction order does not
    /// matter because only the magnitude is used.
    /// </summary>
    public float GetArcLength() {
        int count = 0;
        float arcLength = 0f;

        while (count < 1000) {
            arcLength += (BezierTimeToPosition(count / 1000f) - BezierTimeToPosition((count + 1) / 1000f)).magnitude;

            count++;
        }
        _arcLength = arcLength;

        return arcLength;
    }

    /// <summary>
    /// Invoke finds the target by name, so the string must match the method below exactly.
    /// </summary>
    public virtual void CheckForTrackUpdateInvoke() {
        _invokeCallFrame = Time.frameCount;
        Invoke("CheckForTrackUpdateFrameCountDelay", 0.01f);
    }

    /// <summary>
    /// Runs the neighbour search and dictionary spread only after the frame counter has moved past
    /// the recorded frame. A 0.01 s delay can land in the same frame at high frame rates, and in
    /// that case it retries 0.1 s later.
    /// </summary>
    public virtual void CheckForTrackUpdateFrameCountDelay() {
        if (Time.frameCount > _invokeCallFrame) {
            CheckForTrackUpdate();
            GainSpreadDictionary();

        } else {
            Invoke("CheckForTrackUpdateFrameCountDelay", 0.1f);
        }
    }

	/// <summary>
	/// Arrows and check transforms are collected first because every later step indexes them. Only
	/// tracks not made by the player link to neighbours, reset scaffolding and spread the
	/// dictionary here.
	/// </summary>
	void Start() 
	{
		SetUpDirectionArrows();

        _trackTypePlusRotValue = _trackType + _rotationValue;
		
		if (_playerMade == false) {
			CheckForTrackUpdate();
			

			if (_myScaffolding != null) {
				_myScaffolding.ResetScaffolding();
			}
			GainSpreadDictionary();
		}
		
		CheckForLoadStation();

		// Overlaps a box with half extents 0.25 × 1 × 0.25 on all layers. The first TruckTrack
		// with a position setter is pointed at this track's root object, and any truck occupying
		// it re-links its load station claw tracks.
		if (_findsTruckTrackOnStart) {
			Collider[] colliders = Physics.OverlapBox( transform.position, new Vector3( 0.25f, 1f, 0.25f ) );

			foreach (Collider collider in colliders) {
                if (collider.transform.GetComponent<TruckTrack>() != null && collider.transform.GetComponent<TruckTrack>()._positionSetterForClawTrack != null ) {
					collider.transform.GetComponent<TruckTrack>()._positionSetterForClawTrack._currentClawTrackTrack = transform.root.gameObject;

                    if (collider.transform.GetComponent<TruckTrack>()._positionSetterForClawTrack._currentlyOccupyingTruck != null) {
                        collider.transform.GetComponent< TruckTrack>()._positionSetterForClawTrack._currentlyOccupyingTruck.SetLoadStationClawTracks();
                    }
					break;
				}
			}
		}

        GetArcLength();
		TrackCheckInsideFactory();
	}

    /// <summary>
    /// Expects a TrackIDHolder on the same object; GetComponent returns null otherwise and the call
    /// throws.
    /// </summary>
    public void GainSpreadDictionary() {
        transform.GetComponent<TrackIDHolder>().GainThenSpreadDictionary();
    }

	/// <summary>
	/// Probes a 0.45-radius sphere 2 units below the centre and takes the first station found,
	/// copying its _loadingStation flag. Unlike CheckForLoadStation, it neither checks
	/// _allowClawTrainInteraction nor sets a back-reference.
	/// </summary>
	public void CheckForConveyorLoadingStations() {
		Collider[] colliders = Physics.OverlapSphere( transform.position + Vector3.down * 2f, 0.45f, _loadStationMask );

		foreach ( Collider collider in colliders ) {
			ConveyorUnloadingStation loadStation = collider.transform.GetComponent<ConveyorUnloadingStation>();

			if (loadStation != null) {
				_loadStation = loadStation;
				_loadingStation = loadStation._loadingStation;

				break;
			}
		}
	}

    /// <summary>
    /// Probes one unit in front, behind, right and left with a 0.3 radius on the tube mask. In each
    /// direction, the first collider holding either tube type gets SetInputAndOutput and that
    /// direction stops, so at most four tubes refresh. A TransferTubeSimple is tried before a
    /// RobotTransferTube on the same collider.
    /// </summary>
    private void SetInputOutputSurroundingTransferTubes() {

        Collider[] infrontColliders = Physics.OverlapSphere( transform.position + transform.forward, 0.3f, _transferTubeMask );

        foreach (Collider collider in infrontColliders) {
            TransferTubeSimple neighborTransferTube = collider.transform.GetComponent<TransferTubeSimple>();

            if (neighborTransferTube != null) {
                neighborTransferTube.SetInputAndOutput();

                break;
            }

            RobotTransferTube robotTransferTube = collider.transform.GetComponent<RobotTransferTube>();

            if (robotTransferTube != null) {
                robotTransferTube.SetInputAndOutput();

                break;
            }
        }

        Collider[] behindColliders = Physics.OverlapSphere( transform.position - transform.forward, 0.3f, _transferTubeMask );

        foreach (Collider collider in behindColliders) {
            TransferTubeSimple neighborTransferTube = collider.transform.GetComponent<TransferTubeSimple>();

            if (neighborTransferTube != null) {
                neighborTransferTube.SetInputAndOutput();

                break;
            }

            RobotTransferTube robotTransferTube = collider.transform.GetComponent<RobotTransferTube>();


            if (robotTransferTube != null) {
                robotTransferTube.SetInputAndOutput();

                break;
            }
        }
        
        Collider[] rightColliders = Physics.OverlapSphere( transform.position + transform.right, 0.3f, _transferTubeMask );

        foreach (Collider collider in rightColliders) {
            TransferTubeSimple neighborTransferTube = collider.transform.GetComponent<TransferTubeSimple>();

            if (neighborTransferTube != null) {
                neighborTransferTube.SetInputAndOutput();

                break;
            }

            RobotTransferTube robotTransferTube = collider.transform.GetComponent<RobotTransferTube>();

            if (robotTransferTube != null) {
                robotTransferTube.SetInputAndOutput();

                break;
            }
        }

        Collider[] leftColliders = Physics.OverlapSphere( transform.position - transform.right, 0.3f, _transferTubeMask );


        foreach (Collider collider in leftColliders) {
            TransferTubeSimple neighborTransferTube = collider.transform.GetComponent<TransferTubeSimple>();

            if (neighborTransferTube != null) {
                neighborTransferTube.SetInputAndOutput();

                break;
            }

            RobotTransferTube
robotTransferTube = collider.transform.GetComponent<RobotTransferTube>();

            if (robotTransferTube != null) {
                robotTransferTube.SetInputAndOutput();

                break;
            }
        }

    }

    /// <summary>
    /// For each neighbour, finds which of the neighbour's own links points back here by transform
    /// instance ID and sets that neighbour's matching holder flag. It is called with true after
    /// linking and with false from OnDestroy. Neighbours must carry a
    /// TrackForwardBackwardTransformHolder.
    /// </summary>
    public virtual void SetFrontBackTransformHolders( bool value ) {
        if (_forwardTrack != null) {
            if (_forwardTrack._forwardTrack != null && _forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID()) {
                _forwardTrack.transform.GetComponent<TrackForwardBackwardTransformHolder>()._forwardSpotTaken = value;
            }

            if (_forwardTrack._backTrack != null && _forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID()) {
                _forwardTrack.transform.GetComponent<TrackForwardBackwardTransformHolder>()._backSpotTaken = value;
            }
        }

        if (_backTrack != null) {
            if (_backTrack._forwardTrack != null && _backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID()) {
                _backTrack.transform.GetComponent<TrackForwardBackwardTransformHolder>()._forwardSpotTaken = value;
            }

            if (_backTrack._backTrack != null && _backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID()) {
                _backTrack.transform.GetComponent<TrackForwardBackwardTransformHolder>()._backSpotTaken = value;
            }
        }
    }

    /// <summary>
    /// Accepts a match when either end arrow of the other track (index 0 or 4) lies within 1 unit
    /// (squared distance under 1) and points within 5 degrees of the given arrow, or of its
    /// reverse. Example: the other track's arrow 0 at 0.8 units, facing 178 degrees away, fails the
    /// first angle but passes the reversed one at 2 degrees, so it returns true. The other track's
    /// arrows are collected first if needed.
    /// </summary>
    public bool ShouldConnect( ClawTrack otherTrack, Transform directionArrow ) {

        if (otherTrack._setupTracks == false) {
            otherTrack.SetUpDirectionArrows();
        }
        float angle         = 0f;
        float sqrDistance   = (otherTrack._directionArrows[0].transform.position - directionArrow.position).sqrMagnitude;

        if (sqrDistance < 1f) {
            angle = Vector3.Angle( otherTrack._directionArrows[0].transform.forward,  directionArrow.forward );

            if (angle < 5f) {
                return true;
            }

            angle = Vector3.Angle( otherTrack._directionArrows[0].transform.forward,  -directionArrow.forward );

            if (angle < 5f) {
                return true;
            }
        }


        
        sqrDistance   = ( otherTrack._directionArrows[4].transform.position - directionArrow.position ).sqrMagnitude;

        if (sqrDistance < 1f) {
            angle = Vector3.Angle( otherTrack._directionArrows[4].transform.forward,  directionArrow.forward );

            if (angle < 5f) {
                return true;
            }

            angle = Vector3.Angle( otherTrack._directionArrows[4].transform.forward,  -directionArrow.forward );

            if (angle < 5f) {
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// Search only runs for an empty link, so existing links are never replaced here.
    /// </summary>
    public void CheckForTrackUpdate() {

        SetUpDirectionArrows();

        if (_forwardTrack == null) {
            // The probe sits past arrow 4 by 0.2 × the box collider's z size; a size of 4 puts it
            // 0.8 units ahead. Every match is assigned and the loop continues, so the last
            // matching collider wins.
            Collider[] colliders = Physics.OverlapSphere( _directionArrows[4].transform.position + _directionArrows[4].transform.forward * 0.2f * GetComponent<BoxCollider>().size.z, 0.3f, _trackMask );

            foreach ( Collider col in colliders ) {
                if (col.transform.GetInstanceID() != transform.GetInstanceID()) {
                    ClawTrack  chosenTrack = col.GetComponent<ClawTrack>();

                    if (chosenTrack != null && ShouldConnect( chosenTrack, _directionArrows[ 4 ].transform ) ) {
                        // The link is stored before recursing, so when the neighbour searches back
                        // and finds this track, this track's search for that end is skipped and
                        // the recursion ends.
                        _forwardTrack = chosenTrack;
                        transform.GetComponent<TrackForwardBackwardTransformHolder>()._forwardSpotTaken = true;
                        _forwardTrack.CheckForTrackUpdate();
                    }
                }
            }
        }

        // Mirror of the forward search, probing behind arrow 0 against its forward direction.
        if ( _backTrack == null )
        {
            Collider[] colliders = Physics.OverlapSphere( _directionArrows[0].transform.position - _directionArrows[0].transform.forward * 0.2f * GetComponent<BoxCollider>().size.z, 0.3f, _trackMask );

            foreach ( Collider col in colliders ) {
                if (col.transform.GetInstanceID() != transform.GetInstanceID()) {
                    ClawTrack chosenTrack = col.GetComponent<ClawTrack>();

                    if (chosenTrack != null) {

                        if (ShouldConnect( chosenTrack, _directionArrows[ 0 ].transform ) ) {
                            _backTrack = col.GetComponent<ClawTrack>();
                            transform.GetComponent<TrackForwardBackwardTransformHolder>()._backSpotTaken = true;
                            _backTrack.CheckForTrackUpdate();
                        }
                    }
                }
            }
        }

        SetFrontBackTransformHolders( true );



        

        // When the neighbour links back here, the two touching end arrows move to their shared
        // midpoint so both curves end at the same point, and the neighbour's cap on that end is
        // hidden.
        if (_forwardTrack != null) {
            _forwardTrack.SetUpDirectionArrows();
            _forwardTrackFacesOppositeDirection = false;




            // The neighbour's forward end meets this track's forward end, so the two pieces face
            // each other head-on.
            if ( _forwardTrack._forwardTrack != null && _forwardTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID() ) {
                if (_forwardTrack._frontCap != null) {
                    _forwardTrack._frontCap.gameObject.SetActive(false);    
                }
                Transform exitArrow =   _directionArrows[4].transform;
                Transform sillyTransform =    _forwardTrack._directionArrows[4].transform;

                Vector3 averagePosition = ( exitArrow.transform.position + sillyTransform.transform.position )/2;

                exitArrow.transform.position    = averagePosition;
                sillyTransform.transform.position    = averagePosition;

                exitArrow.SetParent(transform);
                sillyTransform.transform.SetParent(_forwardTrack.transform);
                _forwardTrackFacesOppositeDirection = true;
            }

            // Ordinary chaining: this track's arrow 4 meets the neighbour's arrow 0. Sibling index
            // 1 is where SetUpDirectionArrows expects the first arrow.
            if ( _forwardTrack._backTrack != null && _forwardTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID() ) {
                if (_forwardTrack._backCap != null) {
                    _forwardTrack._backCap.gameObject.SetActive(false);    
                }
                Transform exitArrow =   _directionArrows[4].transform;
                Transform sillyTransform =    _forwardTrack._directionArrows[0].transform;

                Vector3 averagePosition = ( exitArrow.transform.position + sillyTransform.transform.position )/2;

                exitArrow.transform.position    = averagePosition;
                sillyTransform.transform.position    = averagePosition;

                exitArrow.SetParent(transform);
                sillyTransform.transform.SetParent(_forwardTrack.transform);
                sillyTransform.transform.SetSiblingIndex(1);
            }

        } else {
            // No forward neighbour, so the open end shows its cap.
            if (_frontCap != null) {
                _frontCap.gameObject.SetActive(true);
            }
        }
        if (_backTrack != null) {
            _backTrack.SetUpDirectionArrows();
            _backTrackFacesOppositeDirection = false;


            // The neighbour's arrow 4 meets this track's arrow 0, the ordinary chain seen from the
            // other side.
            if ( _backTrack._forwardTrack!= null && _backTrack._forwardTrack.transform.GetInstanceID() == transform.GetInstanceID() ) {
                if (_backTrack._frontCap != null) {
                    _backTrack._frontCap.gameObject.SetActive(false);    
                }
                Transform sillyTransform =   _directionArrows[0].transform;
                Transform exitArrow =    _backTrack._directionArrows[4].transform;

                Vector3 averagePosition = ( exitArrow.transform.position + sillyTransform.transform.position )/2;

                sillyTransform.transform.position    = averagePosition;
                exitArrow.transform.position    = averagePosition;

                sillyTransform.SetParent(transform);
                sillyTransform.transform.SetSiblingIndex(1);
                exitArrow.SetParent(_backTrack.transform);
            }

            // Both back ends meet, so both arrow 0s stay at sibling index 1 and the pieces are
            // flagged as facing opposite ways.
            if ( _backTrack._backTrack != null && _backTrack._backTrack.transform.GetInstanceID() == transform.GetInstanceID() ) {
                if (_backTrack._backCap != null) {
                    _backTrack._backCap.gameObject.SetActive(false);    
                }
                Transform exitArrow =   _directionArrows[0].transform;
                Transform sillyTransform =    _backTrack._directionArrows[0].transform;

                Vector3 averagePosition = ( exitArrow.transform.position + sillyTransform.transform.position )/2;

                exitArrow.transform.position    = averagePosition;
                sillyTransform.transform.position    = averagePosition;

                exitArrow.SetParent(transform);
                sillyTransform.transform.SetParent(_backTrack.transform);


                exitArrow.transform.SetSiblingIndex(1);
                sillyTransform.transform.SetSiblingIndex(1);
                _backTrackFacesOppositeDirection = true;
            }

        } else if (_backCap != null) {
            _backCap.gameObject.SetActive(true);

        }
    }

	/// <summary>
	/// Splits time into four quarters and lerps between consecutive arrow rotations of the given
	/// track, with the local parameter scaled by 4. Example: 0.6 falls in the third quarter and
	/// lerps arrows 2 to 3 at (0.6 − 0.5) × 4 = 0.4. Quaternion.Lerp clamps its parameter, so times
	/// above 1 give arrow 4's rotation. Backward travel multiplies every rotation by a fixed
	/// quaternion before lerping.
	/// </summary>
	public Quaternion BezierTimeToRotation( float time, ClawTrack track, bool movingForward ) {
	    if ( movingForward == true ) {
			if (time < 0.25f) {
				return Quaternion.Lerp(track._directionArrows[0].transform.rotation, track._directionArrows[1].transform.rotation, time * 4 );

			} else if (time < 0.5f) {
				return Quaternion.Lerp(track._directionArrows[1].transform.rotation, track._directionArrows[2].transform.rotation, (time - 0.25f) * 4 );

			} else if (time < 0.75f) {
                return Quaternion.Lerp(track._directionArrows[2].transform.rotation, track._directionArrows[3].transform.rotation, (time - 0.5f) * 4 );
            } else {
				return Quaternion.Lerp(track._directionArrows[3].transform.rotation, track._directionArrows[4].transform.rotation, (time - 0.75f) * 4 );
            } 
		} else {
			Quaternion flip = new Quaternion(0f, 10000000000000000000f, 0f, 1f);

			if (time < 0.25f) {
				return Quaternion.Lerp(track._directionArrows[0].transform.rotation * flip, track._directionArrows[1].transform.rotation * flip, time * 4 );

			} else if (time < 0.5f) {
				return Quaternion.Lerp(track._directionArrows[1].transform.rotation * flip, track._directionArrows[2].transform.rotation * flip, (time - 0.25f) * 4 );

			} else if (time < 0.75f) {
                return Quaternion.Lerp(track._directionArrows[2].transform.rotation * flip, track._directionArrows[3].transform.rotation * flip, (time - 0.5f) * 4 );
            } else {
				return Quaternion.Lerp(track._directionArrows[3].transform.rotation * flip, track._directionArrows[4].transform.rotation * flip, (time - 0.75f) * 4 );
            } 
		}
	}

    /// <summary>
    /// Runs once per track, guarded by the flag, so arrows re-parented later by CheckForTrackUpdate
    /// stay in the list. It walks direct children in sibling order: index 0 is skipped; indices 1
    /// to 5 with a TrackArrow become arrows and record their index as _trackCount; indices 6 to 8
    /// become check transforms. _arrowCount is the child count minus one, for example 8 for 9
    /// children.
    /// </summary>
    public void SetUpDirectionArrows() {
        if (_setupDirectionArrows == false) {
            int count = 0;

            foreach ( Transform child in transform ) {

                if (count > 0 && count < 6) {

                    if (child.GetComponent<TrackArrow>() != null) {
                        _directionArrows.Add(child.gameObject);
                        child.GetComponent<TrackArrow>()._trackCount = count;
                    }
                } else if (count > 5 && count < 9) {
                    _clsCheckTransforms.Add(child);
                }
                count++;
            }
            _arrowCount             = count - 1;
            _setupDirectionArrows   = true;
        }
    }

	/// <summary>
	/// Two quadratic Bezier halves: arrows 0, 1, 2 for time below 0.5, and arrows 2, 3, 4 above.
	/// Both halves meet at arrow 2, while arrows 1 and 3 act as control points the curve does not
	/// pass through. Example: time 0.25 gives t = 0.5, so 0.25·P0 + 0.5·P1 + 0.25·P2. World
	/// positions are used, so the result moves with the track.
	/// </summary>
	public Vector3 BezierTimeToPosition ( float time ) {

		if ( time < 0.5f ) {
            Vector3 P0 = _directionArrows[ 0 ].transform.position;
            Vector3 P1 = _directionArrows[ 1 ].transform.position;
            Vector3 P2 = _directionArrows[ 2 ].transform.position;

			time *= 2f;
			float inverseTime = 1 - time;

			return inverseTime * ( inverseTime * P0 + time * P1 ) + time * ( inverseTime * P1 + time * P2 );
		} else {
            Vector3 P0 = _directionArrows[ 2 ].transform.position;
            Vector3 P1 = _directionArrows[ 3 ].transform.position;
            Vector3 P2 = _directionArrows[ 4 ].transform.position;

            time = (time - 0.5f) * 2f;
			float inverseTime = 1 - time;

			return inverseTime * ( inverseTime * P0 + time * P1 ) + time * ( inverseTime * P1 + time * P2 );
		}
	}

	
	/// <summary>
	/// Needs a TrackDataManger on the main camera. Pieces of the same type and y rotation share one
	/// set of samples, and finding sample 0 means only the frame count has to be read back.
	/// </summary>
	void FillCache() {
		_trackDataManager = Camera.main.transform.GetComponent<TrackDataManger>();
		_rotationValue = transform.eulerAngles.y.ToString();

		if (_trackDataManager._posDict.ContainsKey( _trackType + _rotationValue + "P" + 0)) {
			_frameCount = _trackDataManager._frameCountDict[_trackType + _rotationValue ];
		} else {
			// The track moves to the origin while sampling so the stored positions are relative to
			// it. Rotation stays, which is why the key includes it.
			Vector3 resetTrackPos = transform.position;
			transform.position = Vector3.zero;
			float arcLength = GetArcLength();
			_frameCount = ( int )( ( arcLength / _mineCartMaxUnitsPerSecond ) * 600 );

			_trackDataManager._frameCountDict[_trackType + _rotationValue ] = _frameCount;

			// Time runs from i/(frameCount − 1), so the first sample is 0 and the last is exactly
			// 1. Each sample stores a position under P, a forward rotation under F and a backward
			// rotation under B.
			for (int i = 0; i < _frameCount; i++) {
				float time = (float)i/(float)( _frameCount - 1 );

				Vector3 myPos = BezierTimeToPosition (time);
				Quaternion myRotF = BezierTimeToRotation (time, this, true);
				Quaternion myRotB = BezierTimeToRotation( time, this, false );

				_trackDataManager._posDict[_trackType + _rotationValue + "P" + i] = myPos;
				_trackDataManager._rotDict[_trackType + _rotationValue + "F" + i] = myRotF;
				_trackDataManager._rotDict[_trackType + _rotationValue + "B" + i] = myRotB;
			}
			transform.position = resetTrackPos;
		}
	}

    /// <summary>
    /// Example: 12.3456 with 2 places becomes 1234.56, rounds to 1235, then divides back to 12.35.
    /// Mathf.Round sends exact halves to the even neighbour.
    /// </summary>
    float RoundToDecimal( float value, int decimalPlaces ) {
        float powerOfTen = Mathf.Pow( 10f, decimalPlaces );
        float roundedValue = Mathf.Round( value * powerOfTen ) / powerOfTen;

        return roundedValue; 
    }

    public void AttachLoadStation(Vector3 position) {
	}

    public void AttachUnloadStation(Vector3 position) {
	}

    /// <summary>
    /// Releases the neighbours' holder spots but leaves their link fields untouched. When
    /// scaffolding holds an active model, that model is destroyed instead of the track mesh.
    /// </summary>
    void OnDestroy() {
        if (transform.GetComponent<TrackIDHolder>() != null) {
            transform.GetComponent<TrackIDHolder>().DestroyBehavior();
        }
        SetFrontBackTransformHolders( false );
        
        if (_myScaffolding != null) {

            if (_myScaffolding._currentlyActiveModel == null) {
                if (_trackMesh != null) {
                    _trackMesh.DestroyMe();
                }                
            } else if (_myScaffolding != null && _myScaffolding._currentlyActiveModel != null) {
                _myScaffolding._currentlyActiveModel.DestroyMe();
            }
        } else if (_trackMesh != null) {
            _trackMesh.DestroyMe();
        } 
    }
}

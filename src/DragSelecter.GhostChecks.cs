using System.Collections.Generic;
using UnityEngine;

public partial class DragSelecter : MonoBehaviour
{
	/// <summary>
	/// Returns false only to block a join; every case not shown to conflict falls through to true,
	/// including missing components.
	/// </summary>
	private bool DetectCanConnectTracks (GameObject trackA, GameObject trackB, int trackType, Transform trackAConnectorTransform, Transform trackBConnectorTransform)
	{
		//the important STATIC pieces don't have a PlayerSelectionAndHover component on the ROOT
		//we have to go to the root to look at the PlayerSelectionAndHover component
		//but the important STATIC pieces are also dynamic tracks, so you can't test is the GameObject with the component Track or TruckPitStopTrackCollection has the opposite parent obj
		//no wait, we gotta go to the root for those too!
		//best option - test the tracks on the object itself AND its root (all nulls means a failure)

		if (trackA == null || trackB == null || trackAConnectorTransform == null || trackBConnectorTransform == null) {
			// Any missing object or connector counts as no conflict, so the join is allowed.
			return true;
		}

		// trackType 1 is train track, 2 is claw track, and any other value is handled as truck
		// track.
		if (trackType == 1) {
			//train track
			if (trackA.transform.root.GetComponent<Track> () == null || trackB.transform.root.GetComponent<Track> () == null) {
				return true;
			}

			if (!trackA.transform.root.GetComponent<Track> ().ShouldConnect (trackA.transform.root.GetComponent<Track> (), trackAConnectorTransform) || 
				!trackB.transform.root.GetComponent<Track> ().ShouldConnect (trackB.transform.root.GetComponent<Track> (), trackBConnectorTransform)) {
				return true;
			}

			//we need to do a train id check
			Dictionary<int, GameObject> trackAIdDict = trackA.transform.root.GetComponent<TrackIDHolder> ()._containedTrains;
			Dictionary<int, GameObject> trackBIdDict = trackB.transform.root.GetComponent<TrackIDHolder> ()._containedTrains;

			// The ID check runs only when both roots hold trains; if either dictionary is empty,
			// the pair is allowed.
			if (trackAIdDict.Count > 0 && trackBIdDict.Count > 0) {
				// Only the first key of A is compared: a match breaks out, a miss returns false.
				foreach (int idA in trackAIdDict.Keys) {
					if (!trackBIdDict.ContainsKey (idA)) {
						return false;
					} else {
						break;
					}
				}
			}

			return true;
		} else if (trackType == 2) {
			//claw track
			if (trackA.transform.root.GetComponent<ClawTrack> () == null || trackB.transform.root.GetComponent<ClawTrack> () == null) {
				return true;
			}

			if (!trackA.transform.root.GetComponent<ClawTrack> ().ShouldConnect (trackA.transform.root.GetComponent<ClawTrack> (), trackAConnectorTransform) || 
				!trackB.transform.root.GetComponent<ClawTrack> ().ShouldConnect (trackB.transform.root.GetComponent<ClawTrack> (), trackBConnectorTransform)) {
				return true;
			}

			//we need to do a train id check
			Dictionary<int, GameObject> trackAIdDict = trackA.transform.root.GetComponent<TrackIDHolder> ()._containedTrains;
			Dictionary<int, GameObject> trackBIdDict = trackB.transform.root.GetComponent<TrackIDHolder> ()._containedTrains;

			if (trackAIdDict.Count > 0 && trackBIdDict.Count > 0) {
				foreach (int idA in trackAIdDict.Keys) {
					if (!trackBIdDict.ContainsKey (idA)) {
						return false;
					} else {
						break;
					}
				}
			}

			return true;
		} else { //TruckTrack --> need to do 2 things - make sure the entrance that one connects to doesn't already have a path to the other entrance, and that you aren't trying to stick a tunnel entrance to a tunnel exit or vice versa
			//initial return false case - both will be null if it's not a tunnel entrance or exit
			bool badMatchingTruckTunnelType = false;
			int tunnelATypeCached = 0;
			int tunnelBTypeCached = 0;
			// Tunnel-exit roots are marked with 2 here, so the type lookups further down skip them
			// and keep this value.
			if (trackA.transform.root.GetComponent<PlayerSelectionAndHover> () != null && trackB.transform.root.GetComponent<PlayerSelectionAndHover> () != null) {
				if (trackA.transform.root.GetComponent<PlayerSelectionAndHover> ()._myObjectType == "TruckTunnelExit") {
					badMatchingTruckTunnelType = true;
					tunnelATypeCached = 2; //0 means unknown, 1 is entrance, 2 is exit
				}
				if (trackB.transform.root.GetComponent<PlayerSelectionAndHover> ()._myObjectType == "TruckTunnelExit") {
					badMatchingTruckTunnelType = true;
					tunnelBTypeCached = 2; //0 means unknown, 1 is entrance, 2 is exit
				}
			}

			// Once a tunnel exit is found, the type and ShouldConnect checks are skipped and only
			// the entrance/exit rules below apply.
			if (!badMatchingTruckTunnelType) {
				bool usedTruckTrackA = false;
				//second return false case - one doesn't even have track (pit stop with no track, only a collider)
				if (trackA.transform.root.GetComponent<Track> () == null || trackB.transform.root.GetComponent<Track> () == null) {
					//we have to turn off the crap that isn't a pit stop tracks, then test each
					if (trackA.transform.root.GetComponent<TruckPitStopTrackCollection> () == null && trackB.transform.root.GetComponent<TruckPitStopTrackCollection> () == null) {
						//if both don't have the pitstop component, then another piece in the list is not connectable...deny the whole list...this case shouldn't have to be checked because the DragTrackCursor component turns off selection of illegal pieces
						return true;
					}

					// From here, Track is read from the object itself rather than its root,
					// because a pit stop root has no Track of its own.
					if (trackA.transform.GetComponent<Track> () == null || trackB.transform.GetComponent<Track> () == null) {
						return true;
					}

					//if they are not the same type, return false
					usedTruckTrackA = true;
					if (trackA.GetComponent<Track> ()._trackTypeInt != trackB.transform.GetComponent<Track> ()._trackTypeInt) {
						return true;
					}

					if (!trackA.transform.GetComponent<Track> ().ShouldConnect (trackA.transform.GetComponent<Track> (), trackAConnectorTransform) || 
						!trackB.transform.GetComponent<Track> ().ShouldConnect (trackB.transform.GetComponent<Track> (), trackBConnectorTransform)) {
						return true;
					}
				} 

				//we know they are ALL truck track pieces
				if (!usedTruckTrackA) {
					//if they are not the same type, return false
					if (trackA.transform.root.GetComponent<Track> ()._trackTypeInt != trackB.transform.root.GetComponent<Track> ()._trackTypeInt) {
						return true;
					}

					if (!trackA.transform.root.GetComponent<Track> ().ShouldConnect (trackA.transform.root.GetComponent<Track> (), trackAConnectorTransform) || 
						!trackB.transform.root.GetComponent<Track> ().ShouldConnect (trackB.transform.root.GetComponent<Track> (), trackBConnectorTransform)) {
						return true;
					}
				}
			}

			//we don't have to deactivate the components that aren't truck tracks, we need them to tell us the entrance / exit status, but calc connectorOption manually (1 = entrance, 2 = exit, 0 = unknown, 3 = both)
			int tunnelType = tunnelATypeCached;
			int tunnelTypeNextPiece = tunnelBTypeCached;
			if (tunnelType == 0 && trackA != null && trackA.transform.GetComponent<Track> () != null) {
				tunnelType = trackA.transform.GetComponent<Track> ().ConnectedEntranceOrExitStart ();
			}
			if (tunnelTypeNextPiece == 0 && trackB != null && trackB.transform.GetComponent<Track> () != null) {
				tunnelTypeNextPiece = trackB.transform.GetComponent<Track> ().ConnectedEntranceOrExitStart ();
			}
			if (tunnelType == 3) {
				return true;
			}
			if (tunnelType == 0) {
				return true;
			}
			if (tunnelTypeNextPiece == 3) {
				return true;
			}
			if (tunnelTypeNextPiece == 0) {
				return true;
			}

			// Only two pieces with the same tunnel type need the passthrough ID check; mixed types
			// are allowed as they are.
			if (tunnelType == tunnelTypeNextPiece) {
				//detect path from entrance to exit or exit to entrance, instead of connector (if I detect connectors, there will be collisions where there are more ways than the connector I'm examining)
				HashSet<int> tunnelIDAPassthrough = new HashSet<int> ();
				HashSet<int> tunnelIDAKey = new HashSet<int> ();
				trackA.transform.GetComponent<Track> ().GetEntranceOrExitID (tunnelIDAPassthrough, tunnelIDAKey);

				// More than one passthrough ID on A refuses the join right away.
				if (tunnelIDAPassthrough.Count > 1) {
					//in this case, we only allow building connecting entrance to exit on other side of truck, if we build single truck tracks vertically
					return false;
				}

				HashSet<int> tunnelIDBPassthrough = new HashSet<int> ();
				// The key set is cleared and reused for B, since only the passthrough sets are
				// compared.
				tunnelIDAKey.Clear ();
				trackB.transform.GetComponent<Track> ().GetEntranceOrExitID (tunnelIDBPassthrough, tunnelIDAKey);

				// More than one passthrough ID on B also refuses the join, before path detection
				// can run over several trucks.
				if (tunnelIDBPassthrough.Count > 1) {
					//can't connect more than one truck -- will fail on path detection - put this here to avoid freezes
					return false;
				}

				//if we reach this point, return false for any ID of A that B doesn't share
				if (tunnelIDAPassthrough.Count > 0 && tunnelIDBPassthrough.Count > 0) {
					foreach (int idA in tunnelIDAPassthrough) {
						if (!tunnelIDBPassthrough.Contains (idA)) {
							return false;
						}
					}
				}

				return true;
			} else {
				return true;
			}
		}
	}
		
	/// <summary>
	/// Moves the preview to the mouse hit, colours it green or red, and stores the reason in
	/// _attemptBuildingErrorKey. An empty key means the spot is valid. On a click with an empty
	/// key, station ghosts switch on the chosen station of the claw track.
	/// </summary>
	private void DragSingleGhost (GameObject dragGhost, float gridSize,
		string ghostType, LayerMask collisionMask, LayerMask ghostHitMask,
		string relativePlacementType, string relativePlacementErrorMessage,
		bool mustBeBuiltOutside, bool mustBeBuiltInside)
	{
		if (dragGhost != null) {
			RaycastHit hit;
			Ray ray = _myCam.ScreenPointToRay (Input.mousePosition);
			GameObject transferStationGhostObj = null;
			ClawTrack parentClawTrackRef = null;
			int ghostIndex = 0;

			// If the raycast misses, the ghost keeps its last position and colour, and only the
			// funds check below runs.
			if (Physics.Raycast (ray, out hit, 10000, ghostHitMask)) {
				if (ghostType == "CarrierClawPickupStation") {
					//if the hit is the ground, we need to clamp it as normal - can chain decently

					if (hit.transform.name == "Ground") {
						dragGhost.transform.position = ConvertToNbyNGrid (hit.point, gridSize, gridSize);

						_cursorSetter._attemptBuildingErrorKey = "Must be built on a Carrier Claw Track";
						dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
					} else {
						parentClawTrackRef = hit.transform.GetComponent<ClawTrack> ();
						if (parentClawTrackRef != null) {
							// ghostIndex picks the slot for the click handler: 0 is back, 1 is
							// middle, and any other value is front.
							transferStationGhostObj = parentClawTrackRef.GetPickupStationClosestToPoint (hit.point, out ghostIndex);
							// An already active station means that slot is taken.
							if (transferStationGhostObj.gameObject.activeSelf) {
								_cursorSetter._attemptBuildingErrorKey = "Can't build here.";
								dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
							} else {
								// Casts down from the station slot. A conveyor hit under it makes
								// the spot invalid; no hit leaves it green.
								ray = new Ray (transferStationGhostObj.transform.position, Vector3.down);

								if (Physics.Raycast (ray, out hit, 100, _hitConveyorMask)) {
									_cursorSetter._attemptBuildingErrorKey = "Only connects to Load/Unload Stations.";
									dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
								} else {
									//carrier claw pickup station can connect to emergency unload claw pickups
									dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_greenGhostColor);
								}
							}
						} else {
							// No colour is set here, so the ghost keeps whatever colour it had
							// before.
							_cursorSetter._attemptBuildingErrorKey = "Must be built on a Carrier Claw Track";
						}
					}
				} else if (ghostType == "CarrierClawPutdownStation") {
					if (hit.transform.name == "Ground") {
						dragGhost.transform.position = ConvertToNbyNGrid (hit.point, gridSize, gridSize);

						_cursorSetter._attemptBuildingErrorKey = "Must be built on a Carrier Claw Track";
						dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
					} else {
						parentClawTrackRef = hit.transform.GetComponent<ClawTrack> ();
						if (parentClawTrackRef != null) {
							transferStationGhostObj = parentClawTrackRef.GetPutdownStationClosestToPoint (hit.point, out ghostIndex);

							if (transferStationGhostObj.gameObject.activeSelf) {
								_cursorSetter._attemptBuildingErrorKey = "Can't build here.";
								dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
							} else {
								ray = new Ray (transferStationGhostObj.transform.position, Vector3.down);

								if (Physics.Raycast (ray, out hit, 100, _hitConveyorMask)) {
									_cursorSetter._attemptBuildingErrorKey = "Only connects to Load/Unload Stations.";
									dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
								} else {
									dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_greenGhostColor);
								}
							}
						} else {
							_cursorSetter._attemptBuildingErrorKey = "Must be built on a Carrier Claw Track";
						}
					}
				} else {
					// An empty relativePlacementType means free placement snapped to the grid.
					// Otherwise the ghost must sit on a hit object whose placement type matches.
					if (relativePlacementType == string.Empty) {
						dragGhost.transform.position = ConvertToNbyNGrid (hit.point, gridSize, gridSize);

						bool makeGreen = EvaluateCanCreateGhost (dragGhost, ghostType, collisionMask, out _cursorSetter._attemptBuildingErrorKey);

						if (makeGreen) {
							dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_greenGhostColor);
						} else {
							dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
						}
					} else {
						GetRelativePlacementVector relativePlacementComponent = hit.transform.GetComponent<GetRelativePlacementVector> ();
						bool hitValid = false;

						if (relativePlacementComponent != null && relativePlacementComponent._relativePlacementType == relativePlacementType) {
							hitValid = true;					
							// The stored vector is local to the hit object, so the ghost follows
							// that object's position and rotation.
							dragGhost.transform.position = hit.transform.TransformPoint (relativePlacementComponent._relativePlacementVector);
							dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_greenGhostColor);
						}

						if (!hitValid) {
							// Off the ground, a bad hit leaves the ghost where it was and only
							// marks it red.
							if (hit.transform.name == "Ground") {
								dragGhost.transform.position = ConvertToNbyNGrid (hit.point, gridSize, gridSize);
							}
							_cursorSetter._attemptBuildingErrorKey = relativePlacementErrorMessage;
							dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
						}
					}

					//this is a test for placing things in the factory
					if (mustBeBuiltInside) {
						// Casts along the ghost's up axis. A hit on the ceiling mask means the
						// spot is inside the factory.
						ray = new Ray (dragGhost.transform.position, dragGhost.transform.up);
						if (!Physics.Raycast (ray, out hit, 10000, _factoryCeilingCastMask)) {
							_cursorSetter._attemptBuildingErrorKey = "Must be built inside.";
						}
					}

					if (mustBeBuiltOutside) {
						ray = new Ray (dragGhost.transform.position, dragGhost.transform.up);
						if (Physics.Raycast (ray, out hit, 10000, _factoryCeilingCastMask)) {
							_cursorSetter._attemptBuildingErrorKey = "Must be built outside.";
						}
					}
				}
			}
				
			// Runs even when the raycast misses, so cost can turn the ghost red whatever the
			// placement state.
			if (dragGhost.transform.GetComponent<GhostTrackInfo> ()._price > _playerMoney._money) {
				_cursorSetter._attemptBuildingErrorKey = "Insufficient funds.";
				dragGhost.GetComponent<GhostTrackInfo> ().TurnColor (_redGhostColor);
			}
			
			// Placement happens only with no error and while the camera is not orbiting. The
			// station branches rely on transferStationGhostObj and parentClawTrackRef being set,
			// which an empty error key implies for those types.
			if (Input.GetButtonDown ("Mouse 1")
				&& _cursorSetter._attemptBuildingErrorKey == string.Empty
				&& !Camera.main.transform.GetComponent<RtsCameraMouse> ()._orbitting) {
				if (ghostType == "CarrierClawPickupStation") {
					transferStationGhostObj.gameObject.SetActive (true);
					// Pickup stations set the unloading flag to true; putdown stations below set
					// it to false.
					if (ghostIndex == 0) {
						parentClawTrackRef._turnOnBackLoadStation = true;
						parentClawTrackRef._backIsUnloadingStation = true;
					} else if (ghostIndex == 1) {
						parentClawTrackRef._turnOnMiddleLoadStation = true;
						parentClawTrackRef._middleIsUnloadingStation = true;
					} else {
						parentClawTrackRef._turnOnFrontLoadStation = true;
						parentClawTrackRef._frontIsUnloadingStation = true;
					}
					// Runs after the slot flags are set, so the track rebuilds its stations from
					// the new state.
					parentClawTrackRef.CheckForLoadStation ();
				} else if (ghostType == "CarrierClawPutdownStation") {
					transferStationGhostObj.gameObject.SetActive (true);
					if (ghostIndex == 0) {
						parentClawTrackRef._turnOnBackLoadStation = true;
						parentClawTrackRef._backIsUnloadingStation = false;
					} else if (ghostIndex == 1) {
						parentClawTrackRef._turnOnMiddleLoadStation = true;
						parentClawTrackRef._middleIsUnloadingStation = false;
					} else {
						parentClawTrackRef._turnOnFrontLoadStation = true;
						parentClawTrackRef._frontIsUnloadingStation = false;
					}
					parentClawTrackRef.CheckForLoadStation ();
				}
			}
		}
	}

	private bool TunnelCanBuild ()
	{
		RaycastHit rockCubeHit;
		Ray ray = _myCam.ScreenPointToRay (Input.mousePosition);

		// Building is allowed only when the mouse ray hits an object on the rock mask that has a
		// Rock component.
		if (Physics.Raycast (ray, out rockCubeHit, 10000, _rockMask) && rockCubeHit.transform.GetComponent<Rock> () != null) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Returns true if the ghost may be placed. reportedError is empty on success, and unknown
	/// ghost types return false with an empty error.
	/// </summary>
	private bool EvaluateCanCreateGhost (GameObject dragGhost, string ghostType, LayerMask collisionMask, out string reportedError)
	{
		reportedError = string.Empty;
		string outputErrorString = string.Empty;

		string tempErrorString = string.Empty;
		string placeholderErrorString = string.Empty;
		int reportedErrorValue = 0;
		int placeholderErrorValue = 0;
		bool returnVal = false; //false if it hit something, true if nothing was hit
		switch (ghostType) {
		case "TransferTube": //vertical game supply transport tube
			// TestCollisionSingle returns true on a hit, so it is negated to mean the spot is
			// free.
			returnVal = !dragGhost.GetComponent<GhostTrackInfo> ().TestCollisionSingle (collisionMask, out outputErrorString, out reportedErrorValue);
			if (returnVal) {
				returnVal = dragGhost.GetComponent<GhostTrackInfo> ().TransferTubeOutputPortsValid (out outputErrorString, out reportedErrorValue);
			} else {
				// After a failure, the port check still runs so its error can replace the
				// collision error when it ranks higher. A higher value means a more important
				// message.
				dragGhost.GetComponent<GhostTrackInfo> ().TransferTubeOutputPortsValid (out placeholderErrorString, out placeholderErrorValue);
				// Only this comparison updates reportedErrorValue, so the input-port check below
				// is ranked against the higher of the first two.
				if (placeholderErrorValue > reportedErrorValue) {
					reportedErrorValue = placeholderErrorValue;
					outputErrorString = placeholderErrorString;
				}
			}

			if (returnVal) {
				returnVal = dragGhost.GetComponent<GhostTrackInfo> ().TransferTubeInputPortsValid (out outputErrorString, out reportedErrorValue);
			} else {
				dragGhost.GetComponent<GhostTrackInfo> ().TransferTubeInputPortsValid (out placeholderErrorString, out placeholderErrorValue);
				if (placeholderErrorValue > reportedErrorValue) {
					outputErrorString = placeholderErrorString;
				}
			}

			reportedError = outputErrorString;
			return returnVal;
		case "TransferClaw": //vertical transfer claw
			returnVal = !dragGhost.GetComponent<GhostTrackInfo> ().TestCollisionSingle (collisionMask, out outputErrorString, out reportedErrorValue);
			if (returnVal) {
				returnVal = dragGhost.GetComponent<GhostTrackInfo> ().TestTransferClawConveyorAreasValid (out outputErrorString, out reportedErrorValue);
			} else {
				// Runs only to rank its error against the collision error; its result is ignored.
				dragGhost.GetComponent<GhostTrackInfo> ().TestTransferClawConveyorAreasValid (out placeholderErrorString, out placeholderErrorValue);

				if (placeholderErrorValue > reportedErrorValue) {
					outputErrorString = placeholderErrorString;
				}
			}

			reportedError = outputErrorString;
			return returnVal;
		case "TruckTunnelEntrance": //truck tunnel doesn't need to connect to anything necessarily
			if (!TunnelCanBuild ()) {
				reportedError = "Must be built on a rock.";
				return false;
			}

			// The collision error text is dropped in favour of a generic message.
			if (dragGhost.GetComponent<GhostTrackInfo> ().TestCollisionSingle (collisionMask, out tempErrorString, out reportedErrorValue)) {
				reportedError = "Can't build here.";
				return false;
			} else {
				return true;
			}
		case "TruckTunnelExit":
			if (!TunnelCanBuild ()) {
				reportedError = "Must be built on a rock.";
				return false;
			}

			if (dragGhost.GetComponent<GhostTrackInfo> ().TestCollisionSingle (collisionMask, out tempErrorString, out reportedErrorValue)) {
				reportedError = "Can't build here.";
				return false;
			} else {
				return true;
			}
		case "TrainTunnelEntrance": //train tunnel doesn't need to connect to anything necessarily
			if (!TunnelCanBuild ()) {
				reportedError = "Must be built on a rock.";
				return false;
			}

			if (dragGhost.GetComponent<GhostTrackInfo> ().TestCollisionSingle (collisionMask, out tempErrorString, out reportedErrorValue)) {
				reportedError = "Can't build here.";
				return false;
			} else {
				return true;
			}
		case "TrainTunnelExit":
			if (!TunnelCanBuild ()) {
				reportedError = "Must be built on a rock.";
				return false;
			}

			if (dragGhost.GetComponent<GhostTrackInfo> ().TestCollisionSingle (collisionMask, out tempErrorString, out reportedErrorValue)) {
				reportedError = "Can't build here.";
				return false;
			} else {
				return true;
			}
		case "RobotBay": //robot bay
			// The drone bay cap is checked before collision, so the cap message wins when both
			// fail.
			if (!transform.GetComponent<RobotSupplyCapManager> ().CanBuildMoreRobotBays ()) {
				reportedError = "Maximum drone bays reached.";
				return false;
			}

			if (dragGhost.GetComponent<GhostTrackInfo> ().TestCollisionSingle (collisionMask, out tempErrorString, out reportedErrorValue)) {
				reportedError = "Can't build here.";
				return false;
			} else {
				return true;
			}
		case "Robot":
			if (!transform.GetComponent<RobotSupplyCapManager> ().CanBuildMoreRobot()) {
				reportedError = "Not enough powered Drone Bays.";
				return false;
			}

			if (dragGhost.GetComponent<GhostTrackInfo> ().TestCollisionSingle (collisionMask, out tempErrorString, out reportedErrorValue)) {
				reportedError = "Can't build here.";
				return false;
			} else {
				return true;
			}
		default:
			return false;
		}
	}

	private bool EvaluateCanCreateTransferTube ()
	{
		return true;
	}

	/// <summary>
	/// Switches off any active piece whose rounded position is already held by an earlier piece, so
	/// the first piece in list order keeps a cell. Returns the kept piece farthest from firstGhost,
	/// or null if no other piece is kept.
	/// </summary>
	private GameObject DeactivateOverlappingPieces (List<List<GameObject>> listOfListOfPieces, GameObject firstGhost)
	{
		//so here we store int values instead of vector3
		Dictionary<IntCoordinates3, GameObject> sweepTimeOccupationDebugDict = new Dictionary<IntCoordinates3, GameObject> ();
		Dictionary<int, GameObject> sweepTimeGhostDict = new Dictionary<int, GameObject> ();
		IntCoordinates3 intVectorSweepTime;
		intVectorSweepTime = new IntCoordinates3 ();
		float maxDistance = -1;
		GameObject lastTransformToNewDirectionCalc = null;

		//turn off initially, turn off next iteration if already on
		foreach (List<GameObject> smallList in listOfListOfPieces) {
			if (smallList != null) {
				foreach (GameObject piece in smallList) {
					if (piece != null && piece.gameObject.activeSelf) {
						intVectorSweepTime = CreateIntCoordinates3FromVector (piece.transform.position);
						// Positions are turned into integer coordinates so pieces that sit at
						// almost the same spot share one key.
						if (!sweepTimeOccupationDebugDict.ContainsKey (intVectorSweepTime)) {
							sweepTimeOccupationDebugDict.Add (intVectorSweepTime, piece);
							sweepTimeGhostDict.Add (piece.transform.GetInstanceID (), piece);
							// firstGhost is left out of the distance search, so it is never
							// returned as the farthest piece.
							if (piece.transform.GetInstanceID () != firstGhost.transform.GetInstanceID ()) {
								float distance = Vector3.Distance (piece.transform.position, firstGhost.transform.position);
								if (distance > maxDistance) {
									maxDistance = distance;
									lastTransformToNewDirectionCalc = piece;
								}
							}
						} else if (!sweepTimeGhostDict.ContainsKey (piece.transform.GetInstanceID ())) {
							//also tests the corners nicely - vectors for central dot product at the corners will counter each other due to opposite directions
							piece.gameObject.SetActive (false);
						}
					}
				}
			}
		}

		return lastTransformToNewDirectionCalc;
	}

	/// <summary>
	/// Picks the rotation value 0 to 3 whose reference rotation is nearest to lastPieceRotation. On
	/// a tie, the earlier candidate wins because the comparison is strict.
	/// </summary>
	private int GetNewMineCartTrackRotationValueFromRotationLastPiece (Quaternion lastPieceRotation, GameObject firstGhost)
	{
		//fix problem when last piece is in a weird rotation - like if straight track looks sideways
		int trackRotationType = 0;

		// Exchange ghosts only test two straight references, giving 0 or 3.
		if (firstGhost.GetComponent<GhostTrackInfo> ()._exchangeGhost != null) {
			float bestAngleMatch = 999999f;
			float angle = Quaternion.Angle (lastPieceRotation, _upDownRotationStraightTrack);

			if (angle < bestAngleMatch) {
				bestAngleMatch = angle;
				trackRotationType = 0;
			}

			angle = Quaternion.Angle (lastPieceRotation, _leftRightRotationStraightTrack);
			if (angle < bestAngleMatch) {
				bestAngleMatch = angle;
				trackRotationType = 3;
			}
		} else {
			// Right-turn ghosts map the same four references to values shifted by one from the
			// other cases. For example, the plain left-right reference gives 0 here and 1 in the
			// other branches.
			if (firstGhost.transform.GetComponent<GhostTrackInfo> ()._isConveyorTurnRightGhost) {
				float bestAngleMatch = 999999f;
				float angle = Quaternion.Angle (lastPieceRotation, _upDownRotationStraightTrack);

				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 3;
				}

				angle = Quaternion.Angle (lastPieceRotation, _leftRightRotationStraightTrackFlip);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 2;
				}

				angle = Quaternion.Angle (lastPieceRotation, _upDownRotationStraightTrackFlip);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 1;
				}

				angle = Quaternion.Angle (lastPieceRotation, _leftRightRotationStraightTrack);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 0;
				}
			} else if (firstGhost.transform.GetComponent<GhostTrackInfo> ()._isConveyorTurnLeftGhost) {
				float bestAngleMatch = 999999f;
				float angle = Quaternion.Angle (lastPieceRotation, _upDownRotationStraightTrack);

				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 0;
				}

				angle = Quaternion.Angle (lastPieceRotation, _leftRightRotationStraightTrackFlip);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 3;
				}

				angle = Quaternion.Angle (lastPieceRotation, _upDownRotationStraightTrackFlip);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 2;
				}

				angle = Quaternion.Angle (lastPieceRotation, _leftRightRotationStraightTrack);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 1;
				}
			} else {
				float bestAngleMatch = 999999f;
				float angle = Quaternion.Angle (lastPieceRotation, _upDownRotationStraightTrack);

				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 0;
				}

				angle = Quaternion.Angle (lastPieceRotation, _leftRightRotationStraightTrackFlip);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 3;
				}

				angle = Quaternion.Angle (lastPieceRotation, _upDownRotationStraightTrackFlip);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 2;
				}

				angle = Quaternion.Angle (lastPieceRotation, _leftRightRotationStraightTrack);
				if (angle < bestAngleMatch) {
					bestAngleMatch = angle;
					trackRotationType = 1;
				}
			}
		}
		return trackRotationType;
	}

	public void SetNewTurnValueFromFurthestPiece (GameObject furthestPiece, GameObject firstGhost)
	{	
		if (furthestPiece != null) {
			// For turns, the last piece's own rotation is not used; one of its two arrow markers
			// decides instead.
			if (furthestPiece.GetComponent<GhostTrackInfo> ()._isTurn) {
				
				//backArrowStandinTransform and frontArrowStandinTransform - if both rotations are the same, choose the one that is closest to the original drag start (either A or B - to avoid splitting the distance mishaps in case the pivot is right in the middle of two straights) - else, choose one based on the one closest to the original drag start point - fixes choosing the wrong rotation to finish up the last sub-10 dist piece
				float dist = Vector3.Distance (furthestPiece.GetComponent<GhostTrackInfo> ()._frontArrowStandin.transform.position, _mcDragA);
				float dist2 = Vector3.Distance (furthestPiece.GetComponent<GhostTrackInfo> ()._backArrowStandin.transform.position, _mcDragA);

				// Distances within 0.01 of each other count as equal. This avoids flipping between
				// arrows when the pivot sits midway between the drag points.
				if (Mathf.Abs (dist2 - dist) > 0.01f) {
					// When the distances differ, the arrow farther from drag start A supplies the
					// rotation.
					if (dist > dist2) {
						_trackRotationValue = GetNewMineCartTrackRotationValueFromRotationLastPiece (furthestPiece.GetComponent<GhostTrackInfo> ()._frontArrowStandin.transform.rotation, firstGhost);
					} else {
						_trackRotationValue = GetNewMineCartTrackRotationValueFromRotationLastPiece (furthestPiece.GetComponent<GhostTrackInfo> ()._backArrowStandin.transform.rotation, firstGhost);
					}
				} else {
					// On a tie, the arrow nearer to drag end B supplies the rotation.
					if (Vector3.Distance (furthestPiece.GetComponent<GhostTrackInfo> ()._frontArrowStandin.transform.position, _mcDragB) <
						Vector3.Distance (furthestPiece.GetComponent<GhostTrackInfo> ()._backArrowStandin.transform.position, _mcDragB)) {
						_trackRotationValue = GetNewMineCartTrackRotationValueFromRotationLastPiece (furthestPiece.GetComponent<GhostTrackInfo> ()._frontArrowStandin.transform.rotation, firstGhost);
					} else {
						_trackRotationValue = GetNewMineCartTrackRotationValueFromRotationLastPiece (furthestPiece.GetComponent<GhostTrackInfo> ()._backArrowStandin.transform.rotation, firstGhost);
					}
				}
			} else {
				_trackRotationValue = GetNewMineCartTrackRotationValueFromRotationLastPiece (furthestPiece.transform.rotation, firstGhost);
			}
		}
	}

	/// <summary>
	/// Clears all four crossing flags on every ghost. Null pieces and pieces without GhostTrackInfo
	/// are skipped, but the inner lists must not be null.
	/// </summary>
	public void TurnOffAllCrossRoadStatus (List<List<GameObject>> listOfGhostLists)
	{

		foreach (List<GameObject> smallList in listOfGhostLists) {
			foreach (GameObject piece in smallList) {
				if (piece != null) {
					GhostTrackInfo pieceInfo = piece.transform.GetComponent<GhostTrackInfo> ();
					if (pieceInfo != null) {
						pieceInfo._isTrainCrossedByTrainGhost = false;
						pieceInfo._isTrainCrossedByTruckGhost = false;
						pieceInfo._isTruckCrossedByTrainGhost = false;
						pieceInfo._isTruckCrossedByTruckGhost = false;
					}
				}
			}
		}
	}
}

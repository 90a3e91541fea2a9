/*
 * Turns the player's previewed ghost pieces into real instantiated track objects in one pass and
 * charges for them. CreateRealTrackGOsFromGhosts resets the purchase total and success flag, plays
 * a build or refusal sound, and then walks the ghosts in a fixed order: origin, turn, up/down,
 * half-pipe, single up/down, left/right, single left/right. Each active ghost, when _redGhosts is
 * false, adds its price, is replaced by an instance whose track component is flagged player made,
 * and is handed to ManipulateDictPlayerSpawnTrainMeshes. That call fills three local dictionaries,
 * which are then used to add the new meshes to mesh combiners and to regenerate any combiner left
 * over. A helper also scales a Vector3 into integer tenths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public partial class DragSelecter : MonoBehaviour {
	/// <summary>
	/// Preconditions: every ghost in the lists is non-null and carries GhostTrackInfo, every
	/// spawned instance carries TrackForwardBackwardTransformHolder and TrainMeshReference, and
	/// Camera.main has CameraOrientedSoundEffects; otherwise GetComponent yields null and a
	/// NullReferenceException stops the build partway. When _redGhosts is true nothing is built or
	/// destroyed, every non-null ghost is only deactivated, and _trackPurchaseAmount stays 0. A
	/// trackType outside 1 to 7 still spawns and registers pieces but flags no component as player
	/// made.
	/// </summary>
	private void CreateRealTrackGOsFromGhosts(List<GameObject> upDownList, List<GameObject> leftRightList, GameObject originGhost, GameObject turnGhost, GameObject straightPrefabReference, GameObject singleStraightPrefabReference, GameObject turnPrefabReference, bool checksForTrackCeiling, bool checksForFactoryCeiling, int trackType, List<GameObject> singleUpDownList, List<GameObject> singleLeftRightList, List<GameObject> destroyTracks, GameObject halfPipePrefabReference = null, List<GameObject> halfPipeList = null)
	{
		// Both outputs are reset first so callers read only this call's result: the total becomes
		// the sum of prices of the ghosts actually built, and the flag turns true once at least
		// one ghost is built.
		_trackPurchaseAmount = 0;
		_successfullyCreatedGhosts = false;
		// Existing tracks are removed only on a valid placement; a red placement leaves them
		// untouched. Object.Destroy takes effect at the end of the frame, so the old objects still
		// exist while the new ones below are registered.
		if (destroyTracks != null && !_redGhosts)
		{
			foreach (GameObject destroyTrack in destroyTracks)
			{
				UnityEngine.Object.Destroy(destroyTrack);
			}
		}
		// The build clip plays whenever _redGhosts is false, even if every ghost turns out to be
		// inactive and nothing is built.
		if (!_redGhosts)
		{
			Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayBuildClip(1);
		}
		else
		{
			Camera.main.transform.GetComponent<CameraOrientedSoundEffects>().PlayCantDoClip();
		}
		// These three maps are filled only through ManipulateDictPlayerSpawnTrainMeshes during the
		// passes below and are consumed by the batching step at the end of the method. Every key
		// in dictPlayerToSpawn must also be present in dictPlayerStaticNetworks, because the final
		// loop indexes that map directly.
		Dictionary<int, StaticMeshCombineMaster> dictPlayerStaticNetworks = new Dictionary<int, StaticMeshCombineMaster>();
		Dictionary<int, List<TrainMesh>> dictPlayerToSpawn = new Dictionary<int, List<TrainMesh>>();
		Dictionary<int, StaticMeshCombine> dictPotentialExistingPlayerStaticTracks = new Dictionary<int, StaticMeshCombine>();
		// Read once, so every load station created by this call gets the same _creationIDTime
		// string; Time.time is seconds since the game started, formatted as a float.
		string systemTimeString = Time.time.ToString();
		if (originGhost != null)
		{
			// An inactive ghost, or any ghost while the placement is red, skips to the else branch
			// and is just hidden.
			if (originGhost.gameObject.activeSelf && !_redGhosts)
			{
				// Prices accumulate across all passes; for example, an origin ghost priced 5 plus
				// two active up/down ghosts priced 2 and one inactive one gives a total of 9.
				_trackPurchaseAmount += originGhost.transform.GetComponent<GhostTrackInfo>()._price;
				_successfullyCreatedGhosts = true;
				GameObject gameObject;
				// The truck-crossing flags are tested before the train-crossing flags, so a ghost
				// carrying both kinds spawns the _crossedByTruckPrefabReference prefab. Without
				// any crossing flag the ghost's own _prefabReference is used.
				if (originGhost.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTruckGhost || originGhost.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTruckGhost)
				{
					gameObject = UnityEngine.Object.Instantiate(originGhost.GetComponent<GhostTrackInfo>()._crossedByTruckPrefabReference, originGhost.transform.position, originGhost.transform.rotation);
				}
				else if (originGhost.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTrainGhost || originGhost.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTrainGhost)
				{
					gameObject = UnityEngine.Object.Instantiate(originGhost.GetComponent<GhostTrackInfo>()._crossedByTrainPrefabReference, originGhost.transform.position, originGhost.transform.rotation);
				}
				else
				{
					gameObject = UnityEngine.Object.Instantiate(originGhost.GetComponent<GhostTrackInfo>()._prefabReference, originGhost.transform.position, originGhost.transform.rotation);
				}
				// The ghost is hidden only after its transform has been copied into the new
				// instance, so the preview does not stay visible next to the real piece.
				originGhost.gameObject.SetActive(false);
				// The build level is the world height rounded by Mathf.RoundToInt, which rounds
				// halves to even: y = 2.6 gives 3, and y = 2.5 gives 2.
				gameObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(gameObject.transform.position.y);
				// trackType 1, 6 and 7 share the _mineCartTrack handling; each later branch picks
				// a different component from TrainMeshReference.
				if (trackType == 1 || trackType == 6 || trackType == 7)
				{
					gameObject.transform.GetComponent<TrainMeshReference>()._mineCartTrack._playerMade = true;
					gameObject.transform.GetComponent<TrainMeshReference>()._mineCartTrack.CheckForTrackUpdateInvoke();
					// A pit-stop ghost also carries _truckPitStopAdditionalTrack, which gets the
					// same player-made flag and update call as the main track.
					if (originGhost.transform.GetComponent<GhostTrackInfo>()._isTruckPitStop)
					{
						gameObject.transform.GetComponent<TrainMeshReference>()._truckPitStopAdditionalTrack._playerMade = true;
						gameObject.transform.GetComponent<TrainMeshReference>()._truckPitStopAdditionalTrack.CheckForTrackUpdateInvoke();
					}
					// When _mineCartTrack has an _xRoad, that component is also flagged player
					// made and updated, whether or not it sits on the same transform.
					if (gameObject.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad != null)
					{
						gameObject.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad._playerMade = true;
						gameObject.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.CheckForTrackUpdateInvoke();
						// Only when _xRoad lives on a different transform than _mineCartTrack is
						// its GameObject registered separately, before the main instance. When
						// they share a transform, the single registration at the end of this
						// branch covers both.
						if (gameObject.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.transform.GetInstanceID() != gameObject.transform.GetComponent<TrainMeshReference>()._mineCartTrack.transform.GetInstanceID())
						{
							gameObject.gameObject.SetActive(true);
							ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.gameObject, checksForTrackCeiling, checksForFactoryCeiling);
						}
					}
				}
				else if (trackType == 2)
				{
					gameObject.transform.GetComponent<TrainMeshReference>()._clawTrack._playerMade = true;
					gameObject.transform.GetComponent<TrainMeshReference>()._clawTrack.CheckForTrackUpdateInvoke();
				}
				else if (trackType == 3)
				{
					// trackType 3 and 4 only set _playerMade; unlike types 1, 2, 6 and 7, no
					// CheckForTrackUpdateInvoke call follows.
					gameObject.transform.GetComponent<TrainMeshReference>()._waterPipe._playerMade = true;
				}
				else if (trackType == 4)
				{
					gameObject.transform.GetComponent<TrainMeshReference>()._conveyor._playerMade = true;
				}
				else if (trackType == 5)
				{
					// trackType 5 also stamps the batch time string, so load stations from one
					// placement can be told apart from those of another call.
					gameObject.transform.GetComponent<TrainMeshReference>()._loadStation._playerMade = true;
					gameObject.transform.GetComponent<TrainMeshReference>()._loadStation._creationIDTime = systemTimeString;
				}
				// The instance is made active before it is registered, so
				// ManipulateDictPlayerSpawnTrainMeshes always receives an active object.
				gameObject.gameObject.SetActive(true);
				ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject, checksForTrackCeiling, checksForFactoryCeiling);
			}
			else
			{
				// After this method, every non-null ghost passed in is inactive, whether or not it
				// was built.
				originGhost.gameObject.SetActive(false);
			}
		}
		// The turn piece always spawns turnPrefabReference; unlike the other passes it checks no
		// crossing flags and has no pit-stop or _xRoad handling.
		if (turnGhost != null)
		{
			if (turnGhost.gameObject.activeSelf && !_redGhosts)
			{
				_trackPurchaseAmount += turnGhost.transform.GetComponent<GhostTrackInfo>()._price;
				_successfullyCreatedGhosts = true;
				GameObject gameObject2 = UnityEngine.Object.Instantiate(turnPrefabReference, turnGhost.transform.position, turnGhost.transform.rotation);
				turnGhost.gameObject.SetActive(false);
				gameObject2.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(gameObject2.transform.position.y);
				if (trackType == 1 || trackType == 6 || trackType == 7)
				{
					gameObject2.transform.GetComponent<TrainMeshReference>()._mineCartTrack._playerMade = true;
					gameObject2.transform.GetComponent<TrainMeshReference>()._mineCartTrack.CheckForTrackUpdateInvoke();
				}
				else if (trackType == 2)
				{
					gameObject2.transform.GetComponent<TrainMeshReference>()._clawTrack._playerMade = true;
					gameObject2.transform.GetComponent<TrainMeshReference>()._clawTrack.CheckForTrackUpdateInvoke();
				}
				else if (trackType == 3)
				{
					gameObject2.transform.GetComponent<TrainMeshReference>()._waterPipe._playerMade = true;
				}
				else if (trackType == 4)
				{
					gameObject2.transform.GetComponent<TrainMeshReference>()._conveyor._playerMade = true;
				}
				else if (trackType == 5)
				{
					gameObject2.transform.GetComponent<TrainMeshReference>()._loadStation._playerMade = true;
					gameObject2.transform.GetComponent<TrainMeshReference>()._loadStation._creationIDTime = systemTimeString;
				}
				gameObject2.gameObject.SetActive(true);
				ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject2, checksForTrackCeiling, checksForFactoryCeiling);
			}
			else
			{
				turnGhost.gameObject.SetActive(false);
			}
		}
		// Up/down ghosts fall back to the shared straightPrefabReference argument rather than the
		// ghost's own _prefabReference when no crossing flag is set. Apart from that, each element
		// goes through the same steps as the origin ghost.
		if (upDownList != null)
		{
			foreach (GameObject upDown in upDownList)
			{
				if (upDown.gameObject.activeSelf && !_redGhosts)
				{
					_trackPurchaseAmount += upDown.transform.GetComponent<GhostTrackInfo>()._price;
					_successfullyCreatedGhosts = true;
					GameObject gameObject3;
					if (upDown.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTruckGhost || upDown.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTruckGhost)
					{
						gameObject3 = UnityEngine.Object.Instantiate(upDown.GetComponent<GhostTrackInfo>()._crossedByTruckPrefabReference, upDown.transform.position, upDown.transform.rotation);
					}
					else if (upDown.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTrainGhost || upDown.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTrainGhost)
					{
						gameObject3 = UnityEngine.Object.Instantiate(upDown.GetComponent<GhostTrackInfo>()._crossedByTrainPrefabReference, upDown.transform.position, upDown.transform.rotation);
					}
					else
					{
						gameObject3 = UnityEngine.Object.Instantiate(straightPrefabReference, upDown.transform.position, upDown.transform.rotation);
					}
					upDown.gameObject.SetActive(false);
					gameObject3.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(gameObject3.transform.position.y);
					if (trackType == 1 || trackType == 6 || trackType == 7)
					{
						gameObject3.transform.GetComponent<TrainMeshReference>()._mineCartTrack._playerMade = true;
						gameObject3.transform.GetComponent<TrainMeshReference>()._mineCartTrack.CheckForTrackUpdateInvoke();
						if (gameObject3.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad != null)
						{
							gameObject3.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad._playerMade = true;
							gameObject3.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.CheckForTrackUpdateInvoke();
							if (gameObject3.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.transform.GetInstanceID() != gameObject3.transform.GetComponent<TrainMeshReference>()._mineCartTrack.transform.GetInstanceID())
							{
								gameObject3.gameObject.SetActive(true);
								ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject3.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.gameObject, checksForTrackCeiling, checksForFactoryCeiling);
							}
						}
					}
					else if (trackType == 2)
					{
						gameObject3.transform.GetComponent<TrainMeshReference>()._clawTrack._playerMade = true;
						gameObject3.transform.GetComponent<TrainMeshReference>()._clawTrack.CheckForTrackUpdateInvoke();
					}
					else if (trackType == 3)
					{
						gameObject3.transform.GetComponent<TrainMeshReference>()._waterPipe._playerMade = true;
					}
					else if (trackType == 4)
					{
						gameObject3.transform.GetComponent<TrainMeshReference>()._conveyor._playerMade = true;
					}
					else if (trackType == 5)
					{
						gameObject3.transform.GetComponent<TrainMeshReference>()._loadStation._playerMade = true;
						gameObject3.transform.GetComponent<TrainMeshReference>()._loadStation._creationIDTime = systemTimeString;
					}
					gameObject3.gameObject.SetActive(true);
					ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject3, checksForTrackCeiling, checksForFactoryCeiling);
				}
				else
				{
					upDown.gameObject.SetActive(false);
				}
			}
		}
		// halfPipeList and halfPipePrefabReference default to null. If the list has any active
		// ghost and the placement is not red, a prefab must be supplied, because Instantiate
		// throws on a null original. Half-pipes use the fixed prefab with no crossing checks.
		if (halfPipeList != null)
		{
			foreach (GameObject halfPipe in halfPipeList)
			{
				if (halfPipe.gameObject.activeSelf && !_redGhosts)
				{
					_trackPurchaseAmount += halfPipe.transform.GetComponent<GhostTrackInfo>()._price;
					_successfullyCreatedGhosts = true;
					GameObject gameObject4 = UnityEngine.Object.Instantiate(halfPipePrefabReference, halfPipe.transform.position, halfPipe.transform.rotation);
					halfPipe.gameObject.SetActive(false);
					gameObject4.gameObject.SetActive(true);
					gameObject4.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(gameObject4.transform.position.y);
					if (trackType == 1 || trackType == 6 || trackType == 7)
					{
						gameObject4.transform.GetComponent<TrainMeshReference>()._mineCartTrack._playerMade = true;
						gameObject4.transform.GetComponent<TrainMeshReference>()._mineCartTrack.CheckForTrackUpdateInvoke();
					}
					else if (trackType == 2)
					{
						gameObject4.transform.GetComponent<TrainMeshReference>()._clawTrack._playerMade = true;
						gameObject4.transform.GetComponent<TrainMeshReference>()._clawTrack.CheckForTrackUpdateInvoke();
					}
					else if (trackType == 3)
					{
						gameObject4.transform.GetComponent<TrainMeshReference>()._waterPipe._playerMade = true;
					}
					else if (trackType == 4)
					{
						gameObject4.transform.GetComponent<TrainMeshReference>()._conveyor._playerMade = true;
					}
					else if (trackType == 5)
					{
						gameObject4.transform.GetComponent<TrainMeshReference>()._loadStation._playerMade = true;
						gameObject4.transform.GetComponent<TrainMeshReference>()._loadStation._creationIDTime = systemTimeString;
					}
					gameObject4.gameObject.SetActive(true);
					ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject4, checksForTrackCeiling, checksForFactoryCeiling);
				}
				else
				{
					halfPipe.gameObject.SetActive(false);
				}
			}
		}
		// Single up/down ghosts choose their prefab like the origin ghost, using the ghost's own
		// _prefabReference when no crossing flag is set.
		if (singleUpDownList != null)
		{
			foreach (GameObject singleUpDown in singleUpDownList)
			{
				if (singleUpDown.gameObject.activeSelf && !_redGhosts)
				{
					_trackPurchaseAmount += singleUpDown.transform.GetComponent<GhostTrackInfo>()._price;
					_successfullyCreatedGhosts = true;
					GameObject gameObject5;
					if (singleUpDown.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTruckGhost || singleUpDown.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTruckGhost)
					{
						gameObject5 = UnityEngine.Object.Instantiate(singleUpDown.GetComponent<GhostTrackInfo>()._crossedByTruckPrefabReference, singleUpDown.transform.position, singleUpDown.transform.rotation);
					}
					else if (singleUpDown.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTrainGhost || singleUpDown.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTrainGhost)
					{
						gameObject5 = UnityEngine.Object.Instantiate(singleUpDown.GetComponent<GhostTrackInfo>()._crossedByTrainPrefabReference, singleUpDown.transform.position, singleUpDown.transform.rotation);
					}
					else
					{
						gameObject5 = UnityEngine.Object.Instantiate(singleUpDown.GetComponent<GhostTrackInfo>()._prefabReference, singleUpDown.transform.position, singleUpDown.transform.rotation);
					}
					singleUpDown.gameObject.SetActive(false);
					gameObject5.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(gameObject5.transform.position.y);
					if (trackType == 1 || trackType == 6 || trackType == 7)
					{
						gameObject5.transform.GetComponent<TrainMeshReference>()._mineCartTrack._playerMade = true;
						gameObject5.transform.GetComponent<TrainMeshReference>()._mineCartTrack.CheckForTrackUpdateInvoke();
						if (gameObject5.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad != null)
						{
							gameObject5.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad._playerMade = true;
							gameObject5.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.CheckForTrackUpdateInvoke();
							if (gameObject5.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.transform.GetInstanceID() != gameObject5.transform.GetComponent<TrainMeshReference>()._mineCartTrack.transform.GetInstanceID())
							{
								gameObject5.gameObject.SetActive(true);
								ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject5.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.gameObject, checksForTrackCeiling, checksForFactoryCeiling);
							}
						}
					}
					else if (trackType == 2)
					{
						gameObject5.transform.GetComponent<TrainMeshReference>()._clawTrack._playerMade = true;
						gameObject5.transform.GetComponent<TrainMeshReference>()._clawTrack.CheckForTrackUpdateInvoke();
					}
					else if (trackType == 3)
					{
						gameObject5.transform.GetComponent<TrainMeshReference>()._waterPipe._playerMade = true;
					}
					else if (trackType == 4)
					{
						gameObject5.transform.GetComponent<TrainMeshReference>()._conveyor._playerMade = true;
					}
					else if (trackType == 5)
					{
						gameObject5.transform.GetComponent<TrainMeshReference>()._loadStation._playerMade = true;
						gameObject5.transform.GetComponent<TrainMeshReference>()._loadStation._creationIDTime = systemTimeString;
					}
					gameObject5.gameObject.SetActive(true);
					ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject5, checksForTrackCeiling, checksForFactoryCeiling);
				}
				else
				{
					singleUpDown.gameObject.SetActive(false);
				}
			}
		}
		// Left/right ghosts mirror the up/down pass, including the fallback to
		// straightPrefabReference.
		if (leftRightList != null)
		{
			foreach (GameObject leftRight in leftRightList)
			{
				if (leftRight.gameObject.activeSelf && !_redGhosts)
				{
					_trackPurchaseAmount += leftRight.transform.GetComponent<GhostTrackInfo>()._price;
					_successfullyCreatedGhosts = true;
					GameObject gameObject6;
					if (leftRight.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTruckGhost || leftRight.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTruckGhost)
					{
						gameObject6 = UnityEngine.Object.Instantiate(leftRight.GetComponent<GhostTrackInfo>()._crossedByTruckPrefabReference, leftRight.transform.position, leftRight.transform.rotation);
					}
					else if (leftRight.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTrainGhost || leftRight.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTrainGhost)
					{
						gameObject6 = UnityEngine.Object.Instantiate(leftRight.GetComponent<GhostTrackInfo>()._crossedByTrainPrefabReference, leftRight.transform.position, leftRight.transform.rotation);
					}
					else
					{
						gameObject6 = UnityEngine.Object.Instantiate(straightPrefabReference, leftRight.transform.position, leftRight.transform.rotation);
					}
					leftRight.gameObject.SetActive(false);
					gameObject6.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(gameObject6.transform.position.y);
					if (trackType == 1 || trackType == 6 || trackType == 7)
					{
						gameObject6.transform.GetComponent<TrainMeshReference>()._mineCartTrack._playerMade = true;
						gameObject6.transform.GetComponent<TrainMeshReference>()._mineCartTrack.CheckForTrackUpdateInvoke();
						if (gameObject6.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad != null)
						{
							gameObject6.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad._playerMade = true;
							gameObject6.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.CheckForTrackUpdateInvoke();
							if (gameObject6.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.transform.GetInstanceID() != gameObject6.transform.GetComponent<TrainMeshReference>()._mineCartTrack.transform.GetInstanceID())
							{
								gameObject6.gameObject.SetActive(true);
								ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject6.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.gameObject, checksForTrackCeiling, checksForFactoryCeiling);
							}
						}
					}
					else if (trackType == 2)
					{
						gameObject6.transform.GetComponent<TrainMeshReference>()._clawTrack._playerMade = true;
						gameObject6.transform.GetComponent<TrainMeshReference>()._clawTrack.CheckForTrackUpdateInvoke();
					}
					else if (trackType == 3)
					{
						gameObject6.transform.GetComponent<TrainMeshReference>()._waterPipe._playerMade = true;
					}
					else if (trackType == 4)
					{
						gameObject6.transform.GetComponent<TrainMeshReference>()._conveyor._playerMade = true;
					}
					else if (trackType == 5)
					{
						gameObject6.transform.GetComponent<TrainMeshReference>()._loadStation._playerMade = true;
						gameObject6.transform.GetComponent<TrainMeshReference>()._loadStation._creationIDTime = systemTimeString;
					}
					gameObject6.gameObject.SetActive(true);
					ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject6, checksForTrackCeiling, checksForFactoryCeiling);
				}
				else
				{
					leftRight.gameObject.SetActive(false);
				}
			}
		}
		// Single left/right ghosts mirror the single up/down pass. This is the last pass, so these
		// pieces are registered after all others.
		if (singleLeftRightList != null)
		{
			foreach (GameObject singleLeftRight in singleLeftRightList)
			{
				if (singleLeftRight.gameObject.activeSelf && !_redGhosts)
				{
					_trackPurchaseAmount += singleLeftRight.transform.GetComponent<GhostTrackInfo>()._price;
					_successfullyCreatedGhosts = true;
					GameObject gameObject7;
					if (singleLeftRight.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTruckGhost || singleLeftRight.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTruckGhost)
					{
						gameObject7 = UnityEngine.Object.Instantiate(singleLeftRight.GetComponent<GhostTrackInfo>()._crossedByTruckPrefabReference, singleLeftRight.transform.position, singleLeftRight.transform.rotation);
					}
					else if (singleLeftRight.transform.GetComponent<GhostTrackInfo>()._isTrainCrossedByTrainGhost || singleLeftRight.transform.GetComponent<GhostTrackInfo>()._isTruckCrossedByTrainGhost)
					{
						gameObject7 = UnityEngine.Object.Instantiate(singleLeftRight.GetComponent<GhostTrackInfo>()._crossedByTrainPrefabReference, singleLeftRight.transform.position, singleLeftRight.transform.rotation);
					}
					else
					{
						gameObject7 = UnityEngine.Object.Instantiate(singleLeftRight.GetComponent<GhostTrackInfo>()._prefabReference, singleLeftRight.transform.position, singleLeftRight.transform.rotation);
					}
					singleLeftRight.gameObject.SetActive(false);
					gameObject7.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(gameObject7.transform.position.y);
					if (trackType == 1 || trackType == 6 || trackType == 7)
					{
						gameObject7.transform.GetComponent<TrainMeshReference>()._mineCartTrack._playerMade = true;
						gameObject7.transform.GetComponent<TrainMeshReference>()._mineCartTrack.CheckForTrackUpdateInvoke();
						if (gameObject7.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad != null)
						{
							gameObject7.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad._playerMade = true;
							gameObject7.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.CheckForTrackUpdateInvoke();
							if (gameObject7.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.transform.GetInstanceID() != gameObject7.transform.GetComponent<TrainMeshReference>()._mineCartTrack.transform.GetInstanceID())
							{
								gameObject7.gameObject.SetActive(true);
								ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject7.transform.GetComponent<TrainMeshReference>()._mineCartTrack._xRoad.gameObject, checksForTrackCeiling, checksForFactoryCeiling);
							}
						}
					}
					else if (trackType == 2)
					{
						gameObject7.transform.GetComponent<TrainMeshReference>()._clawTrack._playerMade = true;
						gameObject7.transform.GetComponent<TrainMeshReference>()._clawTrack.CheckForTrackUpdateInvoke();
					}
					else if (trackType == 3)
					{
						gameObject7.transform.GetComponent<TrainMeshReference>()._waterPipe._playerMade = true;
					}
					else if (trackType == 4)
					{
						gameObject7.transform.GetComponent<TrainMeshReference>()._conveyor._playerMade = true;
					}
					else if (trackType == 5)
					{
						gameObject7.transform.GetComponent<TrainMeshReference>()._loadStation._playerMade = true;
						gameObject7.transform.GetComponent<TrainMeshReference>()._loadStation._creationIDTime = systemTimeString;
					}
					gameObject7.gameObject.SetActive(true);
					ManipulateDictPlayerSpawnTrainMeshes(dictPlayerStaticNetworks, dictPlayerToSpawn, dictPotentialExistingPlayerStaticTracks, gameObject7, checksForTrackCeiling, checksForFactoryCeiling);
				}
				else
				{
					singleLeftRight.gameObject.SetActive(false);
				}
			}
		}
		// Batching happens only after every ghost is registered, so each key's mesh list is added
		// to its combiner master in a single call.
		Dictionary<int, StaticMeshCombine> dictionary = new Dictionary<int, StaticMeshCombine>();
		foreach (int key2 in dictPlayerToSpawn.Keys)
		{
			// This indexer throws KeyNotFoundException if a key was collected for spawning without
			// a matching entry in dictPlayerStaticNetworks.
			dictionary = dictPlayerStaticNetworks[key2].AddMeshListReturnCombiners(dictPlayerToSpawn[key2]);
			foreach (int key3 in dictionary.Keys)
			{
				// A combiner returned by AddMeshListReturnCombiners has just received new meshes,
				// so it is dropped from the leftover map. For example, if the leftovers hold keys
				// 3 and 8 and the call returns key 3, only key 8 remains.
				if (dictPotentialExistingPlayerStaticTracks.ContainsKey(key3))
				{
					dictPotentialExistingPlayerStaticTracks.Remove(key3);
				}
			}
		}
		// Each existing combiner that got no new meshes in this call has its children regenerated
		// here, once per remaining entry.
		foreach (StaticMeshCombine value in dictPotentialExistingPlayerStaticTracks.Values)
		{
			value.RegenChildren();
		}
	}

	/// <summary>
	/// Scales each axis by 10 and rounds to the nearest integer, halves to even, so positions
	/// closer than about 0.05 units collapse to one key. For example, (1.24, 0.5, -3.36) becomes
	/// (12, 5, -34), and 1.25 becomes 12.
	/// </summary>
	private IntCoordinates3 CreateIntCoordinates3FromVector(Vector3 passedVector)
	{
		IntCoordinates3 result = new IntCoordinates3(Mathf.RoundToInt(passedVector.x * 10f), Mathf.RoundToInt(passedVector.y * 10f), Mathf.RoundToInt(passedVector.z * 10f));
		return result;
	}

	public void ObjectSelectedBehavior()
	{
	}

	public void DoGhostPlacement()
	{
		// _loadedGhost is cleared before _currentlySelectedObject is examined, so the cleared
		// state holds whichever case is taken.
		_loadedGhost = null;
		switch (_currentlySelectedObject)
		{
		case "":
			break;
		}
	}
}

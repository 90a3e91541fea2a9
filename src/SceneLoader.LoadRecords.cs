/*
 * Rebuilds one saved object in the scene from a record already split into string fields, and runs
 * as a Unity coroutine on SceneLoader. Field 0 names the kind of object. Most kinds instantiate a
 * prefab posed by fields 1 to 3 (position) and 4 to 7 (rotation as x, y, z, w), write the
 * remaining fields into its components, and only then activate it. Saved ids are mapped to
 * transforms in _idToTransformReferences, and the records for carts, trains, trucks, boxes, robots
 * and the player look ids up there, so a record that names an id must be loaded after the record
 * that registers it. Only the Factory case yields frames, and _loadedFromStringArray reads true
 * once a record has been fully applied.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class SceneLoader : MonoBehaviour
{ 
	/// <summary>
	/// The caller must start this as a coroutine and wait for it, or for _loadedFromStringArray,
	/// before loading any record that depends on it. Numbers and bools are read with float.Parse,
	/// int.Parse and bool.Parse. These throw FormatException on text they cannot read, and a record
	/// shorter than its kind needs throws IndexOutOfRangeException. Either exception ends the
	/// coroutine with the flag still false. float.Parse follows the current culture, so saved
	/// decimals must use that culture's separator. A field 0 that matches no case creates nothing
	/// and still sets the flag.
	/// </summary>
	IEnumerator LoadFromStringArray(string[] passedArray)
	{
        // Cleared on entry and set again only after the switch, so a waiter cannot see true while
        // the Factory case is still between its yields.
        _loadedFromStringArray = false;

		// Stays null for Factory, Resource, MineCart, Truck, Train and Player records, which
		// create nothing through it, so the flag step after the switch is skipped for them. In a
		// ClawTrain record it ends up holding the last box that record created.
		GameObject spawnObject = null;
		// Cursor into the variable-length tail of a record. Each case that uses it sets its own
		// start index, because the number of fixed fields before the tail differs by kind.
		int arrayIndexCount = 0;
		// Bezier time, track and direction of a vehicle. The vehicle cases parse these from the
		// record, and the Train case also has them overwritten as out values for each car behind
		// the first.
		float bezierTime = 0.0f;
		Track currentTrack = null;
		bool movingForward = false;
		// Scratch integer. It is a field cursor in the container, truck, rocket, dome, box creator
		// and player cases, and holds a parsed counter value in the claw track cases.
		int intCache = 0;
		// Instance ids of the vehicles already given saved state during the current cart or claw
		// train record. Each pass of those loops uses it to tell apart the vehicle the track has
		// just added from the ones already handled.
		Dictionary<int,bool> cacheDict = new Dictionary<int, bool>();
		GameObject trainInstance = null;
		// Shared flag. In each plane block it records whether the first plane was turned on; in
		// the MineCart, ClawTrain and Train cases it holds a parsed field instead.
		bool boolCache = false;
		TrainMesh planeCache = null;
		// Both collections are replaced before each use and handed to TransformReferencesTrack.
		// Only keyList is read back here, and its order is what pairs the saved ids with the new
		// object's transforms.
		Dictionary<int,Transform> checkDict = new Dictionary<int,Transform>();
		List<Transform> keyList = new List<Transform>();
		Box boxCache = null;
		// Case labels are compared with field 0 exactly, including letter case.
		switch (passedArray[0])
		{
			case "Factory":
				// Fields 1 to 3 and 4 to 6 are the two ends of the saved drag, field 7 is the
				// colour index, field 8 is the factory's id, and from field 9 on each door is a
				// position triple.
				Vector3 dragA = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				Vector3 dragB = new Vector3(float.Parse(passedArray[4]),float.Parse(passedArray[5]),float.Parse(passedArray[6]));
				// The walls are prepared first, then one frame passes before the saved drag is
				// replayed, so whatever this call sets up has been through a frame by the time the
				// ghost walls are placed.
				Camera.main.transform.GetComponent<DragSelecter>().InstantiateAllNecessaryWallsForLoadFactory();
				yield return null;
				// The saved drag ends and colour are written straight into DragSelecter, as if the
				// player had just dragged. The ghost walls are then laid out between those ends at
				// DragSelecter's current building height.
				Camera.main.transform.GetComponent<DragSelecter>()._startHitPosition = dragA;
				Camera.main.transform.GetComponent<DragSelecter>()._endHitPosition = dragB;
				Camera.main.transform.GetComponent<DragSelecter>()._factoryColorSelected = int.Parse(passedArray[7]);
				Camera.main.transform.GetComponent<DragSelecter>().PlaceStretchGhostWalls(dragA,dragB,Camera.main.transform.GetComponent<DragSelecter>()._desiredBuildingHeight);
				// The finished building is read back through _mostRecentlyCreatedFactory on the
				// lines that follow. Nothing else may create a building between this call and the
				// registration of the factory's id.
				Camera.main.transform.GetComponent<DragSelecter>().CreateBuildingFromColliders(false,true);
				// The factory's audio is set up and then silenced, and its ConveyorManagerRunner
				// is disabled. The runner is kept in _conveyorManagerRunnerList instead of being
				// left running.
				Camera.main.transform.GetComponent<DragSelecter>()._mostRecentlyCreatedFactory.GetComponent<AudioFactory>().SetUpAudioTile();
				Camera.main.transform.GetComponent<DragSelecter>()._mostRecentlyCreatedFactory.GetComponent<AudioFactory>().TurnOffSound();
				Camera.main.transform.GetComponent<DragSelecter>()._mostRecentlyCreatedFactory.GetComponent<ConveyorManagerRunner>().enabled = false;
				_conveyorManagerRunnerList.Add(Camera.main.transform.GetComponent<DragSelecter>()._mostRecentlyCreatedFactory.GetComponent<ConveyorManagerRunner>());
				// Dictionary.Add throws ArgumentException if another record already registered
				// this id, which ends the coroutine before any doors are cut.
				_idToTransformReferences.Add(passedArray[8],Camera.main.transform.GetComponent<DragSelecter>()._mostRecentlyCreatedFactory.transform);
				// Another frame passes between building the factory and cutting its doors.
				yield return null;
				// Keyed by the combiner's transform instance id, so a combiner touched by several
				// doors is recombined only once.
				Dictionary<int,BuildingMeshCombiner> affectedBuildingCombiners = new Dictionary<int, BuildingMeshCombiner>();
				arrayIndexCount = 9;
				// The tail after field 8 must be a whole number of triples. Each pass reads three
				// fields and advances by three, so one or two leftover fields would make the
				// index+2 read throw.
				while (arrayIndexCount < passedArray.Length)
				{
					// Door coordinates are stored scaled by 100, so saved values 250, 100 and -75
					// become the point (2.5, 1, -0.75).
					Vector3 doorPosition = new Vector3(float.Parse(passedArray[arrayIndexCount])/100.0f,float.Parse(passedArray[arrayIndexCount + 1])/100.0f,float.Parse(passedArray[arrayIndexCount + 2])/100.0f);
					// Every collider within 0.3 of the point is tested. Where two walls meet at a
					// door position, each WallTag collider found there gets a door.
					Collider[] colliders = Physics.OverlapSphere(doorPosition, 0.3f);
					foreach (Collider newCollider in colliders)
	                {
	                    if (newCollider.transform.GetComponent<WallTag>() != null)
	                    {
	                    	// Doors are cut without recombining. The call hands back the combiners
	                    	// it affected, and they are all recombined once after the last door
	                    	// instead of once per door.
	                    	foreach (BuildingMeshCombiner indexValue in Camera.main.transform.GetComponent<DragSelecter>().CreateDoorForLoadNoCombine(newCollider.transform.gameObject))
                            {
                            	if (!affectedBuildingCombiners.ContainsKey(indexValue.transform.GetInstanceID()))
                                {
                                    affectedBuildingCombiners.Add(indexValue.transform.GetInstanceID(), indexValue);
                                }
                            }
	                    }
	                }
	                arrayIndexCount+=3;
				}
				// Holds each building's renderer material across its CombineMesh call.
				Material storedMat = null;
                foreach (BuildingMeshCombiner buildingMeshCombiner in affectedBuildingCombiners.Values)
                {
                    // The material is read before combining and written back after, so the
                    // building keeps the material it had whatever CombineMesh assigns. One frame
                    // is yielded per combiner, which spreads the combines over several frames.
                    storedMat = buildingMeshCombiner.transform.GetComponent<MeshRenderer>().material;
                    buildingMeshCombiner.CombineMesh();
                    buildingMeshCombiner.transform.GetComponent<MeshRenderer>().material = storedMat;
                    yield return null;
                }
				break;
			// Water pipe records hold only the pose: fields 1 to 3 are the world position and
			// fields 4 to 7 the rotation as x, y, z, w. Fields after 7 are not read.
			case "WaterPipeSingle":
				spawnObject = Instantiate(_waterPipeSinglePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				// Activated before its build level and planes are set. The later pipe and track
				// steps act on an object that is already active.
				spawnObject.gameObject.SetActive(true);
				// The build level is the world height rounded to the nearest whole number: y 2.4
				// gives 2 and y 2.6 gives 3. Mathf.RoundToInt sends exact halves to the even
				// neighbour, so y 2.5 gives 2.
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);

				// At most one shading plane is turned on. The plane from GetMyAOPlane is used if
				// it exists and its DirtPlane reports ShouldBeActive; otherwise the plane from
				// GetMyDirtPlane is tried under the same test. boolCache records whether the first
				// plane was used. If neither passes, both planes stay as the prefab left them.
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					// _registersMeshOnAwake is set before SetActive. If the plane starts inactive,
					// its Awake, which Unity runs at its first activation, already sees the flag.
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				// Reached when there is no first plane or it should not be active. The second
				// plane is then tried in place of the first, never alongside it.
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
            // Pose-only record like WaterPipeSingle, read from the same eight fields with its own
            // prefab.
            case "WaterPipeSMoveL":
				spawnObject = Instantiate(_waterPipeSMoveLPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				// The level is the rounded world height, computed as for the other pipe pieces.
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);

				// Same single-plane choice as the other pipes: the GetMyAOPlane plane is
				// preferred, and the dirt plane is used only when the first does not qualify.
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Mirror of the WaterPipeSMoveL case with its own prefab; the fields and steps are the
			// same.
			case "WaterPipeSMoveR":
				spawnObject = Instantiate(_waterPipeSMoveRPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);

				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Another pose-only pipe piece. Its level comes from the height of the piece's origin,
			// as for the flat pieces.
			case "WaterPipeUpLevel":
				spawnObject = Instantiate(_waterPipeUpLevelPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);

				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Pose-only pipe piece with the same level and plane steps.
			case "WaterPipeTriple":
				spawnObject = Instantiate(_waterPipeTriplePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);

				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Pose-only pipe piece with the same level and plane steps.
			case "WaterPipeTurn":
				spawnObject = Instantiate(_waterPipeTurnPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);

				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Pose-only pipe piece with the same level and plane steps.
			case "WaterPipeHalf":
				spawnObject = Instantiate(_waterPipeHalfPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);

				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Drone bays keep only their pose; fields after 7 are not read.
			case "DroneBay":
				spawnObject = Instantiate(_droneBayPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				break;
			// Pose-only, like DroneBay, activated straight after instantiation.
			case "PowerStation":
				spawnObject = Instantiate(_powerStationPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				break;
			// Field 8 is the tube's on state. bool.Parse accepts True or False in any letter case
			// and throws on anything else. The value is written before SetActive, so code that
			// runs on activation already sees the saved state.
			case "TransferTubeD2D3L":
				spawnObject = Instantiate(_transferTubeD2D3L,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.GetComponent<TransferTubeSimple>()._isOn = bool.Parse(passedArray[8]);
				spawnObject.gameObject.SetActive(true);
				break;
			// Same single on-state field at 8 as TransferTubeD2D3L.
			case "TransferTubeD2D":
				spawnObject = Instantiate(_transferTubeD2D,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.GetComponent<TransferTubeSimple>()._isOn = bool.Parse(passedArray[8]);
				spawnObject.gameObject.SetActive(true);
				break;
			// Tubes of this kind carry two counters before the on state: field 8 goes to
			// _skipNumber, field 9 to _currentSkipNumber, and field 10 is the on state.
			case "TransferTubeD2T":
				spawnObject = Instantiate(_transferTubeD2T,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<TransferTubeSimple>()._skipNumber = int.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TransferTubeSimple>()._currentSkipNumber = int.Parse(passedArray[9]);
				spawnObject.GetComponent<TransferTubeSimple>()._isOn = bool.Parse(passedArray[10]);
				spawnObject.gameObject.SetActive(true);
				break;
			// Same three fields as TransferTubeD2T, in the same order, all written before
			// activation.
			case "TransferTubeT2D":
				spawnObject = Instantiate(_transferTubeT2D,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<TransferTubeSimple>()._skipNumber = int.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TransferTubeSimple>()._currentSkipNumber = int.Parse(passedArray[9]);
				spawnObject.GetComponent<TransferTubeSimple>()._isOn = bool.Parse(passedArray[10]);
				spawnObject.gameObject.SetActive(true);
				break;
			// Pose-only, like DroneBay.
			case "PowerPole":
				spawnObject = Instantiate(_powerPolePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				break;
			// Underground container layout: field 8 is the item type or the word none, field 9 the
			// amount, and field 10 whether the type is reset on empty. An optional accepted-type
			// list follows, opened at field 11 by beginAcceptedTypes and closed by
			// endAcceptedTypes.
			case "ContainerUndergroundYellow":
				spawnObject = Instantiate(_containerUndergroundYellow,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				BasicContainerStandalone myContainer = spawnObject.GetComponent<BasicContainerStandalone>();
				// Marked as not player made before activation.
				myContainer._playerMade = false;
				// The text none stands for no type and is stored as an empty string. Any other
				// text is used unchanged as the type name.
				if (passedArray[8] == "none")
                {
                	myContainer._singleItemType = string.Empty;
                }
                else
                {
                	myContainer._singleItemType = passedArray[8];
                }
				// Both amount fields receive the same parsed count.
				myContainer._itemAmount = int.Parse(passedArray[9]);
				myContainer._ItemAmount = int.Parse(passedArray[9]);
				myContainer._resetItemTypeOnEmpty = bool.Parse(passedArray[10]);
				// A record of exactly 11 fields has no list, and the container accepts every type.
				// A longer record whose field 11 is not the begin marker adds nothing and keeps
				// whatever accepted types the prefab already has.
				if (passedArray.Length > 11)
				{
					if (passedArray[11] == "beginAcceptedTypes")
					{
						intCache = 12;
						// The scan stops only on endAcceptedTypes, so the marker must be present.
						// With Iron and Coal at 12 and 13 and the end marker at 14, exactly those
						// two types are added. A type listed twice, or one the prefab already
						// holds, makes Dictionary.Add throw.
						while (passedArray[intCache] != "endAcceptedTypes")
						{
							myContainer._acceptedTransferTypes.Add(passedArray[intCache],true);
							intCache++;
						}
					}
				}
				else
				{
					myContainer.AcceptAllTransferTypes();
				}
				spawnObject.gameObject.SetActive(true);
				break;
			// Same layout and steps as the yellow underground container, using the blue prefab.
			case "ContainerUndergroundBlue":
				spawnObject = Instantiate(_containerUndergroundBlue,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				myContainer = spawnObject.GetComponent<BasicContainerStandalone>();
				myContainer._playerMade = false;
				if (passedArray[8] == "none")
                {
                	myContainer._singleItemType = string.Empty;
                }
                else
                {
                	myContainer._singleItemType = passedArray[8];
                }
				myContainer._itemAmount = int.Parse(passedArray[9]);
				myContainer._ItemAmount = int.Parse(passedArray[9]);
				myContainer._resetItemTypeOnEmpty = bool.Parse(passedArray[10]);
				// The same 11-field rule decides between the saved list and accepting every type.
				if (passedArray.Length > 11)
				{
					if (passedArray[11] == "beginAcceptedTypes")
					{
						intCache = 12;
						while (passedArray[intCache] != "endAcceptedTypes")
						{
							myContainer._acceptedTransferTypes.Add(passedArray[intCache],true);
							intCache++;
						}
					}
				}
				else
				{
					myContainer.AcceptAllTransferTypes();
				}
				spawnObject.gameObject.SetActive(true);
				break;
			// Same layout and steps as the yellow underground container, using the green prefab.
			case "ContainerUndergroundGreen":
				spawnObject = Instantiate(_containerUndergroundGreen,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				myContainer = spawnObject.GetComponent<BasicContainerStandalone>();
				myContainer._playerMade = false;
				if (passedArray[8] == "none")
                {
                	myContainer._singleItemType = string.Empty;
                }
                else
                {
                	myContainer._singleItemType = passedArray[8];
                }
				myContainer._itemAmount = int.Parse(passedArray[9]);
				myContainer._ItemAmount = int.Parse(passedArray[9]);
				myContainer._resetItemTypeOnEmpty = bool.Parse(passedArray[10]);
				if (passedArray.Length > 11)
				{
					if (passedArray[11] == "beginAcceptedTypes")
					{
						intCache = 12;
						while (passedArray[intCache] != "endAcceptedTypes")
						{
							myContainer._acceptedTransferTypes.Add(passedArray[intCache],true);
							intCache++;
						}
					}
				}
				else
				{
					myContainer.AcceptAllTransferTypes();
				}
				spawnObject.gameObject.SetActive(true);
				break;
			// Small and big containers extend the layout. After field 10 comes an
			// underground-factory flag at 11 with the factory number at 12, so their accepted-type
			// block starts at 13 and its entries at 14. Field 12 keeps its place even when the
			// flag is false.
			case "ContainerSmall":
				spawnObject = Instantiate(_smallContainer,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				myContainer = spawnObject.GetComponent<BasicContainerStandalone>();
				myContainer._playerMade = false;
				if (passedArray[8] == "none")
                {
                	myContainer._singleItemType = string.Empty;
                }
                else
                {
                	myContainer._singleItemType = passedArray[8];
                }
				myContainer._itemAmount = int.Parse(passedArray[9]);
				myContainer._ItemAmount = int.Parse(passedArray[9]);
				myContainer._resetItemTypeOnEmpty = bool.Parse(passedArray[10]);
				// Unlike the underground containers, this one is activated before it is added to
				// the underground factory and before its accepted types are filled.
				spawnObject.gameObject.SetActive(true);
				// Collected in _containerForcePlaneHeightList; this method only ever adds to that
				// list.
				_containerForcePlaneHeightList.Add(myContainer);
				if (bool.Parse(passedArray[11]))
				{
					AddContainerToUndergroundFactory undergroundContainer = spawnObject.transform.GetComponent<AddContainerToUndergroundFactory>();
					// The factory number is parsed only when field 11 is true.
					undergroundContainer.AddToUnderGroundFactory(int.Parse(passedArray[12]));
				}
				// Exactly 13 fields means no list, so every type is accepted. This matches the
				// underground containers' 11-field rule, shifted two places later.
				if (passedArray.Length > 13)
				{
					if (passedArray[13] == "beginAcceptedTypes")
					{
						intCache = 14;
						while (passedArray[intCache] != "endAcceptedTypes")
						{
							myContainer._acceptedTransferTypes.Add(passedArray[intCache],true);
							intCache++;
						}
					}
				}
				else
				{
					myContainer.AcceptAllTransferTypes();
				}
				break;
			// Same layout and steps as ContainerSmall, using the big prefab.
			case "ContainerBig":
				spawnObject = Instantiate(_bigContainer,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				myContainer = spawnObject.GetComponent<BasicContainerStandalone>();
				myContainer._playerMade = false;
				if (passedArray[8] == "none")
                {
                	myContainer._singleItemType = string.Empty;
                }
                else
                {
                	myContainer._singleItemType = passedArray[8];
                }
				myContainer._itemAmount = int.Parse(passedArray[9]);
				myContainer._ItemAmount = int.Parse(passedArray[9]);
				myContainer._resetItemTypeOnEmpty = bool.Parse(passedArray[10]);
				spawnObject.gameObject.SetActive(true);
				_containerForcePlaneHeightList.Add(myContainer);
				if (bool.Parse(passedArray[11]))
				{
					AddContainerToUndergroundFactory undergroundContainer = spawnObject.transform.GetComponent<AddContainerToUndergroundFactory>();
					undergroundContainer.AddToUnderGroundFactory(int.Parse(passedArray[12]));
				}
				if (passedArray.Length > 13)
				{
					if (passedArray[13] == "beginAcceptedTypes")
					{
						intCache = 14;
						while (passedArray[intCache] != "endAcceptedTypes")
						{
							myContainer._acceptedTransferTypes.Add(passedArray[intCache],true);
							intCache++;
						}
					}
				}
				else
				{
					myContainer.AcceptAllTransferTypes();
				}
				break;
			// Silos use the underground containers' layout, with accepted types from field 11.
			// After activation they are added to _containerForcePlaneHeightList, like the small
			// and big containers.
			case "TrainSilo":
				spawnObject = Instantiate(_trainSiloPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				myContainer = spawnObject.GetComponent<BasicContainerStandalone>();
				myContainer._playerMade = false;
				if (passedArray[8] == "none")
                {
                	myContainer._singleItemType = string.Empty;
                }
                else
                {
                	myContainer._singleItemType = passedArray[8];
                }
				myContainer._itemAmount = int.Parse(passedArray[9]);
				myContainer._ItemAmount = int.Parse(passedArray[9]);
				myContainer._resetItemTypeOnEmpty = bool.Parse(passedArray[10]);
				if (passedArray.Length > 11)
				{
					if (passedArray[11] == "beginAcceptedTypes")
					{
						intCache = 12;
						while (passedArray[intCache] != "endAcceptedTypes")
						{
							myContainer._acceptedTransferTypes.Add(passedArray[intCache],true);
							intCache++;
						}
					}
				}
				else
				{
					myContainer.AcceptAllTransferTypes();
				}
				spawnObject.gameObject.SetActive(true);
				_containerForcePlaneHeightList.Add(myContainer);
				break;
			// Nothing is created here. The saved amount at field 4 is written onto the first
			// collider with a Resource found within 1 of the point at fields 1 to 3, and the inner
			// break stops after that one. If no Resource is in range, the value is dropped.
			case "Resource":
				foreach (Collider newCollider in Physics.OverlapSphere(new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])), 1.0f))
				{
					if (newCollider.transform.GetComponent<Resource>() != null)
					{
						newCollider.transform.GetComponent<Resource>()._amountTaken = int.Parse(passedArray[4]);
						break;
					}
				}
				break;
			// Claw track layout: pose, field 8 the stop value, then ids from field 9 up to a break
			// marker. After the marker, at position b, come the pickup station's presence and flag
			// at b and b+1, the putdown station's presence and flag at b+2 and b+3, and the middle
			// counters at b+4 and b+5.
			case "ClawTrackTurn":
				spawnObject = Instantiate(_clawTrackTurnPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				// The stop value and build level are set before activation.
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);

				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);

				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				// Fills keyList with the new piece's transforms; the loop below pairs them with
				// the saved ids by position.
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				// The id at field 9+i goes to keyList[i]. With three ids at 9, 10 and 11 and the
				// break at 12, they map to keyList[0..2] and b becomes 13. There must be no more
				// ids than keyList entries. An id already registered is skipped but still uses up
				// its slot.
				while (passedArray[arrayIndexCount] != "break")
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						// Keys are stored trimmed of surrounding whitespace.
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				// Steps past the break marker so the cursor rests on b.
				arrayIndexCount++;
				if (bool.Parse(passedArray[arrayIndexCount]))
				{
					// The station's parent is activated before the station itself, since a child
					// is active in the hierarchy only when its parent is.
					spawnObject.GetComponent<ClawTrack>()._middlePickupStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._middlePickupStation.gameObject.SetActive(true);
					// The saved flag at b+1 is passed inverted.
					spawnObject.GetComponent<ClawTrack>().SetOnPickupStationAtPoint(spawnObject.GetComponent<ClawTrack>()._middlePickupStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 1]));
				}
				if (bool.Parse(passedArray[arrayIndexCount + 2]))
				{
					spawnObject.GetComponent<ClawTrack>()._middlePutdownStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._middlePutdownStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(spawnObject.GetComponent<ClawTrack>()._middlePickupStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 3]));
				}
				// b+4 is the current middle counter and b+5 the middle skip number.
				intCache = int.Parse(passedArray[arrayIndexCount + 4]);
				spawnObject.GetComponent<ClawTrack>()._currentSkipNumberMiddle = intCache;
				intCache = int.Parse(passedArray[arrayIndexCount + 5]);
				spawnObject.GetComponent<ClawTrack>()._skipNumberMiddle = intCache;
				// Activated only after the stations and counters are set.
				spawnObject.gameObject.SetActive(true);
				// Here the plane choice is made after activation, the same order as in the pipe
				// cases.
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields as ClawTrackTurn through b+5. Newer records add a middle bounce station
			// block from b+6 to b+13.
			case "ClawTrackSingle":
				spawnObject = Instantiate(_clawTrackSinglePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (passedArray[arrayIndexCount] != "break")
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				arrayIndexCount++;
				if (bool.Parse(passedArray[arrayIndexCount]))
				{
					spawnObject.GetComponent<ClawTrack>()._middlePickupStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._middlePickupStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPickupStationAtPoint(spawnObject.GetComponent<ClawTrack>()._middlePickupStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 1]));
				}
				if (bool.Parse(passedArray[arrayIndexCount + 2]))
				{
					spawnObject.GetComponent<ClawTrack>()._middlePutdownStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._middlePutdownStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(spawnObject.GetComponent<ClawTrack>()._middlePickupStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 3]));
				}
				intCache = int.Parse(passedArray[arrayIndexCount + 4]);
				spawnObject.GetComponent<ClawTrack>()._currentSkipNumberMiddle = intCache;
				intCache = int.Parse(passedArray[arrayIndexCount + 5]);
				spawnObject.GetComponent<ClawTrack>()._skipNumberMiddle = intCache;
				// The bounce block is read only if the record goes past b+5. Then b+6 says whether
				// the middle bounce station exists, and b+7 to b+13 hold, in order, forward
				// concern, maximum flag, maximum number, minimum flag, minimum number, on value
				// and never-allow.
				if (passedArray.Length > arrayIndexCount + 6)
				{
					if (bool.Parse(passedArray[arrayIndexCount + 6]))
					{
						ClawTrackBounceStation currentBouncer = spawnObject.GetComponent<ClawTrack>()._middleBounceStation;
						// The station is rotated forward and activated before its settings are
						// applied, so SetForwardConcerned and SetOnValue act on an active station.
						currentBouncer.SetForwardRotation();
						currentBouncer.gameObject.SetActive(true);
						currentBouncer.SetForwardConcerned(bool.Parse(passedArray[arrayIndexCount + 7]));
						currentBouncer._maximumConcerned = bool.Parse(passedArray[arrayIndexCount + 8]);
						currentBouncer._maximumNumber = int.Parse(passedArray[arrayIndexCount + 9]);
						currentBouncer._minimumConcerned = bool.Parse(passedArray[arrayIndexCount + 10]);
						currentBouncer._minimumNumber = int.Parse(passedArray[arrayIndexCount + 11]);
						currentBouncer.SetOnValue(bool.Parse(passedArray[arrayIndexCount + 12]));
						currentBouncer._neverAllow = bool.Parse(passedArray[arrayIndexCount + 13]);
					}
				}

				// The track itself is activated only after its stations, counters and bouncer are
				// in place.
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Triple tracks have three station pairs: b to b+3 for front pickup and putdown, b+4
			// to b+7 for middle, b+8 to b+11 for back, each as a presence flag followed by an
			// inverted flag. Fields b+12 to b+17 are the current and skip counters for front,
			// middle and back.
			case "ClawTrackTriple":
				spawnObject = Instantiate(_clawTrackTriplePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (passedArray[arrayIndexCount] != "break")
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				arrayIndexCount++;
				if (bool.Parse(passedArray[arrayIndexCount]))
				{
					spawnObject.GetComponent<ClawTrack>()._frontPickupStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._frontPickupStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPickupStationAtPoint(spawnObject.GetComponent<ClawTrack>()._frontPickupStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 1]));
				}
				if (bool.Parse(passedArray[arrayIndexCount + 2]))
				{
					spawnObject.GetComponent<ClawTrack>()._frontPutdownStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._frontPutdownStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(spawnObject.GetComponent<ClawTrack>()._frontPutdownStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 3]));
				}
				if (bool.Parse(passedArray[arrayIndexCount + 4]))
				{
					spawnObject.GetComponent<ClawTrack>()._middlePickupStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._middlePickupStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPickupStationAtPoint(spawnObject.GetComponent<ClawTrack>()._middlePickupStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 5]));
				}
				if (bool.Parse(passedArray[arrayIndexCount + 6]))
				{
					spawnObject.GetComponent<ClawTrack>()._middlePutdownStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._middlePutdownStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(spawnObject.GetComponent<ClawTrack>()._middlePutdownStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 7]));
				}
				if (bool.Parse(passedArray[arrayIndexCount + 8]))
				{
					spawnObject.GetComponent<ClawTrack>()._backPickupStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._backPickupStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPickupStationAtPoint(spawnObject.GetComponent<ClawTrack>()._backPickupStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 9]));
				}
				if (bool.Parse(passedArray[arrayIndexCount + 10]))
				{
					spawnObject.GetComponent<ClawTrack>()._backPutdownStation.transform.parent.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>()._backPutdownStation.gameObject.SetActive(true);
					spawnObject.GetComponent<ClawTrack>().SetOnPutdownStationAtPoint(spawnObject.GetComponent<ClawTrack>()._backPutdownStation.transform.position,!bool.Parse(passedArray[arrayIndexCount + 11]));
				}
				// Counters come in current-then-skip order for each position: b+12 and b+13 front,
				// b+14 and b+15 middle, b+16 and b+17 back.
				intCache = int.Parse(passedArray[arrayIndexCount + 12]);
				spawnObject.GetComponent<ClawTrack>()._currentSkipNumberFront = intCache;
				intCache = int.Parse(passedArray[arrayIndexCount + 13]);
				spawnObject.GetComponent<ClawTrack>()._skipNumberFront = intCache;
				intCache = int.Parse(passedArray[arrayIndexCount + 14]);
				spawnObject.GetComponent<ClawTrack>()._currentSkipNumberMiddle = intCache;
				intCache = int.Parse(passedArray[arrayIndexCount + 15]);
				spawnObject.GetComponent<ClawTrack>()._skipNumberMiddle = intCache;
				intCache = int.Parse(passedArray[arrayIndexCount + 16]);
				spawnObject.GetComponent<ClawTrack>()._currentSkipNumberBack = intCache;
				intCache = int.Parse(passedArray[arrayIndexCount + 17]);
				spawnObject.GetComponent<ClawTrack>()._skipNumberBack = intCache;
				// The optional bounce data holds three 8-field blocks: front at b+18, middle at
				// b+26, back at b+34. With b at 14, the front block starts at field 32 and the
				// last field read is 55. The length check covers only the first field, so all 24
				// fields must be present once any are.
				if (passedArray.Length > arrayIndexCount + 18)
				{
					if (bool.Parse(passedArray[arrayIndexCount + 18]))
					{
						ClawTrackBounceStation currentBouncer = spawnObject.GetComponent<ClawTrack>()._frontBounceStation;
						currentBouncer.SetForwardRotation();
						currentBouncer.gameObject.SetActive(true);
						currentBouncer.SetForwardConcerned(bool.Parse(passedArray[arrayIndexCount + 19]));
						currentBouncer._maximumConcerned = bool.Parse(passedArray[arrayIndexCount + 20]);
						currentBouncer._maximumNumber = int.Parse(passedArray[arrayIndexCount + 21]);
						currentBouncer._minimumConcerned = bool.Parse(passedArray[arrayIndexCount + 22]);
						currentBouncer._minimumNumber = int.Parse(passedArray[arrayIndexCount + 23]);
						currentBouncer.SetOnValue(bool.Parse(passedArray[arrayIndexCount + 24]));
						currentBouncer._neverAllow = bool.Parse(passedArray[arrayIndexCount + 25]);
					}
					if (bool.Parse(passedArray[arrayIndexCount + 26]))
					{
						ClawTrackBounceStation currentBouncer = spawnObject.GetComponent<ClawTrack>()._middleBounceStation;
						currentBouncer.SetForwardRotation();
						currentBouncer.gameObject.SetActive(true);
						currentBouncer.SetForwardConcerned(bool.Parse(passedArray[arrayIndexCount + 27]));
						currentBouncer._maximumConcerned = bool.Parse(passedArray[arrayIndexCount + 28]);
						currentBouncer._maximumNumber = int.Parse(passedArray[arrayIndexCount + 29]);
						currentBouncer._minimumConcerned = bool.Parse(passedArray[arrayIndexCount + 30]);
						currentBouncer._minimumNumber = int.Parse(passedArray[arrayIndexCount + 31]);
						currentBouncer.SetOnValue(bool.Parse(passedArray[arrayIndexCount + 32]));
						currentBouncer._neverAllow = bool.Parse(passedArray[arrayIndexCount + 33]);
					}
					if (bool.Parse(passedArray[arrayIndexCount + 34]))
					{
						ClawTrackBounceStation currentBouncer = spawnObject.GetComponent<ClawTrack>()._backBounceStation;
						currentBouncer.SetForwardRotation();
						currentBouncer.gameObject.SetActive(true);
						currentBouncer.SetForwardConcerned(bool.Parse(passedArray[arrayIndexCount + 35]));
						currentBouncer._maximumConcerned = bool.Parse(passedArray[arrayIndexCount + 36]);
						currentBouncer._maximumNumber = int.Parse(passedArray[arrayIndexCount + 37]);
						currentBouncer._minimumConcerned = bool.Parse(passedArray[arrayIndexCount + 38]);
						currentBouncer._minimumNumber = int.Parse(passedArray[arrayIndexCount + 39]);
						currentBouncer.SetOnValue(bool.Parse(passedArray[arrayIndexCount + 40]));
						currentBouncer._neverAllow = bool.Parse(passedArray[arrayIndexCount + 41]);
					}
				}

				// Activated after all six stations, six counters and three bouncers are set.
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Level-change claw pieces read ids up to the break marker and nothing after it, and
			// they have no plane step.
			case "ClawTrackUpLevel":
				spawnObject = Instantiate(_clawTrackUpLevelPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				// The level is taken from the piece's origin height like the flat pieces.
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (passedArray[arrayIndexCount] != "break")
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				// Activated without a plane step, unlike the flat claw pieces.
				spawnObject.gameObject.SetActive(true);
				break;
			case "ClawTrackPitStop":
				spawnObject = Instantiate(_clawTrackPitStopPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				// Pit stops hold several claw tracks. The stop value in field 8 is written to each
				// contained track's TrackIDHolder, and no build level is set here.
				bool onValue = bool.Parse(passedArray[8]);
				foreach (ClawTrack thisTrack in spawnObject.transform.GetComponent<ClawTrackCollection>()._containedTracks)
				{
					thisTrack.GetComponent<TrackIDHolder>()._stopValue = onValue;
				}
				
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				// Ids from field 9 pair with keyList exactly as for the other claw pieces.
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (passedArray[arrayIndexCount] != "break")
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				arrayIndexCount++;
				// After the marker, b holds the default orientation and b+1 the on state passed to
				// SetOnOffTruckStop. Both are set before activation.
				spawnObject.GetComponent<ClawTrackCollection>()._defaultOrientation = bool.Parse(passedArray[arrayIndexCount]);
				spawnObject.transform.GetComponent<ClawTrackCollection>().SetOnOffTruckStop(bool.Parse(passedArray[arrayIndexCount + 1]));
				spawnObject.gameObject.SetActive(true);
				break;
			// Mine track ids have no break marker: every field from 9 to the end is an id. A
			// record running to field 12 maps four ids onto keyList[0..3].
			case "MineTrackSingle":
				spawnObject = Instantiate(_mineTrackSinglePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				// The stop value is written before the ids are registered and before activation.
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same as MineTrackSingle, except that when the dirt plane is the one turned on it is
			// also stored in TrainMeshReference._dirtPlane.
			case "MineTrackTriple":
				spawnObject = Instantiate(_mineTrackTriplePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}

				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
						// Only this case keeps the chosen dirt plane on the TrainMeshReference.
						spawnObject.transform.GetComponent<TrainMeshReference>()._dirtPlane = planeCache;
					}
				}
				break;
			// Same fields and steps as MineTrackSingle, using the turn prefab.
			case "MineTrackTurn":
				spawnObject = Instantiate(_mineTrackTurnPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as MineTrackSingle, using the tight-turn prefab.
			case "MineTrackTurnTight":
				spawnObject = Instantiate(_mineTrackTurnTightPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as MineTrackSingle, using the left S-move prefab.
			case "MineTrackSMoveL":
				spawnObject = Instantiate(_mineTrackSMoveLPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as MineTrackSingle, using the right S-move prefab.
			case "MineTrackSMoveR":
				spawnObject = Instantiate(_mineTrackSMoveRPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Level-change mine pieces register their ids and activate with no plane step.
			case "MineTrackLevelChange":
				spawnObject = Instantiate(_mineTrackLevelChangePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<TrackIDHolder>()._stopValue = bool.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<TrackForwardBackwardTransformHolder>()._myBuildLevel = Mathf.RoundToInt(spawnObject.transform.position.y);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 9;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				break;
			// Cart records: field 1 is the track id, 2 the bezier time, 3 the direction and 4 the
			// forced-stop flag. Then come five fields per cart: amount, item type or none, and
			// three tube flags. Fifteen fields therefore describe two carts.
			case "MineCart":
				// The track must already be registered by an earlier track record. The id is
				// trimmed before lookup, and a missing key throws KeyNotFoundException.
				currentTrack = _idToTransformReferences[passedArray[1].Trim()].GetComponent<Track>();
				currentTrack.SetUpDirectionArrows();
				bezierTime = float.Parse(passedArray[2]);
				movingForward = bool.Parse(passedArray[3]);
				boolCache = bool.Parse(passedArray[4]);
				cacheDict.Clear();
				arrayIndexCount = 5;
				trainInstance = null;
				while (arrayIndexCount < passedArray.Length)
				{
					// Each pass asks the track to add one cart at the saved time and direction. It
					// then gives this pass's five fields to each contained vehicle not yet in
					// cacheDict, marking them there so later passes skip them.
					currentTrack.GetComponent<TrackIDHolder>().TrainIncreaseCount(bezierTime,movingForward,true);
					foreach (int idVal in currentTrack.GetComponent<TrackIDHolder>()._containedTrains.Keys)
					{
						if (!cacheDict.ContainsKey(idVal))
						{
							trainInstance = currentTrack.GetComponent<TrackIDHolder>()._containedTrains[idVal];
							cacheDict.Add(idVal,true);
							// The amount is written to _itemAmount only.
							trainInstance.GetComponent<Train>()._myContainer._itemAmount = int.Parse(passedArray[arrayIndexCount]);
							if (passedArray[arrayIndexCount+1].Trim() == "none")
			                {
			                	trainInstance.GetComponent<Train>()._myContainer._singleItemType = string.Empty;
			                }
			                else
			                {
			                	trainInstance.GetComponent<Train>()._myContainer._singleItemType = passedArray[arrayIndexCount+1];
			                }
							
							// Every cart in the record gets the same forced-stop flag from field
							// 4.
							trainInstance.GetComponent<Train>()._playerForceStop = boolCache;
							// Registered once, under the cart's transform instance id converted to
							// a string.
							if (!_idToTransformReferencesSetFrontTrain.ContainsKey(trainInstance.transform.GetInstanceID().ToString()))
							{
								_idToTransformReferencesSetFrontTrain.Add(trainInstance.transform.GetInstanceID().ToString(),trainInstance.GetComponent<Train>());
							}
							trainInstance.GetComponent<Train>()._passedFirstTube = bool.Parse(passedArray[arrayIndexCount + 2]);
							trainInstance.GetComponent<Train>()._passedSecondTube = bool.Parse(passedArray[arrayIndexCount + 3]);
							trainInstance.GetComponent<Train>()._passedThirdTube = bool.Parse(passedArray[arrayIndexCount + 4]);
							// The selection marker is hidden on each restored cart.
							trainInstance.GetComponent<PlayerSelectionAndHover>()._selectionObject.gameObject.SetActive(false);
						}
					}
					// Advances to the next cart's five fields.
					arrayIndexCount+=5;
				}
				break;
			// Claw train records share the cart header. Each train then takes nine fields:
			// rotation x, y, z and w, box type or none, box creator id or none, and three tube
			// flags.
			case "ClawTrain":
				ClawTrack currentClawTrack = _idToTransformReferences[passedArray[1].Trim()].GetComponent<ClawTrack>();
				currentClawTrack.SetUpDirectionArrows();
				bezierTime = float.Parse(passedArray[2]);
				movingForward = bool.Parse(passedArray[3]);
				boolCache = bool.Parse(passedArray[4]);
				cacheDict.Clear();
				arrayIndexCount = 5;
				trainInstance = null;
				while (arrayIndexCount < passedArray.Length)
				{
					// Each pass asks the claw track to add one train at the saved time and
					// direction, then restores whichever contained trains cacheDict has not yet
					// seen.
					currentClawTrack.GetComponent<TrackIDHolder>().ClawTrainIncreaseCount(bezierTime,movingForward,true);
					foreach (int idVal in currentClawTrack.GetComponent<TrackIDHolder>()._containedTrains.Keys)
					{
						if (!cacheDict.ContainsKey(idVal))
						{
							trainInstance = currentClawTrack.GetComponent<TrackIDHolder>()._containedTrains[idVal];
							cacheDict.Add(idVal,true);
							// The saved rotation replaces the one the track gave the new train.
							trainInstance.transform.rotation = new Quaternion(float.Parse(passedArray[arrayIndexCount]),float.Parse(passedArray[arrayIndexCount+1]),
								float.Parse(passedArray[arrayIndexCount+2]),float.Parse(passedArray[arrayIndexCount+3]));
							// Here none means no box. Otherwise a box is created, given its type,
							// and parented to the grabber at local zero.
							if (passedArray[arrayIndexCount+4] != "none")
							{
								spawnObject = Instantiate(_boxPrefab);
								spawnObject.gameObject.SetActive(true);
								boxCache = spawnObject.GetComponent<Box>();
								boxCache.ChangeResourcePlane(true,passedArray[arrayIndexCount+4],true);
								if (passedArray[arrayIndexCount+5] != "none")
								{
									// The creator must have been registered by an earlier
									// BoxCreator record, and the box is added to its _totalBoxes.
									boxCache._myCreator = _idToTransformReferences[passedArray[arrayIndexCount+5]].GetComponent<BoxCreator>();
									boxCache._myCreator._totalBoxes.Add(boxCache);
								}
								trainInstance.GetComponent<ClawTrain>()._myBox = boxCache;
								boxCache.transform.SetParent(trainInstance.GetComponent<ClawTrain>()._grabberPart);
								boxCache.transform.localPosition = Vector3.zero;
							}
							// The forced-stop flag from field 4 applies to every train in the
							// record.
							trainInstance.GetComponent<ClawTrain>()._playerForceStop = boolCache;
							if (!_idToTransformReferencesSetFrontClaw.ContainsKey(trainInstance.transform.GetInstanceID().ToString()))
							{
								_idToTransformReferencesSetFrontClaw.Add(trainInstance.transform.GetInstanceID().ToString(),trainInstance.GetComponent<ClawTrain>());
							}
							trainInstance.GetComponent<ClawTrain>()._passedFirstTube = bool.Parse(passedArray[arrayIndexCount + 6]);
							trainInstance.GetComponent<ClawTrain>()._passedSecondTube = bool.Parse(passedArray[arrayIndexCount + 7]);
							trainInstance.GetComponent<ClawTrain>()._passedThirdTube = bool.Parse(passedArray[arrayIndexCount + 8]);
							trainInstance.GetComponent<PlayerSelectionAndHover>()._selectionObject.gameObject.SetActive(false);
						}
					}
					// Advances to the next train's nine fields.
					arrayIndexCount+=9;
				}
				break;
			// The truck pit stop layout has no stop field. Ids start at field 8 and run to a break
			// marker; then b holds the report priority, and every field after it is an accepted
			// resource type.
			case "TruckPitStopStation":
				spawnObject = Instantiate(_truckPitStopPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				// The mesh is registered before the pose is rewritten and before activation.
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (passedArray[arrayIndexCount] != "break")
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						// The offset here is 8, so the id at field 8+i goes to keyList[i].
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}

				arrayIndexCount++;
				TruckTrack myLoadingStation = null;
				// The first track in the collection marked _isLoadStation is used. If none is
				// marked, the priority and types are not read at all.
				foreach (Track thisTruckTrack in spawnObject.transform.GetComponent<TruckPitStopTrackCollection>()._trackCollection)
				{
					if (thisTruckTrack.GetComponent<TruckTrack>()._isLoadStation)
					{
						myLoadingStation = thisTruckTrack.GetComponent<TruckTrack>();
						break;
					}
				}
				if (myLoadingStation != null)
				{
					// Cleared before activation; SetItemTypeAndReportPriority is then called
					// explicitly below with the loaded values.
					myLoadingStation._setItemTypeAndReportPriorityStart = false;
				}
				spawnObject.gameObject.SetActive(true);
				if (myLoadingStation != null)
				{
					myLoadingStation._reportPriority = int.Parse(passedArray[arrayIndexCount]);
					arrayIndexCount++;
					List<string> newTypeList = new List<string>();
					int acceptedTypesCount = 0;
					// A type listed twice makes Dictionary.Add throw. The list keeps the types in
					// the order they were saved.
					while (arrayIndexCount < passedArray.Length)
					{
						myLoadingStation._acceptedResourceDict.Add(passedArray[arrayIndexCount],true);
						newTypeList.Add(passedArray[arrayIndexCount]);
						arrayIndexCount++;
						acceptedTypesCount++;
					}
					// With no types after the priority, the station accepts all types and reports
					// its own _itemTypesToReport. With Iron and Coal after the priority, exactly
					// those two are reported with the saved priority.
					if (acceptedTypesCount == 0)
					{
						myLoadingStation.AcceptAllTypesPitStopItems();
						myLoadingStation.SetItemTypeAndReportPriority(myLoadingStation._itemTypesToReport,myLoadingStation._reportPriority);
					}
					else
					{
						myLoadingStation.SetItemTypeAndReportPriority(newTypeList,myLoadingStation._reportPriority);
					}
				}

				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Train and truck track records have no stop field: ids start at field 8 and run to
			// the end. _playerMade is cleared and the mesh registered before the pose is rewritten
			// and the piece activated.
			case "TrainTrackSMoveR":
				spawnObject = Instantiate(_trainTrackSMoveRPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				// Field 8+i pairs with keyList[i] for every field to the end of the record.
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as TrainTrackSMoveR, using the left prefab.
			case "TrainTrackSMoveL":
				spawnObject = Instantiate(_trainTrackSMoveLPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as TrainTrackSMoveR, using the straight truck track prefab.
			case "TruckTrackSingle":
				spawnObject = Instantiate(_truckTrackStraightPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Crossing pieces follow the same steps, with ids from field 8 to the end.
			case "TruckXTruck":
				spawnObject = Instantiate(_truckTrackXTruckPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Crossing piece with ids from field 8 to the end.
			case "TrainXTruck":
				spawnObject = Instantiate(_trainTrackXTruckPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Crossing piece with ids from field 8 to the end.
			case "TrainXTrain":
				spawnObject = Instantiate(_trainTrackXTrainPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Crossing piece with ids from field 8 to the end.
			case "TruckXTrain":
				spawnObject = Instantiate(_truckTrackXTrainPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as TruckTrackSingle, using the right S-move prefab.
			case "TruckTrackSMoveR":
				spawnObject = Instantiate(_truckTrackSMoveRPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as TruckTrackSingle, using the left S-move prefab.
			case "TruckTrackSMoveL":
				spawnObject = Instantiate(_truckTrackSMoveLPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
				spawnObject.gameObject.SetActive(true);
				planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as TruckTrackSingle, using the turn prefab.
			case "TruckTrackTurn":
				spawnObject = Instantiate(_truckTrackTurnPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<Track>()._playerMade = false;
				spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
                {
                	if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
                }
                spawnObject.gameObject.SetActive(true);
                planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// The last field is the entrance's own id, registered for the whole object after the
			// plane step; the ids before it pair with keyList. With 12 fields, fields 8 to 10 map
			// to keyList[0..2] and field 11 goes to the entrance.
			case "TruckTrackTunnelEntrance":
				spawnObject = Instantiate(_truckTrackTunnelEntrancePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				// Stops one short of the end, leaving arrayIndexCount on the last field for the
				// registration below.
				while (arrayIndexCount < passedArray.Length - 1)
                {
                	if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
                }
                spawnObject.gameObject.SetActive(true);
                planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				// The entrance's own id maps to the root transform rather than to any keyList
				// entry.
				if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
				{
					_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),spawnObject.transform);
				}
				break;
			// Exit pieces have no trailing id of their own; every field from 8 is paired with
			// keyList.
			case "TruckTrackTunnelExit":
				spawnObject = Instantiate(_truckTrackTunnelExitPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
                {
                	if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
                }
                spawnObject.gameObject.SetActive(true);
                planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Train track pieces register ids from field 8 to the end; unlike the truck pieces,
			// _playerMade and RegisterMesh are not touched here.
			case "TrainTrackSingle":
				spawnObject = Instantiate(_trainTrackSinglePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
                spawnObject.gameObject.SetActive(true);
                planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Same fields and steps as TrainTrackSingle, using the turn prefab.
			case "TrainTrackTurn":
				spawnObject = Instantiate(_trainTrackTurnPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
                spawnObject.gameObject.SetActive(true);
                planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Field 8 is the saved fully-arrived state, and ids start at field 9.
			case "TrainTrackTunnelEntrance":
				spawnObject = Instantiate(_trainTrackTunnelEntrancePrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<BigTrainTunnelEntrance>()._trainFullyArrived = bool.Parse(passedArray[8]);
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				// With ids at 9 to 11, the entrance id at 12, the break at 13 and the wait time at
				// 14, the loop registers fields 9 to 11 and leaves arrayIndexCount at 12.
				arrayIndexCount = 9;
				// The track ids run up to the entrance's own id, the field before "break"; the loop
				// stops on it, and it is registered below as the entrance's id.
				while (arrayIndexCount < passedArray.Length - 1 && passedArray[arrayIndexCount + 1] != "break")
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 9]);
					}
					arrayIndexCount++;
				}
                spawnObject.gameObject.SetActive(true);
                planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
				{
					_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),spawnObject.transform);
				}
				// The wait time follows "break".
				spawnObject.transform.GetComponent<BigTrainTunnelEntrance>().SetCurrentWaitTime(float.Parse(passedArray[arrayIndexCount + 2]));
				break;
			// Exit records have ids from field 8 to the end and no state field.
			case "TrainTrackTunnelExit":
				spawnObject = Instantiate(_trainTrackTunnelExitPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				checkDict = new Dictionary<int,Transform>();
				keyList = new List<Transform>();
				TransformReferencesTrack(spawnObject.transform,checkDict,keyList);
				arrayIndexCount = 8;
				while (arrayIndexCount < passedArray.Length)
				{
					if (!_idToTransformReferences.ContainsKey(passedArray[arrayIndexCount]))
					{
						_idToTransformReferences.Add(passedArray[arrayIndexCount].Trim(),keyList[arrayIndexCount - 8]);
					}
					arrayIndexCount++;
				}
                spawnObject.gameObject.SetActive(true);
                planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyAOPlane();
				boolCache = false;
				if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
				{
					boolCache = true;
					planeCache._registersMeshOnAwake = true;
					planeCache.gameObject.SetActive(true);
				}
				if (boolCache == false)
				{
					planeCache = spawnObject.transform.GetComponent<TrainMeshReference>().GetMyDirtPlane();
					if (planeCache != null && planeCache.transform.GetComponent<DirtPlane>().ShouldBeActive())
					{
						planeCache._registersMeshOnAwake = true;
						planeCache.gameObject.SetActive(true);
					}
				}
				break;
			// Truck records: field 1 is the tunnel entrance id or none, 2 the track id, 3 the
			// bezier time, 4 the direction and 5 whether the truck is stopped at a load station.
			// Then come three fields per load station of the truck (box type or none, creator id
			// or none, station id), then an optional leave timer.
			case "Truck":
				TruckTunnelEntrance truckTunnelEntrace = null;
				if (passedArray[1] != "none")
				{
					truckTunnelEntrace = _idToTransformReferences[passedArray[1]].GetComponent<TruckTunnelEntrance>();
				}
				// Both ids must already be registered by earlier records; the track id is trimmed
				// before lookup.
				currentTrack = _idToTransformReferences[passedArray[2].Trim()].GetComponent<Track>();
				currentTrack.SetUpDirectionArrows();
				bezierTime = float.Parse(passedArray[3]);
				movingForward = bool.Parse(passedArray[4]);
				bool stoppedAtLoadStation = bool.Parse(passedArray[5]);
				GameObject createTruck = Instantiate(_truckPrefab);
				Truck theTruck = createTruck.GetComponent<Truck>();
				theTruck._bezierTime = bezierTime;
				theTruck._movingForward = movingForward;
				theTruck._currentTrack = currentTrack;
				// Position and rotation come from the track curve at the saved time, not from
				// stored coordinates.
				theTruck.transform.position = theTruck._currentTrack.BezierTimeToPosition(bezierTime);
				theTruck.transform.rotation = theTruck._currentTrack.BezierTimeToRotation(bezierTime,currentTrack,movingForward);
				theTruck._myEntrance = truckTunnelEntrace;
				// Announces the truck to the track's TrackIDHolder under its transform instance
				// id.
				currentTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(theTruck.transform.GetInstanceID(),theTruck.transform.gameObject);
				intCache = 6;
				// The stations are walked in the order of _myLoadStations, which must match the
				// order they were saved in. With two stations, fields 6 to 8 and 9 to 11 belong to
				// them, and a leave timer, if present, is at 12.
				foreach (ConveyorUnloadingStation myLoadStation in theTruck._myLoadStations)
				{
					// A box is made only when the type field is not none. Either way the cursor
					// ends on the station id, after stepping over the creator field.
					if (passedArray[intCache] != "none")
					{
						GameObject newBox = Instantiate(_boxPrefab);
						newBox.gameObject.SetActive(true);
						boxCache = newBox.GetComponent<Box>();
						boxCache.ChangeResourcePlane(true,passedArray[intCache],true);
						myLoadStation.PlaceBoxOn(boxCache);
						boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
						intCache++;
						if (passedArray[intCache] != "none")
						{
							boxCache._myCreator = _idToTransformReferences[passedArray[intCache]].GetComponent<BoxCreator>();
							boxCache._myCreator._totalBoxes.Add(boxCache);
						}
						intCache++;
					}
					else
					{
						intCache+= 2;
					}
					// Each station is registered under its saved id; a repeated id makes Add
					// throw.
					_idToTransformReferences.Add(passedArray[intCache],myLoadStation.transform);
					intCache++;
				}
				// Records without a leave timer keep the truck's default _currentLeaveTimer.
				if (intCache < passedArray.Length)
				{
					theTruck._currentLeaveTimer = float.Parse(passedArray[intCache]);
					Debug.LogError("leave timer: " + theTruck._currentLeaveTimer);
				}
				Debug.LogError("stoppedAtLoadStation: " + stoppedAtLoadStation);
				// A truck saved at a load station is forced back into its stopped state there;
				// otherwise LeaveTruckPitStopOnMapReload is called.
				if (stoppedAtLoadStation)
				{
					theTruck.LoadStationBehaviorForceStop(theTruck._currentTrack);
				}
				else
				{
					theTruck.LeaveTruckPitStopOnMapReload();
				}
				break;
			// Train records: field 1 is the tunnel entrance id or none, 2 the track id, 3 the
			// bezier time, 4 the direction and 5 whether the lead car is an engine. Fields 6 and 7
			// are the lead car's cargo amount and type, 8 to 10 its tube flags, and then come five
			// fields per following car. A 21-field record has two following cars, at fields 11 to
			// 15 and 16 to 20.
			case "Train":
				BigTrainTunnelEntrance tunnelEntrance = null;
				if (passedArray[1] != "none")
				{
					tunnelEntrance = _idToTransformReferences[passedArray[1]].GetComponent<BigTrainTunnelEntrance>();
				}
				currentTrack = _idToTransformReferences[passedArray[2].Trim()].GetComponent<Track>();
				currentTrack.SetUpDirectionArrows();
				bezierTime = float.Parse(passedArray[3]);
				movingForward = bool.Parse(passedArray[4]);
				boolCache = bool.Parse(passedArray[5]);
				cacheDict.Clear();
				BigTrain theTrain = null;
				BigTrain frontBigTrainCache = null;
				BigTrain finalTrain = null;

				// Only the engine branch links the tunnel entrance back through _myTrain. That
				// branch does not read fields 6 and 7, while the other branch reads cargo from
				// them.
				if (boolCache)
				{
					GameObject spawnTrain = Instantiate(_trainEnginePrefab);
					theTrain = spawnTrain.GetComponent<BigTrain>();
					frontBigTrainCache = theTrain;
					// The lead car's _frontTrain is itself, and every car added below points to it
					// too.
					theTrain._frontTrain = frontBigTrainCache;
					theTrain._bezierTime = bezierTime;
					theTrain._movingForward = movingForward;
					theTrain._currentTrack = currentTrack;
					theTrain.transform.position = theTrain._currentTrack.BezierTimeToPosition(bezierTime);
					theTrain.transform.rotation = theTrain._currentTrack.BezierTimeToRotation(bezierTime,currentTrack,movingForward);
					theTrain._trainInFront = false;
					theTrain._myEntrance = tunnelEntrance;
					if (tunnelEntrance != null)
					{
						tunnelEntrance._myTrain = theTrain;
					}
					currentTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(theTrain.transform.GetInstanceID(),theTrain.transform.gameObject);
					theTrain._passedFirstTube = bool.Parse(passedArray[8]);
					theTrain._passedSecondTube = bool.Parse(passedArray[9]);
					theTrain._passedThirdTube = bool.Parse(passedArray[10]);
				}
				else
				{
					GameObject spawnTrain = Instantiate(_trainCaboosePrefab);
					theTrain = spawnTrain.GetComponent<BigTrain>();
					theTrain._bezierTime = bezierTime;
					frontBigTrainCache = theTrain;
					theTrain._frontTrain = frontBigTrainCache;
					theTrain._movingForward = movingForward;
					theTrain._currentTrack = currentTrack;
					theTrain.transform.position = theTrain._currentTrack.BezierTimeToPosition(bezierTime);
					theTrain.transform.rotation = theTrain._currentTrack.BezierTimeToRotation(bezierTime,currentTrack,movingForward);
					theTrain._trainInFront = false;
					theTrain._myEntrance = tunnelEntrance;
					currentTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(theTrain.transform.GetInstanceID(),theTrain.transform.gameObject);
					int addVal = int.Parse(passedArray[6]);
					// Cargo is written only for a positive amount; zero leaves the container as
					// the prefab has it.
					if (addVal > 0)
					{
						theTrain._myContainer._singleItemType = passedArray[7];
						theTrain._myContainer._itemAmount = addVal;
					}
					theTrain._passedFirstTube = bool.Parse(passedArray[8]);
					theTrain._passedSecondTube = bool.Parse(passedArray[9]);
					theTrain._passedThirdTube = bool.Parse(passedArray[10]);
				}
				// Each car is registered once in TrainManager._trainDict under its transform
				// instance id.
				if (!Camera.main.transform.GetComponent<TrainManager>()._trainDict.ContainsKey(theTrain.transform.GetInstanceID()))
				{
					Camera.main.transform.GetComponent<TrainManager>()._trainDict.Add(theTrain.transform.GetInstanceID(),theTrain.transform.GetComponent<BigTrain>());
				}
				arrayIndexCount = 11;
				trainInstance = null;
				// finalTrain starts as the lead car, so a train with no following cars ends with
				// the lead car marked as caboose.
				finalTrain = theTrain;
				finalTrain._caboose = false;
				while (arrayIndexCount < passedArray.Length)
				{
					BigTrain previousTrain = theTrain;
					GameObject spawnTrain = Instantiate(_trainCaboosePrefab);
					spawnTrain.gameObject.SetActive(true);
					theTrain = spawnTrain.GetComponent<BigTrain>();
					theTrain._frontTrain = frontBigTrainCache;
					theTrain._caboose = false;
					finalTrain = theTrain;
					theTrain._attachedTrainInFront = previousTrain;
					previousTrain._attachedTrainBehind = theTrain;
					// Each car is placed where the car ahead reports the one behind would be. The
					// out values replace currentTrack, bezierTime and movingForward.
					previousTrain.GetWhereBehindTrainWouldBe(out currentTrack,out bezierTime,out movingForward);
					// With no track behind, the chain stops: the new car is unlinked and
					// deactivated, the car ahead becomes the last, and the cursor is pushed past
					// the end so the loop exits.
					if (currentTrack != null)
					{
						theTrain._movingForward = movingForward;
						theTrain._currentTrack = currentTrack;
						theTrain._bezierTime = bezierTime;
						theTrain.transform.position = theTrain._currentTrack.BezierTimeToPosition(bezierTime);
						theTrain.transform.rotation = theTrain._currentTrack.BezierTimeToRotation(bezierTime,currentTrack,movingForward);
						theTrain._trainInFront = true;
						theTrain._myEntrance = tunnelEntrance;
						currentTrack.transform.GetComponent<TrackIDHolder>().SpreadNewTrain(theTrain.transform.GetInstanceID(),theTrain.transform.gameObject);
						int addVal = int.Parse(passedArray[arrayIndexCount]);
						if (addVal > 0)
						{
							theTrain._myContainer._singleItemType = passedArray[arrayIndexCount + 1];
							theTrain._myContainer._itemAmount = addVal;
						}

						if (!Camera.main.transform.GetComponent<TrainManager>()._trainDict.ContainsKey(theTrain.transform.GetInstanceID()))
						{
							Camera.main.transform.GetComponent<TrainManager>()._trainDict.Add(theTrain.transform.GetInstanceID(),theTrain.transform.GetComponent<BigTrain>());
						}

						theTrain._passedFirstTube = bool.Parse(passedArray[arrayIndexCount + 2]);
						theTrain._passedSecondTube = bool.Parse(passedArray[arrayIndexCount + 3]);
						theTrain._passedThirdTube = bool.Parse(passedArray[arrayIndexCount + 4]);

						arrayIndexCount+=5;
						// The lead car registers each newly placed car's track.
						frontBigTrainCache.RegisterIDAndStopFromLoad(theTrain._currentTrack);
					}
					else
					{
						finalTrain = previousTrain;
						previousTrain._attachedTrainBehind = null;
						spawnTrain.gameObject.SetActive(false);
						arrayIndexCount += 99999;
					}
				}
				// Only the last linked car is flagged as caboose; all others were set false as
				// they were added.
				finalTrain._caboose = true;
				break;
			// Box creator layout: field 8 is its id, 9 the boxes in circulation, 10 and 11 a box
			// on station 0 and its type, 12 and 13 the same for station 1. Three container amount
			// and type pairs follow at 14 to 19, then an optional on state at 20.
			case "BoxCreator":
				spawnObject = Instantiate(_boxCreatorPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				BoxCreator thisBoxCreator = spawnObject.transform.GetComponent<BoxCreator>();
				// Registered before its boxes are made, so later records can point boxes at this
				// creator; a repeated id throws.
				_idToTransformReferences.Add(passedArray[8],spawnObject.transform);
				thisBoxCreator._boxesInCirculation = int.Parse(passedArray[9]);
				thisBoxCreator.gameObject.SetActive(true);
				if (bool.Parse(passedArray[10]))
                {
                    GameObject spawnBox = Instantiate(_boxPrefab);
                    spawnBox.gameObject.SetActive(true);
                    boxCache = spawnBox.GetComponent<Box>();
                    boxCache._myCreator = thisBoxCreator;
                    // The box's type is set only when the field is not none; a box is still placed
                    // when the type is none.
                    if (passedArray[11] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[11],true);
					}
                    thisBoxCreator._loadStation0.PlaceBoxOn(boxCache);

                    // Every box placed here is counted in the creator's _totalBoxes.
                    thisBoxCreator._totalBoxes.Add(boxCache);
                    boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
                    boxCache.RegisterMeshToFactoryCeilingOnReload();
                }
                if (bool.Parse(passedArray[12]))
                {
                    GameObject spawnBox = Instantiate(_boxPrefab);
                    spawnBox.gameObject.SetActive(true);
                    boxCache = spawnBox.GetComponent<Box>();
                    boxCache._myCreator = thisBoxCreator;
                    if (passedArray[13] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[13],true);
					}
                    thisBoxCreator._loadStation1.PlaceBoxOn(boxCache);
                    thisBoxCreator._totalBoxes.Add(boxCache);
                    boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
                    boxCache.RegisterMeshToFactoryCeilingOnReload();
                }
                intCache = int.Parse(passedArray[14]);
                // A container is filled only for a positive amount. With 0 its type field is not
                // read, and the container stays as the prefab has it.
                if (intCache > 0)
                {
                    thisBoxCreator._myContainer0._singleItemType = passedArray[15];
                    thisBoxCreator._myContainer0._ItemAmount = intCache;
                }
                intCache = int.Parse(passedArray[16]);
                if (intCache > 0)
                {
                    thisBoxCreator._myContainer1._singleItemType = passedArray[17];
                    thisBoxCreator._myContainer1._ItemAmount = intCache;
                }
                intCache = int.Parse(passedArray[18]);
                if (intCache > 0)
                {
                    thisBoxCreator._myContainer2._singleItemType = passedArray[19];
                    thisBoxCreator._myContainer2._ItemAmount = intCache;
                }
                // Records that end at field 19 keep the prefab's _isOn.
                if (passedArray.Length > 20)
                {
                	thisBoxCreator._isOn = bool.Parse(passedArray[20]);
                }

				// Plane meshes are turned on through ActivatePlaneMeshesOfObject rather than
				// through the inline plane choice the tracks use.
				ActivatePlaneMeshesOfObject(spawnObject);
				break;
			// Load station layout: field 8 is whether a box is on it, 9 the box type, 10 the box's
			// creator id, 11 the on state, 12 the report priority and 13 the station's id. Every
			// field from 14 is an accepted type.
			case "LoadStation":
				spawnObject = Instantiate(_loadstationPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				// Flagged as loaded from a save before activation.
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._loadedFromSave = true;

				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.gameObject.SetActive(true);
				// The priority is written after activation.
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._reportPriority = int.Parse(passedArray[12]);
				if (bool.Parse(passedArray[8]))
				{
					GameObject spawnBox = Instantiate(_boxPrefab);
					spawnBox.gameObject.SetActive(true);
					boxCache = spawnBox.GetComponent<Box>();
					if (passedArray[9] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[9],true);
					}
					spawnObject.transform.GetComponent<ConveyorUnloadingStation>().PlaceBoxOn(boxCache);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					if (passedArray[10] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[10]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
				}
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._on = bool.Parse(passedArray[11]);
				_idToTransformReferences.Add(passedArray[13],spawnObject.transform);
				intCache = 14;
				// Both type collections are emptied first, so the saved list replaces the
				// prefab's. A record ending at field 13 leaves the station with no accepted types.
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._acceptedResourceDict.Clear();
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._allPossibleItemTypes.Clear();
				while (intCache < passedArray.Length)
				{
					spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._acceptedResourceDict.Add(passedArray[intCache],true);
					spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._allPossibleItemTypes.Add(passedArray[intCache]);
					intCache++;
				}
				ActivatePlaneMeshesOfObject(spawnObject);
				break;
			// Unload stations share fields 8 to 12 with load stations, but field 13 is whether
			// every crate is destroyed and field 14 is the id. No accepted types follow.
			case "UnloadStation":
				spawnObject = Instantiate(_unloadstationPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._loadedFromSave = true;
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.gameObject.SetActive(true);
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._reportPriority = int.Parse(passedArray[12]);
				if (bool.Parse(passedArray[8]))
				{
					GameObject spawnBox = Instantiate(_boxPrefab);
					spawnBox.gameObject.SetActive(true);
					boxCache = spawnBox.GetComponent<Box>();
					if (passedArray[9] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[9],true);
					}
					spawnObject.transform.GetComponent<ConveyorUnloadingStation>().PlaceBoxOn(boxCache);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					if (passedArray[10] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[10]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
				}
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._on = bool.Parse(passedArray[11]);
				spawnObject.transform.GetComponent<ConveyorUnloadingStation>()._destroysAllCrates = bool.Parse(passedArray[13]);
				_idToTransformReferences.Add(passedArray[14],spawnObject.transform);
				ActivatePlaneMeshesOfObject(spawnObject);
				break;
			// Conveyor layout: field 8 is noBox for an empty belt, none for an untyped box, or the
			// box type; field 9 is the creator id or none.
			case "ConveyorStraight":
				spawnObject = Instantiate(_conveyorStraightPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<ConveyorTrigger>()._playerMade = false;
				spawnObject.gameObject.SetActive(true);
				// ForceAwakeCode is called right after activation, before any box is added.
				spawnObject.GetComponent<ConveyorTrigger>().ForceAwakeCode();

				if (passedArray[8] != "noBox")
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
                	ConveyorTrigger thisConveyor = spawnObject.transform.GetComponent<ConveyorTrigger>();
                	// The box is listed on the conveyor, positioned in the conveyor's local frame,
                	// then unparented. SetParent(null) keeps world position by default, so the box
                	// stays where it was placed without following the conveyor.
                	thisConveyor._myItems.Add(boxCache.transform);
		    		boxCache.transform.SetParent(thisConveyor.transform);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					boxCache.transform.SetParent(null);
					if (passedArray[8] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[8],true);
					}
					if (passedArray[9] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[9]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
                }
                ActivatePlaneMeshesOfObject(spawnObject);
                // The mesh is registered last, after the plane meshes.
                spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				break;
			// Same fields and steps as ConveyorStraight, using the right-turn prefab.
			case "ConveyorTurnRight":
				spawnObject = Instantiate(_conveyorTurnRightPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<ConveyorTrigger>()._playerMade = false;
                spawnObject.gameObject.SetActive(true);
                spawnObject.GetComponent<ConveyorTrigger>().ForceAwakeCode();
                if (passedArray[8] != "noBox")
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
                	ConveyorTrigger thisConveyor = spawnObject.transform.GetComponent<ConveyorTrigger>();
                	thisConveyor._myItems.Add(boxCache.transform);
		    		boxCache.transform.SetParent(thisConveyor.transform);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					boxCache.transform.SetParent(null);
					if (passedArray[8] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[8],true);
					}
					if (passedArray[9] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[9]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
                }
                ActivatePlaneMeshesOfObject(spawnObject);
                spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				break;
			// Same fields and steps as ConveyorStraight, using the left-turn prefab.
			case "ConveyorTurnLeft":
				spawnObject = Instantiate(_conveyorTurnLeftPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.position = new Vector3(float.Parse(passedArray[1]),float.Parse(passedArray[2]),float.Parse(passedArray[3]));
				spawnObject.transform.rotation = new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7]));
				spawnObject.transform.GetComponent<ConveyorTrigger>()._playerMade = false;
                spawnObject.gameObject.SetActive(true);
                spawnObject.GetComponent<ConveyorTrigger>().ForceAwakeCode();
                if (passedArray[8] != "noBox")
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
                	ConveyorTrigger thisConveyor = spawnObject.transform.GetComponent<ConveyorTrigger>();
                	thisConveyor._myItems.Add(boxCache.transform);
		    		boxCache.transform.SetParent(thisConveyor.transform);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					boxCache.transform.SetParent(null);
					if (passedArray[8] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[8],true);
					}
					if (passedArray[9] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[9]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
                }
                ActivatePlaneMeshesOfObject(spawnObject);
                spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				break;
			// Transfer claw layout: field 8 is noBox, none or a box type, 9 the creator id, 10 and
			// 11 the skip and current skip numbers, and 12 the on state. Accepted types run from
			// 13 to the end.
			case "TransferClaw":
				spawnObject = Instantiate(_transferClawPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				if (passedArray[8] != "noBox")
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
                	Transform grabberTransform = spawnObject.GetComponent<RobotArm>()._grabberPart;
		    		// The box stays parented to the grabber at its fixed local offset.
		    		boxCache.transform.SetParent(grabberTransform);
					boxCache.transform.localPosition = new Vector3(0.0f,0.0f,-0.735f);
					if (passedArray[8] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[8],true);
					}
					if (passedArray[9] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[9]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
                }
                spawnObject.transform.GetComponent<RobotArm>()._skipNumber = int.Parse(passedArray[10]);
                spawnObject.transform.GetComponent<RobotArm>()._currentSkipNumber = int.Parse(passedArray[11]);
                spawnObject.GetComponent<RobotArm>()._isOn = bool.Parse(passedArray[12]);
                intCache = 13;
                while (intCache < passedArray.Length)
                {
                	// emptyBox in the list is stored as the empty-string type. Other names are
                	// stored as written, and a repeat makes Add throw.
                	if (passedArray[intCache] == "emptyBox")
					{
						spawnObject.GetComponent<RobotArm>()._acceptedTransferTypes.Add(string.Empty,true);
					}
					else
					{
						spawnObject.GetComponent<RobotArm>()._acceptedTransferTypes.Add(passedArray[intCache],true);
					}
					intCache++;
                }
                ActivatePlaneMeshesOfObject(spawnObject);
                spawnObject.transform.GetComponent<TrainMeshReference>()._myTrainMesh.RegisterMesh();
				break;
			// Robot layout: field 8 is the held box type, where none means no box; 9 the creator
			// id; 10 and 11 the ids of the objects to bring to and from; and an optional 12 the
			// box delete timer.
			case "Robot":
				spawnObject = Instantiate(_robotPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				Robot thisRobot = spawnObject.transform.GetComponent<Robot>();

				if (passedArray[8] != "none")
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
                	Transform robotBoxTransform = spawnObject.GetComponent<Robot>()._holdBoxTransform;
		    		boxCache.transform.SetParent(robotBoxTransform);
					boxCache.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
					boxCache.ChangeResourcePlane(true,passedArray[8],true);
					if (passedArray[9] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[9]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
		    		// The held box's renderer joins the robot's renderers, and its type becomes
		    		// the robot's box type.
		    		thisRobot._myHeldBox = boxCache;
		    		thisRobot._myRenderers.Add(thisRobot._myHeldBox._myRenderer);
		    		thisRobot._myBoxItemType = thisRobot._myHeldBox._itemType;
		    		thisRobot._myHeldBox.transform.SetParent(thisRobot._holdBoxTransform);
                }
                if (passedArray[10] != "none")
				{
					// Both targets must already be registered by earlier records.
					thisRobot._bringToTarget = _idToTransformReferences[passedArray[10]].gameObject; 
				}
				if (passedArray[11] != "none")
				{
					thisRobot._bringFromTarget = _idToTransformReferences[passedArray[11]].gameObject; 
				}
				if (passedArray.Length > 12)
				{
					thisRobot._boxDeleteTimeCurrent = float.Parse(passedArray[12]);
				}
                // Activated once everything is in place, then AwakeFunction and StartupFunction
                // are called explicitly in that order.
                thisRobot.gameObject.SetActive(true);
                thisRobot.AwakeFunction();
                thisRobot.StartupFunction();
				break;
			// Rocket layout: fields 8 to 10 describe a box on the entry station (present, type,
			// creator), 11 to 13 the same for the consume station, and 14 whether its claw is
			// paused. Item amount pairs follow for the base and then for the rocket, each list
			// closed by break, then six rocket fields and two optional station ids.
			case "Rocket":
				spawnObject = Instantiate(_rocketPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.gameObject.SetActive(true);
				if (bool.Parse(passedArray[8]))
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
					if (passedArray[9] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[9],true);
					}
					spawnObject.GetComponent<RocketContainer>()._entryCLS.PlaceBoxOn(boxCache);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					if (passedArray[10] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[10]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
                }
                if (bool.Parse(passedArray[11]))
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
					if (passedArray[12] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[12],true);
					}
					spawnObject.GetComponent<RocketContainer>()._myConsumeStation.PlaceBoxOn(boxCache);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					if (passedArray[13] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[13]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
                }
                if (bool.Parse(passedArray[14]))
                {
                	spawnObject.GetComponent<RocketContainer>()._myConsumeStation._clawPaused = true;
                }
                intCache = 15;
                RocketContainer rocketContainer = spawnObject.transform.GetComponent<RocketContainer>();
                RocketBaseRocket rocket = rocketContainer._myRocket;
                // Base and rocket are set up before their amounts are read, so the saved pairs
                // overwrite whatever setup put in. The indexer adds a missing type or replaces an
                // existing one.
                rocketContainer.SetupRocketBase();
                rocket.SetupRocket();
                // Pairs run from field 15, type then amount, until break.
                while (passedArray[intCache] != "break")
				{
					rocketContainer._itemTypeToAmountDict[passedArray[intCache]] = int.Parse(passedArray[intCache + 1]);
					intCache+=2;
				}
				intCache++;
                while (passedArray[intCache] != "break")
				{
					rocket._itemTypeToAmountDict[passedArray[intCache]] = int.Parse(passedArray[intCache + 1]);
					intCache+=2;
				}
				// The cursor r now points past the second break: r is the saved item total, r+1
				// the upward velocity, r+2 launching, r+3 returning, r+4 the height and r+5 the
				// base's total.
				intCache++;
				rocket._rocketSavedWithAmount = int.Parse(passedArray[intCache]);
				rocket._totalItemsContained = rocket._rocketSavedWithAmount;
				rocket._launching = bool.Parse(passedArray[intCache + 2]);
				rocket._returning = bool.Parse(passedArray[intCache + 3]);
				// For a returning rocket saved lower than 10, returning is cleared, velocity set
				// to 0, and the flames shown at the listed scales. At 10 or above, the tower-down
				// animation plays and motion resumes at 1.01 times the saved velocity, so a saved
				// 4 becomes 4.04.
				if (rocket._returning)
				{
					if (float.Parse(passedArray[intCache + 4]) < 10.0f)
					{
						rocket._upVelocity = 0.0f;
						rocket._returning = false;
						rocket._mainRocketFlame.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
						rocket._mainRocketFlame.gameObject.SetActive(true);
						rocket._smallRocketFlame0.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
						rocket._smallRocketFlame0.gameObject.SetActive(true);
						rocket._smallRocketFlame1.transform.localScale = new Vector3(0.2f,0.2f,0.2f);
						rocket._smallRocketFlame1.gameObject.SetActive(true);
					}
					else
					{
						rocketContainer._launchTowerFirstFrameDownAnim.transform.GetComponent<MeshRenderer>().enabled = true;
						rocketContainer._launchTowerFirstFrameDownExtender.enabled = true;
						
						rocketContainer._launchTowerFirstFrameUp.transform.GetComponent<MeshRenderer>().enabled = false;
						rocketContainer._launchTowerFirstFrameUpExtender.enabled = false;
						rocketContainer._launchTowerFirstFrameDownAnim.Play();
						rocketContainer._playingTowerDown = true;
						rocketContainer._rocketOpen = false;
						rocketContainer._rocketLanded = false;

						rocket._upVelocity = float.Parse(passedArray[intCache + 1]) * 1.01f;
						rocket.transform.localPosition = new Vector3(rocket.transform.localPosition.x,
								float.Parse(passedArray[intCache + 4]),rocket.transform.localPosition.z);
					}
				}
				else
				{
					// A rocket that is not returning keeps its saved velocity and height as they
					// were.
					rocket._upVelocity = float.Parse(passedArray[intCache + 1]);
					rocket.transform.localPosition = new Vector3(rocket.transform.localPosition.x,
								float.Parse(passedArray[intCache + 4]),rocket.transform.localPosition.z);
				}
				rocketContainer._totalItemsContained = int.Parse(passedArray[intCache + 5]);
				// The stations' ids are optional in older records.
				if (passedArray.Length > intCache + 7)
				{
					// Both ids must be new keys; a repeat throws.
					_idToTransformReferences.Add(passedArray[intCache + 6],rocketContainer._entryCLS.transform);
					_idToTransformReferences.Add(passedArray[intCache + 7],rocketContainer._myConsumeStation.transform);
				}
				break;
			case "ResearchDome":
				spawnObject = Instantiate(_researchDome,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				// AwakeCode runs before the saved fields are written and before activation, so the
				// saved values are written over whatever it sets.
				ResearchDome thisDome = spawnObject.transform.GetComponent<ResearchDome>();
				thisDome.AwakeCode();
				thisDome._currentConversionTime = float.Parse(passedArray[8]);
				thisDome._heldResearchMoney = int.Parse(passedArray[9]);
				thisDome._myContainer._maxItemAmount = int.Parse(passedArray[10]);
				// Amount and type are applied only for a positive amount.
				if (int.Parse(passedArray[11]) > 0)
				{
					thisDome._myContainer._ItemAmount = int.Parse(passedArray[11]);
					thisDome._myContainer._singleItemType = passedArray[12];
				}
				intCache = 13;
				thisDome._currentItemsStored = 0;
				// Stored pairs run from field 13 to a break, and their amounts are summed: Iron 3
				// and Coal 2 give _currentItemsStored 5.
				while (passedArray[intCache] != "break")
                {
                    thisDome._storedItems[passedArray[intCache]] = int.Parse(passedArray[intCache + 1]);
                    thisDome._currentItemsStored += thisDome._storedItems[passedArray[intCache]];
                    intCache += 2;
                }
                intCache++;
                // Researched pairs run up to a second break, and the field after it holds the
                // research points.
                while (passedArray[intCache] != "break")
                {
                    thisDome._researchedItems[passedArray[intCache]] = int.Parse(passedArray[intCache + 1]);
                    intCache += 2;
                }
                intCache++;
				thisDome._heldResearchPoints = int.Parse(passedArray[intCache]);
				spawnObject.gameObject.SetActive(true);
				break;
			// Farm layout: field 8 is the growth stage, 9 whether a greenhouse is attached, 10 to
			// 13 its rotation and 14 the container amount. Fields 10 to 13 are read only when
			// field 9 is true, but they still hold their places.
			case "GreenFarm":
				spawnObject = Instantiate(_greenFarmPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				Farm thisFarm = spawnObject.transform.GetComponent<Farm>();
				thisFarm._incrementStage = int.Parse(passedArray[8]);
				// Stage 0 is hidden first, then the saved stage is shown. A stage past the last
				// index is clamped to it, so with four stages a saved 7 shows stage 3. A negative
				// stage throws.
				thisFarm._growthStages[0].enabled = false;
				if (thisFarm._incrementStage < thisFarm._growthStages.Count)
				{
					thisFarm._growthStages[thisFarm._incrementStage].enabled = true;
				}
				else
				{
					thisFarm._incrementStage = thisFarm._growthStages.Count - 1;
					thisFarm._growthStages[thisFarm._incrementStage].enabled = true;
				}
				// The cache is kept equal to the stage actually shown.
				thisFarm._incrementStageCache = thisFarm._incrementStage;
				if (bool.Parse(passedArray[9]))
				{
					thisFarm._attachedGreenhouse.gameObject.SetActive(true);
					thisFarm._attachedGreenhouse.transform.rotation = new Quaternion(float.Parse(passedArray[10]),float.Parse(passedArray[11]),
						float.Parse(passedArray[12]),float.Parse(passedArray[13]));
				}

				// Only the amount is restored here; no item type field is read.
				spawnObject.transform.GetComponent<BasicContainerStandalone>()._itemAmount = int.Parse(passedArray[14]);
				spawnObject.transform.GetComponent<BasicContainerStandalone>()._ItemAmount = int.Parse(passedArray[14]);

				spawnObject.gameObject.SetActive(true);
				break;
			// Same layout and steps as GreenFarm, using the red prefab.
			case "RedFarm":
				spawnObject = Instantiate(_redFarmPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				thisFarm = spawnObject.transform.GetComponent<Farm>();
				thisFarm._incrementStage = int.Parse(passedArray[8]);
				thisFarm._growthStages[0].enabled = false;
				if (thisFarm._incrementStage < thisFarm._growthStages.Count)
				{
					thisFarm._growthStages[thisFarm._incrementStage].enabled = true;
				}
				else
				{
					thisFarm._incrementStage = thisFarm._growthStages.Count - 1;
					thisFarm._growthStages[thisFarm._incrementStage].enabled = true;
				}
				thisFarm._incrementStageCache = thisFarm._incrementStage;
				if (bool.Parse(passedArray[9]))
				{
					thisFarm._attachedGreenhouse.gameObject.SetActive(true);
					thisFarm._attachedGreenhouse.transform.rotation = new Quaternion(float.Parse(passedArray[10]),float.Parse(passedArray[11]),
						float.Parse(passedArray[12]),float.Parse(passedArray[13]));
				}

				spawnObject.transform.GetComponent<BasicContainerStandalone>()._itemAmount = int.Parse(passedArray[14]);
				spawnObject.transform.GetComponent<BasicContainerStandalone>()._ItemAmount = int.Parse(passedArray[14]);

				spawnObject.gameObject.SetActive(true);
				break;
			// Refiner layout: three station pairs, entrance at 8 and 9, work at 10 and 11, exit at
			// 12 and 13. Each pair is a box field (noBox, none or a type) followed by a creator
			// id.
			case "Refiner":
				spawnObject = Instantiate(_refinerPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				Refiner thisRefiner = spawnObject.transform.GetComponent<Refiner>();
				// The work timer starts at _buildTime.
				thisRefiner._workTime = thisRefiner._buildTime;

				spawnObject.gameObject.SetActive(true);
                if (passedArray[8] != "noBox")
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
					if (passedArray[8] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[8],true);
					}
					spawnObject.GetComponent<Refiner>()._entranceLoadStation.PlaceBoxOn(boxCache);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					if (passedArray[9] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[9]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
                }
                if (passedArray[10] != "noBox")
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
					if (passedArray[10] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[10],true);
					}
					spawnObject.GetComponent<Refiner>()._workLoadStation.PlaceBoxOn(boxCache);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					if (passedArray[11] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[11]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
					// Only the box on the work station is handed to BeginWorkOnBox.
					thisRefiner.BeginWorkOnBox(boxCache);
                }
                if (passedArray[12] != "noBox")
                {
                	GameObject spawnBox = Instantiate(_boxPrefab);
                	spawnBox.gameObject.SetActive(true);
                	boxCache = spawnBox.GetComponent<Box>();
					if (passedArray[12] != "none")
					{
						boxCache.ChangeResourcePlane(true,passedArray[12],true);
					}
					spawnObject.GetComponent<Refiner>()._exitLoadStation.PlaceBoxOn(boxCache);
					boxCache.transform.localPosition = new Vector3(0.0f,0.9134f,0.0f);
					if (passedArray[13] != "none")
					{
						boxCache._myCreator = _idToTransformReferences[passedArray[13]].GetComponent<BoxCreator>();
						boxCache._myCreator._totalBoxes.Add(boxCache);
					}
					boxCache.RegisterMeshToFactoryCeilingOnReload();
                }
				
				break;
			// Combiner layout: fields 8 to 10 are the two input displays and the output display,
			// with none meaning empty. Amount and type pairs for input 1, input 2 and output
			// follow at 11 to 16.
			case "Combiner":
				spawnObject = Instantiate(_combinerPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				Combiner thisCombiner = spawnObject.transform.GetComponent<Combiner>();
				if (passedArray[8] != "none")
				{
					thisCombiner._input1Display = passedArray[8];
				}
				else
				{
					thisCombiner._input1Display = string.Empty;
				}
				if (passedArray[9] != "none")
				{
					thisCombiner._input2Display = passedArray[9];
				}
				else
				{
					thisCombiner._input2Display = string.Empty;
				}
				if (passedArray[10] != "none")
				{
					thisCombiner._outputDisplay = passedArray[10];
				}
				else
				{
					thisCombiner._outputDisplay = string.Empty;
				}
				// Each container gets an amount and type only for a positive amount.
				if (int.Parse(passedArray[11]) > 0)
				{
					thisCombiner._input1._itemAmount = int.Parse(passedArray[11]);
					thisCombiner._input1._ItemAmount = int.Parse(passedArray[11]);
					thisCombiner._input1._singleItemType = passedArray[12];
				}
				if (int.Parse(passedArray[13]) > 0)
				{
					thisCombiner._input2._itemAmount = int.Parse(passedArray[13]);
					thisCombiner._input2._ItemAmount = int.Parse(passedArray[13]);
					thisCombiner._input2._singleItemType = passedArray[14];
				}
				if (int.Parse(passedArray[15]) > 0)
				{
					thisCombiner._output._itemAmount = int.Parse(passedArray[15]);
					thisCombiner._output._ItemAmount = int.Parse(passedArray[15]);
					thisCombiner._output._singleItemType = passedArray[16];
				}

				spawnObject.gameObject.SetActive(true);
				break;
			// Rig layout: field 8 is the amount, and field 9 the type, which is read only when the
			// amount is positive, so an empty rig's record may end at 8.
			case "MiningRig":
				spawnObject = Instantiate(_miningRigPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<BasicContainerStandalone>()._itemAmount = int.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<BasicContainerStandalone>()._ItemAmount = int.Parse(passedArray[8]);
				if (spawnObject.transform.GetComponent<BasicContainerStandalone>()._ItemAmount > 0)
				{
					spawnObject.transform.GetComponent<BasicContainerStandalone>()._singleItemType = passedArray[9];
				}

				spawnObject.gameObject.SetActive(true);
				break;
			// Same layout and steps as MiningRig, using the oil prefab.
			case "OilRig":
				spawnObject = Instantiate(_oilRigPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));
				spawnObject.transform.GetComponent<BasicContainerStandalone>()._itemAmount = int.Parse(passedArray[8]);
				spawnObject.transform.GetComponent<BasicContainerStandalone>()._ItemAmount = int.Parse(passedArray[8]);
				if (spawnObject.transform.GetComponent<BasicContainerStandalone>()._ItemAmount > 0)
				{
					spawnObject.transform.GetComponent<BasicContainerStandalone>()._singleItemType = passedArray[9];
				}

				spawnObject.gameObject.SetActive(true);
				break;
			// Pose-only; activated with nothing else restored.
			case "WaterReservoir":
				spawnObject = Instantiate(_waterReservoirPrefab,new Vector3(float.Parse(passedArray[1]),
					float.Parse(passedArray[2]),float.Parse(passedArray[3])),
					new Quaternion(float.Parse(passedArray[4]),float.Parse(passedArray[5]),
						float.Parse(passedArray[6]),float.Parse(passedArray[7])));

				spawnObject.gameObject.SetActive(true);
				break;
			// Player record: run-wide state written to components on the main camera. Fixed fields
			// run to 54: money at 1 to 3, monthly and weekly counters at 4 to 11, upgrade values
			// from 12 to 34, camera look point, rotation and tilt at 35 to 39, countdown and time
			// limit at 40 and 41, unlocks at 42 to 53, and total profit at 54. A variable tail
			// follows.
			case "Player":
				PlayerMoney thisPlayerMoney = Camera.main.transform.GetComponent<PlayerMoney>();
                thisPlayerMoney._money = int.Parse(passedArray[1]);
                thisPlayerMoney._researchMoney = int.Parse(passedArray[2]);
                thisPlayerMoney._allTimeRevenue = int.Parse(passedArray[3]);
                PowerConsumerManager thisPCManager = Camera.main.transform.GetComponent<PowerConsumerManager>();
                thisPCManager._monthsCounted = int.Parse(passedArray[4]);
                thisPCManager._previousMonthRunningCost = int.Parse(passedArray[5]);
                thisPCManager._previousMonthRevenue = int.Parse(passedArray[6]);
                thisPCManager._previousMonthCratesSold = int.Parse(passedArray[7]);
                thisPCManager._currentMonthRevenue = int.Parse(passedArray[8]);
                thisPCManager._currentMonthCratesSold = int.Parse(passedArray[9]);
                thisPCManager._weeksCounted = int.Parse(passedArray[10]);
                thisPCManager._weeklyRunningCostAccumulation = int.Parse(passedArray[11]);
                Upgrades thisUpgrades = Camera.main.transform.GetComponent<Upgrades>();
                thisUpgrades._unlockedRocket = bool.Parse(passedArray[12]);
                thisUpgrades._depositsDepleted = int.Parse(passedArray[13]);
                thisUpgrades._robotSpeedMult = float.Parse(passedArray[14]);
                thisUpgrades._minecartSpeedMult = float.Parse(passedArray[15]);
                thisUpgrades._clawtrainSpeedMult = float.Parse(passedArray[16]);
                thisUpgrades._maxNumberMineCartsPerTrack = int.Parse(passedArray[17]);
                thisUpgrades._maxNumberClawTrainsPerTrack = int.Parse(passedArray[18]);
                thisUpgrades._truckArrivalRate = float.Parse(passedArray[20]);
                thisUpgrades._MAXtrainArrivalRate = float.Parse(passedArray[21]);
                thisUpgrades._trainArrivalRate = float.Parse(passedArray[22]);
                thisUpgrades._maxNumberTrainBoxCars = int.Parse(passedArray[23]);
                thisUpgrades._mineCartSpeedUpgradeLevel = int.Parse(passedArray[24]);
                thisUpgrades._clawTrainSpeedUpgradeLevel = int.Parse(passedArray[25]);
                thisUpgrades._robotSpeedUpgradeLevel = int.Parse(passedArray[26]);
                thisUpgrades._mineCartCountUpgradeLevel = int.Parse(passedArray[27]);
                thisUpgrades._clawTrainCountUpgradeLevel = int.Parse(passedArray[28]);
                thisUpgrades._trainArrivalUpgradeLevel = int.Parse(passedArray[29]);
                thisUpgrades._truckArrivalUpgradeLevel = int.Parse(passedArray[30]);
                thisUpgrades._oilHarvestAmount = int.Parse(passedArray[31]);
                thisUpgrades._ironHarvestAmount = int.Parse(passedArray[32]);
                thisUpgrades._coalHarvestAmount = int.Parse(passedArray[33]);
                thisUpgrades._goldHarvestAmount = int.Parse(passedArray[34]);
                RtsCamera thisRtsCamera = Camera.main.transform.GetComponent<RtsCamera>();
                thisRtsCamera.LookAt = new Vector3(float.Parse(passedArray[35]),float.Parse(passedArray[36]),float.Parse(passedArray[37]));

                thisRtsCamera.Rotation = float.Parse(passedArray[38]);
                thisRtsCamera.Tilt = float.Parse(passedArray[39]);

                MarketSaturation thisMarket = Camera.main.transform.GetComponent<MarketSaturation>();
                // SetUpAwake runs before the market's saved values are written, so those values
                // replace what it sets.
                thisMarket.SetUpAwake();
                thisPCManager._currentCountdown = float.Parse(passedArray[40]);
                thisMarket._levelTimeLimit = float.Parse(passedArray[41]);
                thisUpgrades._unlockedFarm = bool.Parse(passedArray[42]);
                thisUpgrades._unlockedClawTrain = bool.Parse(passedArray[43]);
                thisUpgrades._unlockedCombiner = bool.Parse(passedArray[44]);
                thisUpgrades._unlockedGreenhouse = bool.Parse(passedArray[45]);
                thisUpgrades._unlockedOilDerrick = bool.Parse(passedArray[46]);
                thisUpgrades._unlockedTrain = bool.Parse(passedArray[47]);
                thisUpgrades._unlockedWaterworks = bool.Parse(passedArray[48]);
                thisUpgrades._unlockedCrateGate = bool.Parse(passedArray[49]);
                thisUpgrades._unlockedClawPitStop = bool.Parse(passedArray[50]);
                thisUpgrades._unlockedConveyor = bool.Parse(passedArray[51]);
                thisUpgrades._unlockedRefinerFactory = bool.Parse(passedArray[52]);
                thisUpgrades._unlockedUnderground = bool.Parse(passedArray[53]);
                thisPCManager._totalProfit = int.Parse(passedArray[54]);
                intCache = 55;
                // Price pairs run from field 55 until break.
                while (passedArray[intCache] != "break")
                {
                    thisMarket._priceDict[passedArray[intCache]] = int.Parse(passedArray[intCache + 1]);
                    intCache += 2;
                }
                intCache++;

                // The field after the break is the camera distance, followed by a selected
                // object's id or none.
                thisRtsCamera.Distance = float.Parse(passedArray[intCache]);

                intCache++;
                if (passedArray[intCache] != "none")
                {
                    // The selected id must be registered by an earlier record.
                    _idToTransformReferences[passedArray[intCache]].GetComponent<PlayerSelectionAndHover>().TurnOnSelection();
                }

                intCache++;
                // Saturation entries come in threes until break. Iron, 3, 120 sets Iron to a new
                // one-entry dictionary mapping 3 to 120, replacing any earlier dictionary for
                // Iron.
                while (passedArray[intCache] != "break")
                {
                    Dictionary<int, int> newStorableType = new Dictionary<int, int>();
                    newStorableType[int.Parse(passedArray[intCache + 1])] = int.Parse(passedArray[intCache + 2]);
                    thisMarket._dictOfItemTypeSaturations[passedArray[intCache]] = newStorableType;
                    intCache += 3;
                }
                intCache++;
                // The rest of the tail is optional, and each part is guarded by the cursor staying
                // inside the record.
                if (intCache < passedArray.Length)
                {
                	int maxRecord = 0;
                	// If the field is not an integer, the cursor stays put, so the same field is
                	// then tested as the start of the two-month block.
                	if (int.TryParse(passedArray[intCache],out maxRecord))
					{
						thisPCManager._recordWeightSold = maxRecord;
						intCache++;
					}

					if (intCache < passedArray.Length && passedArray[intCache] == "_previous2MonthsWeightOutputBegin")
					{
						intCache++;
						// Entries run up to the end marker; none entries are skipped.
						while (passedArray[intCache] != "_previous2MonthsWeightOutputEnd")
						{
							if (passedArray[intCache] != "none")
							{
								thisPCManager._previous2MonthsWeightOutput.Add(int.Parse(passedArray[intCache]));
							}
							intCache++;
						}
						intCache++;
					}
                }

                if (intCache < passedArray.Length && passedArray[intCache] == "_previous6MonthValuesBegin")
                {
                	intCache++;
					// Entries come in pairs, revenue then power-and-taxes, each passed to
					// PowerConsumerManager.
					while (passedArray[intCache] != "_previous6MonthValuesEnd")
					{
						Camera.main.transform.GetComponent<PowerConsumerManager>().AddTo6MonthRevenue(int.Parse(passedArray[intCache]));
						Camera.main.transform.GetComponent<PowerConsumerManager>().AddTo6MonthPowerAndTaxes(int.Parse(passedArray[intCache + 1]));
						intCache+=2;
					}
					intCache++;
                }

                // Researched pairs run until break or the end of the record.
                while (intCache < passedArray.Length && passedArray[intCache] != "break")
                {
                    thisMarket._researchedItems[passedArray[intCache]] = int.Parse(passedArray[intCache + 1]);
                    intCache += 2;
                }
                // The tax value follows that break.
                if (intCache < passedArray.Length && passedArray[intCache] == "break")
                {
                	intCache++;
                	Camera.main.transform.GetComponent<PowerConsumerManager>().SetCurrentTaxValue(int.Parse(passedArray[intCache]));
                }
                // The cursor moves on whether or not a tax was read, landing on the research money
                // total.
                intCache++;
                if (intCache < passedArray.Length)
                {
                	int maxRecord = 0;
                	if (int.TryParse(passedArray[intCache],out maxRecord))
					{
						Camera.main.transform.GetComponent<PlayerMoney>()._totalResearchMoneyAccumulated = maxRecord;
					}
                }

                intCache++;

                if (intCache < passedArray.Length)
                {
                	// Easy mode is turned on when the save says so or when _forceEasyMode is set,
                	// and it is never turned off here. With no flag in the record, only
                	// _forceEasyMode counts.
                	if (bool.Parse(passedArray[intCache]) || _forceEasyMode)
					{
						Camera.main.transform.GetComponent<PowerConsumerManager>()._forcedEasyMode = true;
					}
                }
                else
                {
                	if (_forceEasyMode)
					{
						Camera.main.transform.GetComponent<PowerConsumerManager>()._forcedEasyMode = true;
					}
                }
				if (Camera.main.transform.GetComponent<RtsCamera>() != null)
				{
					// PlayerPrefs.GetInt returns 0 for a missing key, so edge panning stays off
					// until the setting has been stored as non-zero.
					if (PlayerPrefs.GetInt("EdgePan") == 0)
					{
						Camera.main.transform.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove = false;
					}
					else
					{
						Camera.main.transform.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove = true;
					}
				}
                // The saved truck arrival rate from field 20 is replaced by a value computed from
                // the upgrade level. With _MAXtruckArrivalRate 30 and level 4, it becomes 30 - 4 ×
                // 1.5 = 24.
                Camera.main.transform.GetComponent<Upgrades>()._truckArrivalRate = Camera.main.transform.GetComponent<Upgrades>()._MAXtruckArrivalRate - Camera.main.transform.GetComponent<Upgrades>()._truckArrivalUpgradeLevel * 1.5f;
                break;
		}
		// A rebuilt object was paid for when it was first built.
		if (spawnObject != null && spawnObject.GetComponent<PlayerSelectionAndHover>() != null)
		{
			// For a ClawTrain record, spawnObject is the last box created, so that box is the
			// object this test examines.
			spawnObject.GetComponent<PlayerSelectionAndHover>()._loadedFromSave = true;
		}
        // Reached only when no exception escaped the chosen case.
        _loadedFromStringArray = true;
	}
}

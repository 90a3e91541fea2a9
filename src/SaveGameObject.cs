/*
 * Registers the object it sits on with a SaveGameManager found on the main camera, and turns that
 * object's state into one save record when asked. Start adds the component to one of six manager
 * dictionaries chosen by _loadPriority and keyed by the transform's instance id; OnDestroy takes
 * it out again. SaveMe receives a StreamWriter and the manager. It starts the record with
 * _saveGameType, appends '~'-prefixed fields chosen by that type, and writes the UTF-8 bytes of
 * the record plus a newline as Base64. Helpers format vectors, quaternions and integer
 * coordinates, and a recursive walk collects the instance ids of track components under the
 * transform. Mine carts, claw trains and trains share the manager's _tempTransformDict, so each
 * chain is written at most once per front vehicle.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// One instance per saveable object. Every record starts with the type text and then lists fields
/// in a fixed order for that type, so the reading side depends on both the order and the count of
/// the '~' fields.
/// </summary>
public class SaveGameObject : MonoBehaviour
{
	/// <summary>
	/// Selects which manager dictionary (0 to 5) this object joins in Start and leaves in
	/// OnDestroy. Any other value puts the object in no dictionary, and neither method then does
	/// anything.
	/// </summary>
	public int _loadPriority;
	/// <summary>
	/// Written as the record's first field and used as the switch key in SaveMe. A value that
	/// matches no case produces a record holding only this text.
	/// </summary>
	public string _saveGameType = string.Empty;
	/// <summary>
	/// Holds the encoded bytes of the most recent record. It is overwritten on every SaveMe call
	/// that writes, so it is only a scratch buffer.
	/// </summary>
	private byte[] _writeByteArray;
	
	// Use this for initialization
	void Start ()
	{
		// Needs a main camera that carries a SaveGameManager. Otherwise GetComponent returns null
		// and the Add call throws.
		switch (_loadPriority)
		{
		case 0:
			// Dictionary.Add throws ArgumentException if the same transform id is already in the
			// dictionary, so a second registration of one transform fails here rather than
			// overwriting.
			Camera.main.transform.GetComponent<SaveGameManager>()._saveDict0.Add(this.transform.GetInstanceID(),this);
			break;
		case 1:
			Camera.main.transform.GetComponent<SaveGameManager>()._saveDict1.Add(this.transform.GetInstanceID(),this);
			break;
		case 2:
			Camera.main.transform.GetComponent<SaveGameManager>()._saveDict2.Add(this.transform.GetInstanceID(),this);
			break;
		case 3:
			Camera.main.transform.GetComponent<SaveGameManager>()._saveDict3.Add(this.transform.GetInstanceID(),this);
			break;
		case 4:
			Camera.main.transform.GetComponent<SaveGameManager>()._saveDict4.Add(this.transform.GetInstanceID(),this);
			break;
		case 5:
			Camera.main.transform.GetComponent<SaveGameManager>()._saveDict5.Add(this.transform.GetInstanceID(),this);
			break;
		}
	}
	
	void OnDestroy()
	{
		// Camera.main returns null when no enabled camera is tagged MainCamera, and the manager
		// may already be gone while objects are destroyed. Both checks stop OnDestroy from
		// throwing in those cases.
		if(Camera.main != null)
		if(Camera.main.transform.GetComponent<SaveGameManager>() != null)
		{
			switch (_loadPriority)
			{
			case 0:
				// The ContainsKey check makes removal harmless when Start never ran or the
				// priority was changed after registering. Dictionary.Remove would just return
				// false anyway, so the check only adds clarity.
				if(Camera.main.transform.GetComponent<SaveGameManager>()._saveDict0.ContainsKey(this.transform.GetInstanceID()))
				{
					Camera.main.transform.GetComponent<SaveGameManager>()._saveDict0.Remove(this.transform.GetInstanceID());
				}
				break;
			case 1:
				if(Camera.main.transform.GetComponent<SaveGameManager>()._saveDict1.ContainsKey(this.transform.GetInstanceID()))
				{
					Camera.main.transform.GetComponent<SaveGameManager>()._saveDict1.Remove(this.transform.GetInstanceID());
				}
				break;
			case 2:
				if(Camera.main.transform.GetComponent<SaveGameManager>()._saveDict2.ContainsKey(this.transform.GetInstanceID()))
				{
					Camera.main.transform.GetComponent<SaveGameManager>()._saveDict2.Remove(this.transform.GetInstanceID());
				}
				break;
			case 3:
				if(Camera.main.transform.GetComponent<SaveGameManager>()._saveDict3.ContainsKey(this.transform.GetInstanceID()))
				{
					Camera.main.transform.GetComponent<SaveGameManager>()._saveDict3.Remove(this.transform.GetInstanceID());
				}
				break;
			case 4:
				if(Camera.main.transform.GetComponent<SaveGameManager>()._saveDict4.ContainsKey(this.transform.GetInstanceID()))
				{
					Camera.main.transform.GetComponent<SaveGameManager>()._saveDict4.Remove(this.transform.GetInstanceID());
				}
				break;
			case 5:
				if(Camera.main.transform.GetComponent<SaveGameManager>()._saveDict5.ContainsKey(this.transform.GetInstanceID()))
				{
					Camera.main.transform.GetComponent<SaveGameManager>()._saveDict5.Remove(this.transform.GetInstanceID());
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Builds the whole record in saveString by repeated concatenation, then writes it only when
	/// confirmAddString is still true. Reads components on this GameObject, its children and linked
	/// objects; most cases assume those components exist and do not null-check them.
	/// </summary>
	public void SaveMe(StreamWriter writer, SaveGameManager manager)
	{
		// The type name comes first so the reader can choose how to parse the rest. Every later
		// field is appended with a leading '~', so the record never starts with a separator.
		string saveString = _saveGameType;
		// True for every case except the vehicle cases, which copy addedVehicles into it. A chain
		// that was already written, or that sits on no track, therefore produces no record at all.
		bool confirmAddString = true;
		// Becomes true only when a vehicle case actually writes fields for this call.
		bool addedVehicles = false;
		// Shared scratch state for TransformReferencesTrack. Each track case replaces both
		// collections before the walk, so ids from one call never leak into another.
		Dictionary<int,bool> checkDict = new Dictionary<int, bool>();
		List<int> keyList = new List<int>();
		// Each case appends a fixed layout. Where a list has variable length, it is closed either
		// by a literal marker such as "~break" or by the end of the record.
		switch (_saveGameType)
		{
		// Layout: two drag corners (3 fields each, from VectorToString), building color, own
		// transform id, then x, y, z for every door location key. No door count is written, so the
		// doors run to the end of the record; two doors give six integers after the id.
		case "Factory":
			FactoryBuilding factory = GetComponent<FactoryBuilding>();
			VectorToString(ref saveString,factory._dragA);
			VectorToString(ref saveString,factory._dragB);
			// The color is written with its default string conversion, not through a helper, so
			// its exact text depends on that type's ToString.
			saveString = saveString + "~" + factory._buildingColor;
			saveString = saveString + "~" + factory.transform.GetInstanceID();
			foreach(FactoryBuilding.IntCoordinates3 vectors in factory._doorLocations.Keys)
			{
				Coord3ToString(ref saveString,vectors);
			}
			break;
		// Pipe pieces store only pose: 3 position fields then 4 rotation fields (x, y, z, w), 7
		// fields in all after the type.
		case "WaterPipeUpLevel":

			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		case "WaterPipeSingle":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		case "WaterPipeSMoveL":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		case "WaterPipeSMoveR":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		case "WaterPipeTriple":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		case "WaterPipeTurn":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		case "WaterPipeHalf":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		// Same 7-field pose layout as the pipes; no component state is stored for this type.
		case "PowerStation":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		case "DroneBay":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		case "ContainerUndergroundYellow":
			// Container layout: pose (7), item type or "none", amount, reset-on-empty flag, then
			// the accepted types between begin and end markers. The markers let the reader find
			// the end of a list of any length.
			BasicContainerStandalone basicContainerU = GetComponent<BasicContainerStandalone>();
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			// An empty item type is written as "none", so no field in the record is ever blank at
			// this position.
			if(basicContainerU._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + basicContainerU._singleItemType;}
			saveString = saveString + "~" + basicContainerU._ItemAmount.ToString();
			// bool.ToString yields "True" or "False".
			saveString = saveString + "~" + basicContainerU._resetItemTypeOnEmpty.ToString();
			// The accepted-type keys are written in the dictionary's enumeration order, one field
			// each; zero keys leave the two markers next to each other.
			saveString += "~beginAcceptedTypes";
			foreach(string key in basicContainerU._acceptedTransferTypes.Keys)
			{
				saveString = saveString + "~" + key;
			}
			saveString += "~endAcceptedTypes";
			break;
		case "ContainerUndergroundBlue":
			BasicContainerStandalone basicContainerU2 = GetComponent<BasicContainerStandalone>();
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			if(basicContainerU2._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + basicContainerU2._singleItemType;}
			saveString = saveString + "~" + basicContainerU2._ItemAmount.ToString();
			saveString = saveString + "~" + basicContainerU2._resetItemTypeOnEmpty.ToString();
			saveString += "~beginAcceptedTypes";
			foreach(string key in basicContainerU2._acceptedTransferTypes.Keys)
			{
				saveString = saveString + "~" + key;
			}
			saveString += "~endAcceptedTypes";
			break;
		case "ContainerUndergroundGreen":
			BasicContainerStandalone basicContainerU3 = GetComponent<BasicContainerStandalone>();
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			if(basicContainerU3._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + basicContainerU3._singleItemType;}
			saveString = saveString + "~" + basicContainerU3._ItemAmount.ToString();
			saveString = saveString + "~" + basicContainerU3._resetItemTypeOnEmpty.ToString();
			saveString += "~beginAcceptedTypes";
			foreach(string key in basicContainerU3._acceptedTransferTypes.Keys)
			{
				saveString = saveString + "~" + key;
			}
			saveString += "~endAcceptedTypes";
			break;
		case "ContainerSmall":
			BasicContainerStandalone basicContainerU4 = GetComponent<BasicContainerStandalone>();
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			if(basicContainerU4._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + basicContainerU4._singleItemType;}
			saveString = saveString + "~" + basicContainerU4._ItemAmount.ToString();
			saveString = saveString + "~" + basicContainerU4._resetItemTypeOnEmpty.ToString();
			// Small and big containers add two fields here, the underground-attachment flag and
			// _underGroundType, before the accepted-types block. So their layout is two fields
			// longer than the other containers.
			AddContainerToUndergroundFactory addHolder4 = GetComponent<AddContainerToUndergroundFactory>();
			saveString = saveString + "~" + addHolder4._currentlyAddedToUndergroundFactory.ToString();
			saveString = saveString + "~" + addHolder4._underGroundType.ToString();
			saveString += "~beginAcceptedTypes";
			foreach(string key in basicContainerU4._acceptedTransferTypes.Keys)
			{
				saveString = saveString + "~" + key;
			}
			saveString += "~endAcceptedTypes";
			break;
		case "ContainerBig":
			BasicContainerStandalone basicContainerU5 = GetComponent<BasicContainerStandalone>();
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			if(basicContainerU5._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + basicContainerU5._singleItemType;}
			saveString = saveString + "~" + basicContainerU5._ItemAmount.ToString();
			saveString = saveString + "~" + basicContainerU5._resetItemTypeOnEmpty.ToString();
			// Same two underground fields as ContainerSmall, in the same place.
			AddContainerToUndergroundFactory addHolder5 = GetComponent<AddContainerToUndergroundFactory>();
			saveString = saveString + "~" + addHolder5._currentlyAddedToUndergroundFactory.ToString();
			saveString = saveString + "~" + addHolder5._underGroundType.ToString();
			saveString += "~beginAcceptedTypes";
			foreach(string key in basicContainerU5._acceptedTransferTypes.Keys)
			{
				saveString = saveString + "~" + key;
			}
			saveString += "~endAcceptedTypes";
			break;
		// Same layout as the underground containers, with no underground-attachment fields.
		case "TrainSilo":
			BasicContainerStandalone basicContainerU6 = GetComponent<BasicContainerStandalone>();
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			if(basicContainerU6._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + basicContainerU6._singleItemType;}
			saveString = saveString + "~" + basicContainerU6._ItemAmount.ToString();
			saveString = saveString + "~" + basicContainerU6._resetItemTypeOnEmpty.ToString();
			saveString += "~beginAcceptedTypes";
			foreach(string key in basicContainerU6._acceptedTransferTypes.Keys)
			{
				saveString = saveString + "~" + key;
			}
			saveString += "~endAcceptedTypes";
			break;
		// Layout: pose (7), stop value, ids of track transforms under this object, "~break", then
		// 12 station visibility flags, 6 skip counters and 3 bounce-station blocks of 8 fields
		// each. That gives 42 fields after the marker.
		case "ClawTrackTriple":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			// Fresh collections per call, so the walk below starts with nothing marked as seen.
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			// Fills keyList with the ids in post-order, children before their parent. The number
			// of ids varies with the hierarchy, which is why "~break" follows.
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			// Closes the variable-length id list. Everything after it has a fixed count for this
			// track type.
			saveString += "~break";
			ClawTrack track = GetComponent<ClawTrack>();
			// Flags come in pairs: whether the station's parent GameObject is active, then whether
			// the matching red marker is active. The order is front, middle, back, with pickup
			// before putdown.
			saveString = saveString + "~"+track._frontPickupStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+track._redPickUpFront.activeSelf;
			saveString = saveString + "~"+track._frontPutdownStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+track._redPutdownFront.activeSelf;
			saveString = saveString + "~"+track._middlePickupStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+track._redPickUpMiddle.activeSelf;
			saveString = saveString + "~"+track._middlePutdownStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+track._redPutdownMiddle.activeSelf;
			saveString = saveString + "~"+track._backPickupStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+track._redPickUpBack.activeSelf;
			saveString = saveString + "~"+track._backPutdownStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+track._redPutdownBack.activeSelf;
			// Current and configured skip counts for the front, middle and back stations, in that
			// order.
			saveString = saveString + "~"+track._currentSkipNumberFront.ToString();
			saveString = saveString + "~"+track._skipNumberFront.ToString();
			saveString = saveString + "~"+track._currentSkipNumberMiddle.ToString();
			saveString = saveString + "~"+track._skipNumberMiddle.ToString();
			saveString = saveString + "~"+track._currentSkipNumberBack.ToString();
			saveString = saveString + "~"+track._skipNumberBack.ToString();
			// Each bounce station writes 8 fields: its GameObject active flag, forward-concerned,
			// max-concerned, max number, min-concerned, min number, on and never-allow.
			saveString = saveString + "~"+track._frontBounceStation.transform.gameObject.activeSelf;
			saveString = saveString + "~"+track._frontBounceStation._forwardConcerned.ToString();
			saveString = saveString + "~"+track._frontBounceStation._maximumConcerned.ToString();
			saveString = saveString + "~"+track._frontBounceStation._maximumNumber.ToString();
			saveString = saveString + "~"+track._frontBounceStation._minimumConcerned.ToString();
			saveString = saveString + "~"+track._frontBounceStation._minimumNumber.ToString();
			saveString = saveString + "~"+track._frontBounceStation._on.ToString();
			saveString = saveString + "~"+track._frontBounceStation._neverAllow.ToString();
			saveString = saveString + "~"+track._middleBounceStation.transform.gameObject.activeSelf;
			saveString = saveString + "~"+track._middleBounceStation._forwardConcerned.ToString();
			saveString = saveString + "~"+track._middleBounceStation._maximumConcerned.ToString();
			saveString = saveString + "~"+track._middleBounceStation._maximumNumber.ToString();
			saveString = saveString + "~"+track._middleBounceStation._minimumConcerned.ToString();
			saveString = saveString + "~"+track._middleBounceStation._minimumNumber.ToString();
			saveString = saveString + "~"+track._middleBounceStation._on.ToString();
			saveString = saveString + "~"+track._middleBounceStation._neverAllow.ToString();
			saveString = saveString + "~"+track._backBounceStation.transform.gameObject.activeSelf;
			saveString = saveString + "~"+track._backBounceStation._forwardConcerned.ToString();
			saveString = saveString + "~"+track._backBounceStation._maximumConcerned.ToString();
			saveString = saveString + "~"+track._backBounceStation._maximumNumber.ToString();
			saveString = saveString + "~"+track._backBounceStation._minimumConcerned.ToString();
			saveString = saveString + "~"+track._backBounceStation._minimumNumber.ToString();
			saveString = saveString + "~"+track._backBounceStation._on.ToString();
			saveString = saveString + "~"+track._backBounceStation._neverAllow.ToString();
			break;
		// Same head as the triple track, but nothing follows "~break", so the marker is also the
		// last field.
		case "ClawTrackUpLevel":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			saveString += "~break";
			break;
		// Only the middle station exists here: 4 visibility flags and 2 skip counters after
		// "~break", 6 fields in all.
		case "ClawTrackTurn":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			saveString += "~break";
			ClawTrack trackTurn = GetComponent<ClawTrack>();
			saveString = saveString + "~"+trackTurn._middlePickupStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+trackTurn._redPickUpMiddle.activeSelf;
			saveString = saveString + "~"+trackTurn._middlePutdownStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+trackTurn._redPutdownMiddle.activeSelf;
			saveString = saveString + "~"+trackTurn._currentSkipNumberMiddle.ToString();
			saveString = saveString + "~"+trackTurn._skipNumberMiddle.ToString();
			break;
		// Middle station only: 6 fields as in the turn track, then one 8-field bounce-station
		// block, 14 fields after "~break".
		case "ClawTrackSingle":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			saveString += "~break";
			ClawTrack trackSingle = GetComponent<ClawTrack>();
			saveString = saveString + "~"+trackSingle._middlePickupStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+trackSingle._redPickUpMiddle.activeSelf;
			saveString = saveString + "~"+trackSingle._middlePutdownStation.transform.parent.gameObject.activeSelf;
			saveString = saveString + "~"+trackSingle._redPutdownMiddle.activeSelf;
			saveString = saveString + "~"+trackSingle._currentSkipNumberMiddle.ToString();
			saveString = saveString + "~"+trackSingle._skipNumberMiddle.ToString();
			saveString = saveString + "~"+trackSingle._middleBounceStation.transform.gameObject.activeSelf;
			saveString = saveString + "~"+trackSingle._middleBounceStation._forwardConcerned.ToString();
			saveString = saveString + "~"+trackSingle._middleBounceStation._maximumConcerned.ToString();
			saveString = saveString + "~"+trackSingle._middleBounceStation._maximumNumber.ToString();
			saveString = saveString + "~"+trackSingle._middleBounceStation._minimumConcerned.ToString();
			saveString = saveString + "~"+trackSingle._middleBounceStation._minimumNumber.ToString();
			saveString = saveString + "~"+trackSingle._middleBounceStation._on.ToString();
			saveString = saveString + "~"+trackSingle._middleBounceStation._neverAllow.ToString();
			break;
		// A pit stop keeps its tracks in a ClawTrackCollection. The stop value, default
		// orientation and putdown state are all read through that collection.
		case "ClawTrackPitStop":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + this.transform.GetComponent<ClawTrackCollection>()._containedTracks[0].GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			saveString += "~break";
			// After "~break" come exactly two fields: the collection's default orientation text
			// and the result of GetAnyPutdownStationOn on the first track.
			saveString = saveString +"~" + this.transform.GetComponent<ClawTrackCollection>()._defaultOrientation.ToString();
			saveString = saveString + "~" + this.transform.GetComponent<ClawTrackCollection>()._containedTracks[0].GetAnyPutdownStationOn();
			break;
		// Mine tracks write pose, stop value and the track id list, with no closing marker, so the
		// ids run to the end of the record.
		case "MineTrackSingle":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "MineTrackTriple":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "MineTrackLevelChange":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "MineTrackTurn":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "MineTrackTurnTight":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "MineTrackSMoveL":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "MineTrackSMoveR":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//trackID
			saveString = saveString + "~" + GetComponent<TrackIDHolder>()._stopValue.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		// Train tracks skip the stop value: pose (7) followed by track ids to the end of the
		// record.
		case "TrainTrackSMoveR":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TrainTrackSMoveL":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TrainTrackSingle":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TrainTrackTurn":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		// Layout: pose, the train-fully-arrived flag, track ids, own transform id, "~break", then
		// the current wait time. The own id is always the field just before the marker.
		case "TrainTrackTunnelEntrance":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			//BigTrainTunnelEntrance
			saveString = saveString + "~" + transform.GetComponent<BigTrainTunnelEntrance>()._trainFullyArrived.ToString();
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			// Written separately from keyList so the reader always finds this entrance's id in a
			// known place. Train records point back at it through _myEntrance.
			saveString = saveString + "~" + transform.GetInstanceID().ToString();
			saveString += "~break";
			// The wait time uses the fixed "00.0000" format. For example 3.5 becomes "03.5000".
			saveString = saveString +"~"+transform.GetComponent<BigTrainTunnelEntrance>().GetCurrentWaitTime().ToString("00.0000");
			break;
		case "TrainTrackTunnelExit":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		// Truck tracks and crossings share the plain layout: pose followed by track ids to the end
		// of the record.
		case "TruckTrackSingle":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TruckXTruck":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TruckXTrain":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TrainXTruck":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TrainXTrain":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TruckTrackSMoveR":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TruckTrackSMoveL":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		case "TruckTrackTurn":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		// Same as the other truck tracks, except that the entrance's own id is appended as the
		// final field. Truck records point back at it through _myEntrance.
		case "TruckTrackTunnelEntrance":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			saveString = saveString + "~" + transform.GetInstanceID().ToString();
			break;
		case "TruckTrackTunnelExit":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			break;
		// Layout: pose, track ids, "~break", then, if a load-station track is found, its report
		// priority and its accepted resource names to the end of the record.
		case "TruckPitStopStation":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			checkDict = new Dictionary<int, bool>();
			keyList = new List<int>();
			TransformReferencesTrack(this.transform, checkDict, keyList);
			foreach(int key in keyList)
			{
				saveString = saveString + "~" + key.ToString();
			}
			saveString += "~break";
			TruckTrack truckTrack = null;
			// Takes the first track in the collection whose TruckTrack has _isLoadStation set.
			// Every entry must carry a TruckTrack, or GetComponent returns null and the check
			// throws.
			foreach(Track tr in transform.GetComponent<TruckPitStopTrackCollection>()._trackCollection)
			{
				if(tr.GetComponent<TruckTrack>()._isLoadStation)
				{
					truckTrack = tr.GetComponent<TruckTrack>();
					// Saving changes live state here: the chosen load-station track has
					// _playerMade cleared as a side effect of SaveMe.
					truckTrack._playerMade = false;
					break;
				}
			}
			// This field is read only when a load-station track was found.
			if(truckTrack != null)
			{
				saveString = saveString + "~" + truckTrack._reportPriority.ToString();
				foreach(string resource in truckTrack._acceptedResourceDict.Keys)
				{
					saveString = saveString + "~" + resource;
				}
			}
			break;
		case "MineCart":
			// GetComponent returns null when the component is absent. The vehicle cases check for
			// that, and then write nothing because addedVehicles stays false.
			Train mineCart = GetComponent<Train>();
			if(mineCart != null)
			{
				// Moves to the front car of the coupled chain. The whole chain is written from
				// there, whichever car's SaveMe runs first.
				mineCart = mineCart.GetFrontTrain();
				// _tempTransformDict on the manager is shared by every call given that manager.
				// Once a front car's id is in it, later calls that resolve to the same front car
				// write nothing.
				if(manager._tempTransformDict.ContainsKey(mineCart.transform.GetInstanceID()) == false)
				{
					// A cart with no current track is not written, and confirmAddString becomes
					// false below.
					if(mineCart._currentTrack != null)
					{
						addedVehicles = true;
						// The stored value is this saver component, not the cart itself; only the
						// key is tested here.
						manager._tempTransformDict.Add(mineCart.transform.GetInstanceID(),this);
						saveString = saveString + "~" +mineCart._currentTrack.transform.GetInstanceID().ToString();
						// Bezier time uses the default float format, unlike the fixed "00.0000"
						// format used for positions.
						saveString = saveString + "~" +mineCart._bezierTime.ToString();
						saveString = saveString + "~" +mineCart._movingForward.ToString();
						// Concatenating a bool gives "True" or "False", the same as calling
						// ToString.
						saveString = saveString + "~" +mineCart._playerForceStop;
						// Front car fields: track id, bezier time, moving forward, force stop,
						// container amount, item type or "none", and three tube flags, 9 in all.
						saveString = saveString + "~" + mineCart._myContainer._itemAmount.ToString();
						if(mineCart._myContainer._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + mineCart._myContainer._singleItemType;}
						saveString = saveString + "~" + mineCart._passedFirstTube.ToString();
						saveString = saveString + "~" + mineCart._passedSecondTube.ToString();
						saveString = saveString + "~" + mineCart._passedThirdTube.ToString();
						// Each car behind adds 5 fields: amount, type or "none", and three tube
						// flags. A three-car chain gives 9 + 5 + 5 = 19 fields after the type.
						while(mineCart._attachedTrainBehind != null)
						{
							mineCart = mineCart._attachedTrainBehind;
							saveString = saveString + "~" + mineCart._myContainer._itemAmount.ToString();
							if(mineCart._myContainer._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + mineCart._myContainer._singleItemType;}
							saveString = saveString + "~" + mineCart._passedFirstTube.ToString();
							saveString = saveString + "~" + mineCart._passedSecondTube.ToString();
							saveString = saveString + "~" + mineCart._passedThirdTube.ToString();
						}
					}
				}
			}
			// Without this, a cart whose chain was already written would still output a record
			// holding only "MineCart".
			confirmAddString = addedVehicles;
			break;
		// Same dedup and track rules as the mine cart, but rotations and carried boxes are stored
		// instead of container contents.
		case "ClawTrain":
			ClawTrain clawTrain = GetComponent<ClawTrain>();
			if(clawTrain != null)
			{
				clawTrain = clawTrain.GetFrontTrain();
				if(manager._tempTransformDict.ContainsKey(clawTrain.transform.GetInstanceID()) == false)
				{
					if(clawTrain._currentTrack != null)
					{
						addedVehicles = true;
						manager._tempTransformDict.Add(clawTrain.transform.GetInstanceID(),this);
						saveString = saveString + "~" +clawTrain._currentTrack.transform.GetInstanceID().ToString();
						saveString = saveString + "~" +clawTrain._bezierTime.ToString();
						saveString = saveString + "~" +clawTrain._movingForward.ToString();
						saveString = saveString + "~" +clawTrain._playerForceStop;
						// The front car's rotation follows the four motion fields, then the box
						// type and creator id, then three tube flags, 13 fields in all.
						QuaternionToString(ref saveString,clawTrain.transform.rotation);
						// With no box, two "none" fields are written, so the field count stays
						// fixed whether or not a box is carried.
						if(clawTrain._myBox != null){
							saveString = saveString + "~" + clawTrain._myBox._itemType;
							if(clawTrain._myBox._myCreator != null){
								saveString = saveString + "~" + clawTrain._myBox._myCreator.transform.GetInstanceID().ToString();
							}else{saveString = saveString + "~none";}
						}else{saveString = saveString + "~none";saveString = saveString + "~none";}
						saveString = saveString + "~" + clawTrain._passedFirstTube.ToString();
						saveString = saveString + "~" + clawTrain._passedSecondTube.ToString();
						saveString = saveString + "~" + clawTrain._passedThirdTube.ToString();
						while(clawTrain._attachedTrainBehind != null)
						{
							// Each following car writes 9 fields: rotation (4), box type, creator
							// id or "none", and three tube flags.
							clawTrain = clawTrain._attachedTrainBehind;
							QuaternionToString(ref saveString,clawTrain.transform.rotation);
							if(clawTrain._myBox != null){
								saveString = saveString + "~" + clawTrain._myBox._itemType;
								if(clawTrain._myBox._myCreator != null){
									saveString = saveString + "~" + clawTrain._myBox._myCreator.transform.GetInstanceID().ToString();
								}else{saveString = saveString + "~none";}
							}else{saveString = saveString + "~none";saveString = saveString + "~none";}
							saveString = saveString + "~" + clawTrain._passedFirstTube.ToString();
							saveString = saveString + "~" + clawTrain._passedSecondTube.ToString();
							saveString = saveString + "~" + clawTrain._passedThirdTube.ToString();
						}
					}
				}
			}
			confirmAddString = addedVehicles;
			break;
		// Same dedup as the other vehicles. The front car is found through GetFrontTrain and then
		// its BigTrain component.
		case "Train":
			BigTrain train = GetComponent<BigTrain>();
			if(train != null)
			{
				train = train.GetFrontTrain().GetComponent<BigTrain>();
				if(manager._tempTransformDict.ContainsKey(train.transform.GetInstanceID()) == false)
				{
					// Inactive trains, such as ones not currently shown, are skipped along with
					// trains not on a track.
					if(train._currentTrack != null && train.gameObject.activeSelf == true)
					{
						addedVehicles = true;
						manager._tempTransformDict.Add(train.transform.GetInstanceID(),this);
						// The entrance id, or "none", comes first so the reader can link the train
						// to a tunnel entrance record that stores the same id.
						if(train._myEntrance != null)
						saveString = saveString + "~" + train._myEntrance.transform.GetInstanceID();
						else saveString = saveString + "~none";
						saveString = saveString + "~" +train._currentTrack.transform.GetInstanceID().ToString();
						saveString = saveString + "~" +train._bezierTime.ToString();
						saveString = saveString + "~" +train._movingForward.ToString();
						// Writes "True" when the front car has no container. The next two fields
						// are then "0" and "none", so the count matches the container case.
						saveString = saveString + "~" +(train._myContainer == null).ToString();
						if(train._myContainer == null){saveString = saveString + "~" + 0;saveString += "~none";}else{
							saveString = saveString + "~" + train._myContainer._itemAmount.ToString();
							if(train._myContainer._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + train._myContainer._singleItemType;}
						}
						saveString = saveString + "~" + train._passedFirstTube.ToString();
						saveString = saveString + "~" + train._passedSecondTube.ToString();
						saveString = saveString + "~" + train._passedThirdTube.ToString();
						// Each car behind writes amount, type or "none", and three tube flags.
						// These cars are read through _myContainer with no null check.
						while(train._attachedTrainBehind != null)
						{
							train = train._attachedTrainBehind.GetComponent<BigTrain>();
							saveString = saveString + "~" + train._myContainer._itemAmount.ToString();
							if(train._myContainer._singleItemType == string.Empty){saveString += "~none";}else{saveString = saveString + "~" + train._myContainer._singleItemType;}
							saveString = saveString + "~" + train._passedFirstTube.ToString();
							saveString = saveString + "~" + train._passedSecondTube.ToString();
							saveString = saveString + "~" + train._passedThirdTube.ToString();
						}
					}
				}
			}
			confirmAddString = addedVehicles;
			break;
		// Trucks are not deduplicated through _tempTransformDict. A record is written whenever the
		// truck is active and on a track.
		case "Truck":
			Truck truck = GetComponent<Truck>();
			if(truck != null && truck._currentTrack != null && truck.gameObject.activeSelf == true){
				addedVehicles = true;
						if(truck._myEntrance != null)
						saveString = saveString + "~" + truck._myEntrance.transform.GetInstanceID();
						else saveString = saveString + "~none";
						saveString = saveString + "~" +truck._currentTrack.transform.GetInstanceID().ToString();
						saveString = saveString + "~" +truck._bezierTime.ToString();
						saveString = saveString + "~" +truck._movingForward.ToString();
						// After the stopped flag, each load station writes 3 fields: box item type
						// or "none", box creator id or "none", and the station's own id. No count
						// precedes them.
						saveString = saveString + "~" +truck._stoppedAtLoadStation.ToString();
						foreach(ConveyorUnloadingStation stat in truck._myLoadStations){
						if(stat._myBox != null){
							// Unlike the claw train, an empty box item type is also turned into
							// "none".
							if(stat._myBox._itemType != string.Empty){saveString = saveString + "~" + stat._myBox._itemType;}else{saveString += "~none";}
							if(stat._myBox._myCreator != null){
								saveString = saveString + "~" + stat._myBox._myCreator.transform.GetInstanceID();
							}else{saveString += "~none";}
						}else{saveString += "~none";saveString += "~none";}
						saveString = saveString + "~" + stat.transform.GetInstanceID().ToString();
						}
			}
			// The leave timer is appended after the station triples, outside the if block, so it
			// is always the last field.
			saveString = saveString + "~" + truck._currentLeaveTimer.ToString("00.0000");
			confirmAddString = addedVehicles;
			break;
		// Layout: pose, held box type and creator id (or two "none"), bring-to target id or
		// "none", bring-from target id or "none", then the box delete timer.
		case "Robot":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			Robot robot = GetComponent<Robot>();
			if(robot._myHeldBox != null){
				saveString = saveString + "~" + robot._myHeldBox._itemType;
				if(robot._myHeldBox._myCreator != null){
					saveString = saveString + "~" + robot._myHeldBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~none";saveString = saveString + "~none";}
			// Targets are stored by transform instance id, which links this record to the target
			// object's own record through its saved id.
			if(robot._bringToTarget != null){saveString = saveString + "~" + robot._bringToTarget.transform.GetInstanceID().ToString();}else{saveString += "~none";}
			if(robot._bringFromTarget != null){saveString = saveString + "~" + robot._bringFromTarget.transform.GetInstanceID().ToString();}else{saveString += "~none";}
			saveString = saveString + "~" + robot._boxDeleteTimeCurrent.ToString("00.0000");
			break;
		// Layout: pose, own id, boxes in circulation, then for each of two load stations a has-box
		// flag and one type field, then three containers (amount and type), then the on flag.
		case "BoxCreator":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			BoxCreator boxCreator = GetComponent<BoxCreator>();
			saveString = saveString + "~" + boxCreator.transform.GetInstanceID().ToString();
			saveString = saveString + "~" + boxCreator._boxesInCirculation.ToString();
			// The flag comes before the type, so a single field after it is enough. It holds
			// "noBox" when there is no box and "none" when the box has an empty type.
			saveString = saveString + "~" + (boxCreator._loadStation0._myBox != null).ToString();
			if(boxCreator._loadStation0._myBox != null){
				if(boxCreator._loadStation0._myBox._itemType != string.Empty){saveString = saveString + "~" + boxCreator._loadStation0._myBox._itemType;}
				else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";}
			saveString = saveString + "~" + (boxCreator._loadStation1._myBox != null).ToString();
			if(boxCreator._loadStation1._myBox != null){
				if(boxCreator._loadStation1._myBox._itemType != string.Empty){saveString = saveString + "~" + boxCreator._loadStation1._myBox._itemType;}
				else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";}
			// Three containers follow, each as amount then type, with "none" for an empty type.
			saveString = saveString + "~" + boxCreator._myContainer0._ItemAmount.ToString();
			if(boxCreator._myContainer0._singleItemType == string.Empty){saveString = saveString + "~" + "none";}else{saveString = saveString + "~" + boxCreator._myContainer0._singleItemType;}
			saveString = saveString + "~" + boxCreator._myContainer1._ItemAmount.ToString();
			if(boxCreator._myContainer1._singleItemType == string.Empty){saveString = saveString + "~" + "none";}else{saveString = saveString + "~" + boxCreator._myContainer1._singleItemType;}
			saveString = saveString + "~" + boxCreator._myContainer2._ItemAmount.ToString();
			if(boxCreator._myContainer2._singleItemType == string.Empty){saveString = saveString + "~" + "none";}else{saveString = saveString + "~" + boxCreator._myContainer2._singleItemType;}
			// Concatenated bool, giving "True" or "False".
			saveString = saveString + "~" + boxCreator._isOn;
			break;
		// Layout: pose, has-box flag, type or "noBox", creator id or "none", on, report priority,
		// own id, then accepted resource names to the end of the record.
		case "LoadStation":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			ConveyorUnloadingStation loadStation = GetComponent<ConveyorUnloadingStation>();
			// Both branches below write exactly two fields, so the fixed fields after them stay in
			// place whether or not a box is present.
			saveString = saveString + "~" + (loadStation._myBox != null).ToString();
			if(loadStation._myBox != null){
				if(loadStation._myBox._itemType != string.Empty){saveString = saveString + "~" + loadStation._myBox._itemType;}
				else{saveString = saveString + "~none";}
				if(loadStation._myBox._myCreator != null){
					saveString = saveString + "~" + loadStation._myBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			saveString = saveString + "~" + loadStation._on.ToString();
			saveString = saveString + "~" + loadStation._reportPriority.ToString();
			// Own id, which other records (trucks, boxes, drones) can point at.
			saveString = saveString + "~" + this.transform.GetInstanceID().ToString();
			foreach(string resource in loadStation._acceptedResourceDict.Keys)
			{
				saveString = saveString + "~" + resource;
			}
			break;
		// Same as LoadStation up to the priority, then the destroys-all-crates flag and own id; no
		// resource list follows.
		case "UnloadStation":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			ConveyorUnloadingStation unloadStation = GetComponent<ConveyorUnloadingStation>();
			saveString = saveString + "~" + (unloadStation._myBox != null).ToString();
			if(unloadStation._myBox != null){
				if(unloadStation._myBox._itemType != string.Empty){saveString = saveString + "~" + unloadStation._myBox._itemType;}
				else{saveString = saveString + "~none";}
				if(unloadStation._myBox._myCreator != null){
					saveString = saveString + "~" + unloadStation._myBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			saveString = saveString + "~" + unloadStation._on.ToString();
			saveString = saveString + "~" + unloadStation._reportPriority.ToString();
			saveString = saveString + "~" + unloadStation._destroysAllCrates.ToString();
			saveString = saveString + "~" + this.transform.GetInstanceID().ToString();
			break;
		// Conveyors write pose and then two box fields for only the first item in _myItems.
		// Further items on the belt are not recorded.
		case "ConveyorStraight":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			ConveyorTrigger cont = GetComponent<ConveyorTrigger>();
			if(cont._myItems.Count > 0){
				// The first item must carry a Box component, or reading _itemType throws.
				Box conBox = cont._myItems[0].GetComponent<Box>();
				if(conBox._itemType != string.Empty){saveString = saveString + "~" + conBox._itemType;}
				else{saveString = saveString + "~none";}
				if(conBox._myCreator != null){
					saveString = saveString + "~" + conBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			break;
		// Same layout as ConveyorStraight.
		case "ConveyorTurnRight":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			ConveyorTrigger conveyorTrigger = GetComponent<ConveyorTrigger>();
			if(conveyorTrigger._myItems.Count > 0){
				Box conveyorBox = conveyorTrigger._myItems[0].GetComponent<Box>();
				if(conveyorBox._itemType != string.Empty){saveString = saveString + "~" + conveyorBox._itemType;}
				else{saveString = saveString + "~none";}
				if(conveyorBox._myCreator != null){
					saveString = saveString + "~" + conveyorBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			break;
		// Same layout as ConveyorStraight.
		case "ConveyorTurnLeft":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			ConveyorTrigger converTrigger = GetComponent<ConveyorTrigger>();
			if(converTrigger._myItems.Count > 0){
				Box converBox = converTrigger._myItems[0].GetComponent<Box>();
				if(converBox._itemType != string.Empty){saveString = saveString + "~" + converBox._itemType;}
				else{saveString = saveString + "~none";}
				if(converBox._myCreator != null){
					saveString = saveString + "~" + converBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			break;
		// Layout: pose, two fields for a box held as the grabber's first child, skip number,
		// current skip number, on flag, then accepted type keys to the end of the record.
		case "TransferClaw":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			RobotArm robotArm = GetComponent<RobotArm>();
			// A held box is detected by the grabber part having children. Only child 0 is read,
			// and it must have a Box component.
			if(robotArm._grabberPart.childCount > 0){
				Box claBox = robotArm._grabberPart.GetChild(0).GetComponent<Box>();
				if(claBox._itemType != string.Empty){saveString = saveString + "~" + claBox._itemType;}
				else{saveString = saveString + "~none";}
				if(claBox._myCreator != null){
					saveString = saveString + "~" + claBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			saveString = saveString + "~" + robotArm._skipNumber.ToString();
			saveString = saveString + "~" + robotArm._currentSkipNumber.ToString();
			saveString = saveString + "~" + robotArm._isOn.ToString();
			foreach(string key in robotArm._acceptedTransferTypes.Keys)
			{
				// An empty key is written as "emptyBox" so it still takes a visible field. The
				// other records use "none" for empty values.
				if(key == string.Empty)
				{saveString += "~emptyBox";}else{saveString = saveString + "~" + key;}
			}
			break;
		// Three stations, entrance, work and exit in that order, each write type or "noBox" and
		// creator or "none": 6 fields after the pose.
		case "Refiner":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			Refiner refiner = GetComponent<Refiner>();
			if(refiner._entranceLoadStation._myBox != null){
				if(refiner._entranceLoadStation._myBox._itemType != string.Empty){saveString = saveString + "~" + refiner._entranceLoadStation._myBox._itemType;}
				else{saveString = saveString + "~none";}
				if(refiner._entranceLoadStation._myBox._myCreator != null){
					saveString = saveString + "~" + refiner._entranceLoadStation._myBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			if(refiner._workLoadStation._myBox != null){
				if(refiner._workLoadStation._myBox._itemType != string.Empty){saveString = saveString + "~" + refiner._workLoadStation._myBox._itemType;}
				else{saveString = saveString + "~none";}
				if(refiner._workLoadStation._myBox._myCreator != null){
					saveString = saveString + "~" + refiner._workLoadStation._myBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			if(refiner._exitLoadStation._myBox != null){
				if(refiner._exitLoadStation._myBox._itemType != string.Empty){saveString = saveString + "~" + refiner._exitLoadStation._myBox._itemType;}
				else{saveString = saveString + "~none";}
				if(refiner._exitLoadStation._myBox._myCreator != null){
					saveString = saveString + "~" + refiner._exitLoadStation._myBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			break;
		// Layout: pose, three display texts (input 1, input 2, output, each "none" if empty), then
		// three containers, each as amount and type.
		case "Combiner":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			Combiner combiner = GetComponent<Combiner>();
			//strings
			if(combiner._input1Display != string.Empty){saveString = saveString + "~" + combiner._input1Display;}else{saveString = saveString + "~none";}
			if(combiner._input2Display != string.Empty){saveString = saveString + "~" + combiner._input2Display;}else{saveString = saveString + "~none";}
			if(combiner._outputDisplay != string.Empty){saveString = saveString + "~" + combiner._outputDisplay;}else{saveString = saveString + "~none";}
			//basiccontainerstandalone!
			saveString = saveString + "~" + combiner._input1._ItemAmount;
			if(combiner._input1._singleItemType != string.Empty){saveString = saveString + "~" + combiner._input1._singleItemType;}else{saveString = saveString + "~none";}
			saveString = saveString + "~" + combiner._input2._ItemAmount;
			if(combiner._input2._singleItemType != string.Empty){saveString = saveString + "~" + combiner._input2._singleItemType;}else{saveString = saveString + "~none";}
			saveString = saveString + "~" + combiner._output._ItemAmount;
			if(combiner._output._singleItemType != string.Empty){saveString = saveString + "~" + combiner._output._singleItemType;}else{saveString = saveString + "~none";}
			break;
		// Layout: entry station (flag plus 2), consume station (flag plus 2), consume paused flag,
		// container item/amount pairs, "~break", rocket item/amount pairs, "~break", total weight,
		// velocity, launching, returning, height, total items, then both station ids.
		case "Rocket":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			RocketContainer rocketCon = GetComponent<RocketContainer>();
			RocketBaseRocket rocketBase = rocketCon._myRocket;
			ConveyorUnloadingStation rocketLoad = rocketCon._entryCLS;
			saveString = saveString + "~" + (rocketLoad._myBox != null).ToString();
			if(rocketLoad._myBox != null){
				if(rocketLoad._myBox._itemType != string.Empty){saveString = saveString + "~" + rocketLoad._myBox._itemType;}
				else{saveString = saveString + "~none";}
				if(rocketLoad._myBox._myCreator != null){
					saveString = saveString + "~" + rocketLoad._myBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			// The variable is reused, so the following lines, including _clawPaused, refer to the
			// consume station and not the entry station.
			rocketLoad = rocketCon._myConsumeStation;
			saveString = saveString + "~" + (rocketLoad._myBox != null).ToString();
			if(rocketLoad._myBox != null){
				if(rocketLoad._myBox._itemType != string.Empty){saveString = saveString + "~" + rocketLoad._myBox._itemType;}
				else{saveString = saveString + "~none";}
				if(rocketLoad._myBox._myCreator != null){
					saveString = saveString + "~" + rocketLoad._myBox._myCreator.transform.GetInstanceID().ToString();
				}else{saveString = saveString + "~none";}
			}else{saveString = saveString + "~noBox";saveString = saveString + "~none";}
			saveString = saveString + "~" + rocketLoad._clawPaused.ToString();
			// Each entry writes two fields, name then amount. The list length comes only from the
			// "~break" that follows.
			foreach(string key in rocketCon._itemTypeToAmountDict.Keys)
			{
				saveString = saveString + "~" + key + "~" + rocketCon._itemTypeToAmountDict[key];
			}
			saveString = saveString + "~break";
			// Sum of the rocket's item amounts, written after the second "~break". For entries
			// {A:3, B:4} the output is "~A~3~B~4~break~7".
			int launchWeight = 0;
			foreach(string key in rocketBase._itemTypeToAmountDict.Keys)
			{
				saveString = saveString + "~" + key + "~" + rocketBase._itemTypeToAmountDict[key];
				launchWeight += rocketBase._itemTypeToAmountDict[key];
			}
			saveString = saveString + "~break";
			saveString = saveString + "~" + launchWeight;
			if(rocketBase._returning){saveString = saveString + "~" + rocketBase._upVelocity.ToString("00.0000");}else{
			saveString = saveString + "~" + rocketBase._upVelocity.ToString("00.0000");}
			saveString = saveString + "~" + rocketBase._launching.ToString();
			saveString = saveString + "~" + rocketBase._returning.ToString();
			// The rocket's local height relative to its parent, in the fixed "00.0000" format.
			saveString = saveString + "~" + rocketBase.transform.localPosition.y.ToString("00.0000");
			saveString = saveString + "~" + rocketCon._totalItemsContained.ToString();
			// The two stations' ids, which a drone's record may point at.
			saveString = saveString + "~" + rocketCon._entryCLS.transform.GetInstanceID().ToString();
			saveString = saveString + "~" + rocketCon._myConsumeStation.transform.GetInstanceID().ToString();
			break;
		// Layout: pose, conversion timer, held research money, container max and current amount,
		// type or "none", stored item pairs, "~break", researched item pairs, "~break", research
		// points.
		case "ResearchDome":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			ResearchDome dome = GetComponent<ResearchDome>();
			//convert timer
			saveString = saveString + "~" + dome._currentConversionTime.ToString("00.0000");
			saveString = saveString + "~" + dome._heldResearchMoney.ToString();
			saveString = saveString + "~" + dome._myContainer._maxItemAmount.ToString();
			saveString = saveString + "~" + dome._myContainer._ItemAmount.ToString();
			if(dome._myContainer._singleItemType != string.Empty){saveString = saveString + "~" + dome._myContainer._singleItemType;}
			else{saveString = saveString + "~none";}
			// Both dictionaries write alternating key and value fields. Each is closed by its own
			// "~break" so the reader can tell the two lists apart.
			foreach(string key in dome._storedItems.Keys)
			{
				saveString = saveString + "~" + key;
				saveString = saveString + "~" + dome._storedItems[key];
			}
			saveString = saveString + "~break";
			foreach(string key in dome._researchedItems.Keys)
			{
				saveString = saveString + "~" + key;
				saveString = saveString + "~" + dome._researchedItems[key];
			}
			saveString = saveString + "~break";
			saveString = saveString + "~" + dome._heldResearchPoints.ToString();
			break;
		// Farm layout: pose, growth stage, greenhouse active flag, greenhouse rotation (4 fields),
		// container amount.
		case "GreenFarm":
			Farm greenFarm = GetComponent<Farm>();
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			saveString = saveString + "~" + greenFarm._incrementStage.ToString();
			saveString = saveString + "~" + greenFarm._attachedGreenhouse.activeSelf.ToString();
			// The greenhouse's rotation is stored separately because it can differ from the farm's
			// own rotation written above.
			QuaternionToString(ref saveString,greenFarm._attachedGreenhouse.transform.rotation);
			saveString = saveString + "~" + GetComponent<BasicContainerStandalone>()._ItemAmount.ToString();
			break;
		// Same layout as GreenFarm.
		case "RedFarm":
			Farm redFarm = GetComponent<Farm>();
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			saveString = saveString + "~" + redFarm._incrementStage.ToString();
			saveString = saveString + "~" + redFarm._attachedGreenhouse.activeSelf.ToString();
			QuaternionToString(ref saveString,redFarm._attachedGreenhouse.transform.rotation);
			saveString = saveString + "~" + GetComponent<BasicContainerStandalone>()._ItemAmount.ToString();
			break;
		// Tube types between two stations store only the on flag after the pose.
		case "TransferTubeD2D3L":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			saveString = saveString + "~" + GetComponent<TransferTubeSimple>()._isOn.ToString();
			break;
		case "TransferTubeD2D":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			saveString = saveString + "~" + GetComponent<TransferTubeSimple>()._isOn.ToString();
			break;
		// Tubes of this kind store skip number, current skip number and on flag after the pose,
		// the same order as TransferClaw.
		case "TransferTubeD2T":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			saveString = saveString + "~" + GetComponent<TransferTubeSimple>()._skipNumber.ToString();
			saveString = saveString + "~" + GetComponent<TransferTubeSimple>()._currentSkipNumber.ToString();
			saveString = saveString + "~" + GetComponent<TransferTubeSimple>()._isOn.ToString();
			break;
		case "TransferTubeT2D":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			saveString = saveString + "~" + GetComponent<TransferTubeSimple>()._skipNumber.ToString();
			saveString = saveString + "~" + GetComponent<TransferTubeSimple>()._currentSkipNumber.ToString();
			saveString = saveString + "~" + GetComponent<TransferTubeSimple>()._isOn.ToString();
			break;
		// Pose only, like the pipes.
		case "PowerPole":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		// Amount and item type follow the pose. The type is written as it is with no "none"
		// substitution, so an empty type leaves the final field empty.
		case "MiningRig":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			saveString = saveString + "~" + GetComponent<BasicContainerStandalone>()._ItemAmount.ToString();
			saveString = saveString + "~" + GetComponent<BasicContainerStandalone>()._singleItemType;
			break;
		case "OilRig":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			saveString = saveString + "~" + GetComponent<BasicContainerStandalone>()._ItemAmount.ToString();
			saveString = saveString + "~" + GetComponent<BasicContainerStandalone>()._singleItemType;
			break;
		// Pose only.
		case "WaterReservoir":
			VectorToString(ref saveString,this.transform.position);
			QuaternionToString(ref saveString,this.transform.rotation);
			break;
		// Global game state read from components on the main camera: money, statistics, upgrades,
		// camera view, unlocks, prices, saturation tables, monthly history and research. The exact
		// field order must match the reader.
		case "Player":
			saveString = saveString + "~" + Camera.main.transform.GetComponent<PlayerMoney>()._money.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<PlayerMoney>()._researchMoney.ToString();
			// When _forceTime0Developer is set, the nine statistics are written as zeros. The
			// count stays nine, so the following fields keep their positions.
			if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer)
			{
				//save as 0 for developer
				saveString = saveString + "~" + 0.ToString();
				saveString = saveString + "~" + 0.ToString();
				saveString = saveString + "~" + 0.ToString();
				saveString = saveString + "~" + 0.ToString();
				saveString = saveString + "~" + 0.ToString();
				saveString = saveString + "~" + 0.ToString();
				saveString = saveString + "~" + 0.ToString();
				saveString = saveString + "~" + 0.ToString();
				saveString = saveString + "~" + 0.ToString();
			}else{
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PlayerMoney>()._allTimeRevenue.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._monthsCounted.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._previousMonthRunningCost.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._previousMonthRevenue.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._previousMonthCratesSold.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._currentMonthRevenue.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._currentMonthCratesSold.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._weeksCounted.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._weeklyRunningCostAccumulation.ToString();
			}
			// Upgrade values: two flags, three speed multipliers in "00.0000", two per-track
			// limits, four arrival rates, the boxcar limit, seven upgrade levels and four harvest
			// amounts.
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedRocket.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._depositsDepleted.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._robotSpeedMult.ToString("00.0000");
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._minecartSpeedMult.ToString("00.0000");
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._clawtrainSpeedMult.ToString("00.0000");
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._maxNumberMineCartsPerTrack.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._maxNumberClawTrainsPerTrack.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._MAXtruckArrivalRate.ToString("00.0000");
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._truckArrivalRate.ToString("00.0000");
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._MAXtrainArrivalRate.ToString("00.0000");
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._trainArrivalRate.ToString("00.0000");
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._maxNumberTrainBoxCars.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._mineCartSpeedUpgradeLevel.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._clawTrainSpeedUpgradeLevel.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._robotSpeedUpgradeLevel.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._mineCartCountUpgradeLevel.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._clawTrainCountUpgradeLevel.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._trainArrivalUpgradeLevel.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._truckArrivalUpgradeLevel.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._oilHarvestAmount.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._ironHarvestAmount.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._coalHarvestAmount.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._goldHarvestAmount.ToString();
			//rts stuff
			VectorToString(ref saveString,Camera.main.transform.GetComponent<RtsCamera>().LookAt);
			saveString = saveString + "~" + Camera.main.transform.GetComponent<RtsCamera>().Rotation.ToString("00.0000");
			saveString = saveString + "~" + Camera.main.transform.GetComponent<RtsCamera>().Tilt.ToString("00.0000");
			// In developer mode the countdown is a fixed 50 and the market uses its maximum level
			// time limit instead of the current one. Two fields are written either way.
			if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer)
			{
				saveString = saveString + "~" + 50.ToString();
				saveString = saveString + "~" + Camera.main.transform.GetComponent<MarketSaturation>()._maxLevelTimeLimit.ToString("00.0000");
			}else{
				saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._currentCountdown.ToString("00.0000");
				saveString = saveString + "~" + Camera.main.transform.GetComponent<MarketSaturation>()._levelTimeLimit.ToString("00.0000");
			}
			// Twelve unlock flags in a fixed order, each "True" or "False".
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedFarm.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedClawTrain.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedCombiner.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedGreenhouse.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedOilDerrick.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedTrain.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedWaterworks.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedCrateGate.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedClawPitStop.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedConveyor.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedRefinerFactory.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<Upgrades>()._unlockedUnderground.ToString();
			if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer)
			{
				saveString = saveString + "~" + 0;
			}else{
			saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._totalProfit.ToString();
			}
			MarketSaturation saturation = Camera.main.transform.GetComponent<MarketSaturation>();
			// Price entries as name then price, closed by "~break".
			foreach(string key in saturation._priceDict.Keys)
			{
				saveString = saveString + "~" + key + "~" + saturation._priceDict[key];
			}
			saveString = saveString + "~break";
			saveString = saveString + "~" + Camera.main.transform.GetComponent<RtsCamera>().Distance.ToString("00.0000");
			// The selected factory object's transform id, or "none" when nothing is selected.
			if(Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedFactoryObject != null)
			{saveString = saveString + "~" + Camera.main.transform.GetComponent<DragSelecter>()._currentlySelectedFactoryObject.transform.GetInstanceID().ToString();}
			else{saveString = saveString + "~none";}
			// For each item name, all of its inner entries follow as key then value. No count or
			// marker separates one item's inner pairs from the next item's name; only the final
			// "~break" ends the whole table.
			foreach(string key in saturation._dictOfItemTypeSaturations.Keys)
			{
				saveString = saveString + "~" + key;
				foreach(int key2 in saturation._dictOfItemTypeSaturations[key].Keys)
				{
					saveString = saveString + "~" + key2;
					// In developer mode each saturation value becomes 0 but keeps its key, so the
					// table keeps its shape.
					if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer)
					{saveString = saveString + "~" + 0;}else{
					saveString = saveString + "~" + saturation._dictOfItemTypeSaturations[key][key2];}
				}
			}
			saveString = saveString + "~break";
			
			// In developer mode this is a single 0. The two history blocks that follow are then
			// left out entirely, markers included.
			if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer)
			{
				saveString = saveString + "~" + 0;
			}else{
			saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._recordWeightSold.ToString();}
			// Counts the values written so the block can be padded to at least two entries.
			int tempCount = 0;
			if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer == false)
			{
				saveString = saveString + "~_previous2MonthsWeightOutputBegin";
				foreach(int weight in Camera.main.transform.GetComponent<PowerConsumerManager>()._previous2MonthsWeightOutput)
				{
					saveString = saveString + "~" + weight.ToString();
					tempCount ++;
				}
				// Pads with "none" up to two entries. One stored weight w gives "~w~none"; more
				// than two are all written, since nothing trims the list.
				while(tempCount < 2)
				{
					tempCount++;
					saveString += "~none";
				}
				saveString += "~_previous2MonthsWeightOutputEnd";
			}
			if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer == false)
			{
				saveString += "~_previous6MonthValuesBegin";
				// Writes revenue and power-and-taxes pairs by index, bounded by the revenue list's
				// count. The second list must have at least as many entries.
				for(int i = 0; i < Camera.main.transform.GetComponent<PowerConsumerManager>()._previous6MonthRevenue.Count; i++)
				{
					saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._previous6MonthRevenue[i];
					saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._previous6MonthsPowerAndTaxes[i];
				}
				saveString += "~_previous6MonthValuesEnd";
			}
			// Researched items as name and value pairs, closed by "~break".
			foreach(string key in saturation._researchedItems.Keys)
			{
				saveString = saveString + "~" + key;
				saveString = saveString + "~" + saturation._researchedItems[key];
			}
			saveString = saveString + "~break";
			// Current tax value, or 0 in developer mode, followed by total research money and the
			// forced-easy-mode flag as the last fields.
			if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer == false)
			{saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>().GetCurrentTaxValue();}else{
			saveString = saveString + "~" + 0;}
			saveString = saveString + "~" + Camera.main.transform.GetComponent<PlayerMoney>()._totalResearchMoneyAccumulated.ToString();
			saveString = saveString + "~" + Camera.main.transform.GetComponent<PowerConsumerManager>()._forcedEasyMode;
			break;
		// Resources store position only (3 fields, no rotation) and the amount taken, which is 0
		// in developer mode.
		case "Resource":
			VectorToString(ref saveString,this.transform.position);
			if(Camera.main.transform.GetComponent<SaveGameManager>()._forceTime0Developer)
			{
				saveString = saveString + "~" + 0.ToString();
			}else{
			saveString = saveString + "~" + GetComponent<Resource>()._amountTaken.ToString();}
			break;
		}
		
		// Skipped only by vehicle cases that wrote nothing, so duplicate chain members and
		// off-track vehicles produce no output.
		if(confirmAddString)
		{
			// The newline becomes part of the encoded bytes, so it is not written to the stream as
			// a plain character. Each record is one Base64 string.
			_writeByteArray = Encoding.UTF8.GetBytes(saveString + "\n");
			// writer.Write adds no separator of its own. Records follow each other in the stream
			// exactly as the caller's successive SaveMe calls produce them.
			writer.Write(Convert.ToBase64String(_writeByteArray));
		}
	}
	
	/// <summary>
	/// Appends the three integer coordinates with their default formatting, each with a leading
	/// '~'.
	/// </summary>
	private void Coord3ToString(ref string addString,FactoryBuilding.IntCoordinates3 vector)
	{
		addString = addString + "~" + vector.x.ToString();
		addString = addString + "~" + vector.y.ToString();
		addString = addString + "~" + vector.z.ToString();
	}
	
	/// <summary>
	/// Appends x, y and z in that order, each in the fixed "00.0000" format.
	/// </summary>
	private void VectorToString(ref string addString,Vector3 vector)
	{
		// "00.0000" pads to at least two integer digits and rounds to four decimals: 3.14159
		// becomes "03.1416" and -2.5 becomes "-02.5000". float.ToString uses the current culture's
		// decimal separator.
		addString = addString + "~" + vector.x.ToString("00.0000");
		addString = addString + "~" + vector.y.ToString("00.0000");
		addString = addString + "~" + vector.z.ToString("00.0000");
	}
	/// <summary>
	/// Appends the raw quaternion components x, y, z, w, not Euler angles, each in "00.0000". That
	/// is four fields per rotation.
	/// </summary>
	private void QuaternionToString(ref string addString,Quaternion vector)
	{
		addString = addString + "~" + vector.x.ToString("00.0000");
		addString = addString + "~" + vector.y.ToString("00.0000");
		addString = addString + "~" + vector.z.ToString("00.0000");
		addString = addString + "~" + vector.w.ToString("00.0000");
	}
	
	/// <summary>
	/// Depth-first walk over passTransform and every descendant. It records the instance id of each
	/// transform that has a Track or ClawTrack component.
	/// </summary>
	private void TransformReferencesTrack(Transform passTransform, Dictionary<int, bool> checkDict, List<int> keyList)
	{
		// Children are visited before the node itself is tested, so ids come out in post-order. A
		// root R with track children A and B gives A, B, R.
		foreach(Transform child in passTransform)
		{
			TransformReferencesTrack(child, checkDict, keyList);
		}
		// Transforms without either component add nothing, but their children are still searched
		// above.
		if(passTransform.GetComponent<Track>() != null || passTransform.GetComponent<ClawTrack>() != null)
		{
			// checkDict keeps each id at most once in keyList, so the written id list has no
			// repeats from this walk.
			if(checkDict.ContainsKey(passTransform.GetInstanceID()) == false)
			{
				checkDict.Add(passTransform.GetInstanceID(),true);
				keyList.Add(passTransform.GetInstanceID());
			}
		}
	}
}

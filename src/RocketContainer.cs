/*
 * Buffers incoming boxes as per-type item counts and moves them into an attached rocket in
 * batches, driving the open, load, close and launch sequence. Setup, run from Awake, registers the
 * container with the RocketManager on the main camera and links it both ways with neighbouring
 * containers found by an overlap box, so the manager can check that all containers form one
 * connected group. RocketManager calls FixedUpdateBehavior each fixed step while that check
 * passes; it works as a state machine over the boolean flags, waiting for each animation to stop
 * before the next stage begins. OnDestroy unlinks the container and queues its removal with the
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketContainer : MonoBehaviour
{
	public AudioSource _consumeCrateAudio;
	/// <summary>
	/// Neighbour containers keyed by transform instance ID; CastForSurroundingEntrances and
	/// RemoveSelfFromSurroundingEntrances keep the links symmetric on both sides.
	/// </summary>
	public Dictionary<int, RocketContainer> _surroundingEntranceTunnels = new Dictionary<int, RocketContainer>();
	public Transform _castForSurroundingEntranceTunnelsTransform;
	/// <summary>
	/// Set during removal so EvaluateTunnelsValidity does not start its count from this container.
	/// </summary>
	public bool _amBeingDestroyed;
	public AudioSource _boxElevatorAudio;
	public AudioClip _5boxElevatorAudioClip;
	public AudioClip _10boxElevatorAudioClip;
	public AudioSource _towerAudio;
	public AudioClip _towerUpAudioClip;
	public AudioClip _towerDownAudioClip;
	public TrainMesh _myMesh;
	public TrainMesh _dirtPlane;
	public Animation _rocketOpenAnim;
	public Animation _rocketClosedAnim;
	public Animation _boxesAnim;
	public Animation _boxesAnim10;
	public Animation _launchTowerFirstFrameDownAnim;
	public MeshRenderer _launchTowerFirstFrameDownExtender;
	public Animation _launchTowerFirstFrameUp;
	public MeshRenderer _launchTowerFirstFrameUpExtender;
	public MeshRenderer _rocketOpenDoor;
	public MeshRenderer _rocketCloseDoor;
	public RocketBaseRocket _myRocket;
	/// <summary>
	/// Sum of the counts in _itemTypeToAmountDict; ConsumeBox and the transfer loops change both
	/// together.
	/// </summary>
	public int _totalItemsContained;
	public ConveyorUnloadingStation _myConsumeStation;
	public ConveyorUnloadingStation _entryCLS;
	public List<Transform> _boxParentTransforms = new List<Transform>();
	/// <summary>
	/// Only types added in SetupRocketBase are accepted; ConsumeBox ignores any other type.
	/// </summary>
	public Dictionary<string, int> _itemTypeToAmountDict = new Dictionary<string, int>();
	/// <summary>
	/// Capacity; once reached, the consume station's claw is paused each fixed step.
	/// </summary>
	public int _maxItems = 5;
	private bool _alreadySetup;
	private RocketManager _myManager;
	private bool _startTransferringToRocket;
	public bool _rocketLanded = true;
	public bool _rocketOpen = true;
	private bool _playingCloseAnimation;
	private bool _playingOpenAnimation;
	private bool _launchTowerUp = true;
	private bool _requestRocketClose;
	private bool _requestRocketLaunch;
	private bool _playingTowerUp;
	public bool _playingTowerDown;
	/// <summary>
	/// Batch threshold: a batch goes up only while at least this many items are held.
	/// </summary>
	private int _startTransferringToRocketAmount = 5;
	public Vector3 _castBoxHalfExtents = new Vector3();

	void CastForSurroundingEntrances()
    {
		// Half the trigger box's size gives the half extents OverlapBox expects; position and
		// rotation come from the same transform.
		Collider[] hitColliders = Physics.OverlapBox(_castForSurroundingEntranceTunnelsTransform.position, _castForSurroundingEntranceTunnelsTransform.GetComponent<BoxCollider>().size * 0.5f, _castForSurroundingEntranceTunnelsTransform.rotation);
		int i = 0;
		//Check when there is a new collider coming into contact with the box
		while (i < hitColliders.Length)
		{
			// Colliders may sit on child objects, so the component is read from the root, and this
			// container's own colliders are skipped by comparing instance IDs.
			RocketContainer hitRocketContainer = hitColliders[i].transform.root.GetComponent<RocketContainer>();
			if (hitRocketContainer != null && hitRocketContainer.transform.GetInstanceID() != transform.GetInstanceID())
			{
				// Both sides are linked and existing keys are skipped, so repeated casts never add
				// duplicate entries.
				if (_surroundingEntranceTunnels.ContainsKey(hitRocketContainer.transform.GetInstanceID()) == false)
				{
					_surroundingEntranceTunnels.Add(hitRocketContainer.transform.GetInstanceID(), hitRocketContainer);
				}
				if (hitRocketContainer._surroundingEntranceTunnels.ContainsKey(transform.GetInstanceID()) == false)
				{
					hitRocketContainer._surroundingEntranceTunnels.Add(transform.GetInstanceID(), this);
				}
			}
			i++;
		}
		// Each new link can change connectivity, so the manager recomputes whether all containers
		// are joined.
		_myManager.EvaluateTunnelsValidity();
	}

	/// <summary>
	/// Depth-first count of containers reachable from this one, marking each visited transform ID
	/// so cycles are counted once. Example: A linked to B and C, B linked to C; from A it counts A,
	/// then B, which reaches C, then skips C as visited, returning 3.
	/// </summary>
	public int CountConnectedEntrances(Dictionary<int, int> visitedTunnels)
    {
		int totalCount = 0;
		// Returns 0 when an earlier call in the same walk already counted this container.
		if (visitedTunnels.ContainsKey(transform.GetInstanceID()) == false)
        {
			totalCount++;
			visitedTunnels.Add(transform.GetInstanceID(), 0);
			foreach (RocketContainer rc in _surroundingEntranceTunnels.Values)
            {
				if (rc != null && visitedTunnels.ContainsKey(rc.transform.GetInstanceID()) == false)
                {
					totalCount += rc.CountConnectedEntrances(visitedTunnels);
				}
            }
        }
		return totalCount;
    }
	public void RemoveSelfFromSurroundingEntrances()
    {
		// Flagged first so the validity check below does not start from this container.
		_amBeingDestroyed = true;
		foreach (RocketContainer rc in _surroundingEntranceTunnels.Values)
        {
			if (rc != null)
            {
				if (rc._surroundingEntranceTunnels.ContainsKey(transform.GetInstanceID()))
                {
					rc._surroundingEntranceTunnels.Remove(transform.GetInstanceID());
				}
            }
        }
		// Links are removed on both sides before the manager re-evaluates, so its count no longer
		// passes through this container.
		_surroundingEntranceTunnels.Clear();
		_myManager.EvaluateTunnelsValidity();
	}

	/// <summary>
	/// Shows or hides the MeshRenderer of every child under each box parent; each child is expected
	/// to carry a MeshRenderer.
	/// </summary>
	void SetBoxRenderers(bool value)
    {
		for (int i = 0; i < _boxParentTransforms.Count; i++)
		{
			Transform bx_1 = _boxParentTransforms[i];
			foreach (Transform child in bx_1)
			{
				child.transform.GetComponent<MeshRenderer>().enabled = value;
			}
			foreach (Transform child in bx_1)
			{
				child.transform.GetComponent<MeshRenderer>().enabled = value;
			}

		}
	}

	/// <summary>
	/// Guarded so repeat calls do nothing; a second run would throw on the duplicate Dictionary.Add
	/// keys.
	/// </summary>
	public void SetupRocketBase()
	{
		if (_alreadySetup == false)
		{
			_alreadySetup = true;

			_itemTypeToAmountDict.Add("Iron Ore", 0);
			_itemTypeToAmountDict.Add("Iron", 0);
			_itemTypeToAmountDict.Add("Coal Ore", 0);
			_itemTypeToAmountDict.Add("Coal", 0);
			_itemTypeToAmountDict.Add("Gold Ore", 0);
			_itemTypeToAmountDict.Add("Gold", 0);
			_itemTypeToAmountDict.Add("Crude Oil", 0);
			_itemTypeToAmountDict.Add("Oil", 0);
			_itemTypeToAmountDict.Add("Green Grass", 0);
			_itemTypeToAmountDict.Add("Green Grain", 0);
			_itemTypeToAmountDict.Add("Red Grass", 0);
			_itemTypeToAmountDict.Add("Red Grain", 0);
			_itemTypeToAmountDict.Add("Steel", 0);
			_itemTypeToAmountDict.Add("Steel Plates", 0);
			_itemTypeToAmountDict.Add("Super Conductors", 0);
			_itemTypeToAmountDict.Add("Capacitors", 0);
			_itemTypeToAmountDict.Add("Gold Fuel", 0);
			_itemTypeToAmountDict.Add("Oil Alloy", 0);
			_itemTypeToAmountDict.Add("Grain Meal", 0);
			_itemTypeToAmountDict.Add("Ethanol", 0);
			_itemTypeToAmountDict.Add("Carbon Fiber Rings", 0);
			_itemTypeToAmountDict.Add("Scrap Carbon", 0);
			_itemTypeToAmountDict.Add("Scrap Metal", 0);
			_itemTypeToAmountDict.Add("Ash", 0);

			if (_myMesh != null)
			{
				_myMesh.RegisterMesh();
			}

			// The manager is read from the main camera, so a camera tagged MainCamera carrying a
			// RocketManager must exist when this runs.
			_myManager = Camera.main.transform.GetComponent<RocketManager>();
			// Registration comes before the neighbour cast, so the manager's container count
			// includes this one when it re-evaluates.
			_myManager._rocketContainerDict.Add(transform.GetInstanceID(), this);
			CastForSurroundingEntrances();
		}
	}

	void Awake()
    {
		SetupRocketBase();
	}

	private void OnDestroy()
	{
		if (_myMesh != null)
		{
			_myMesh.DestroyMe();
		}
		if (_dirtPlane != null)
		{
			_dirtPlane.DestroyMe();
		}
		if (_myManager != null)
		{
			// Removal is only queued; the manager applies it at the start of its next FixedUpdate.
			// Queuing before unlinking lets EvaluateTunnelsValidity subtract this container from
			// the total.
			_myManager._rocketContainerRemoveDict.Add(transform.GetInstanceID(), this);
			RemoveSelfFromSurroundingEntrances();
		}
	}
	/// <summary>
	/// Stages run in order within one call, so several can advance in the same step: reopen after
	/// landing, finish the open and tower-up animations, flag transfer, move one batch, close and
	/// lower the tower once the rocket is full, finish those animations, then launch.
	/// </summary>
	public void FixedUpdateBehavior()
	{
		// The claw runs only while there is room; with _maxItems at 5 it pauses at 5 items.
		if (_totalItemsContained < _maxItems)
        {
			_myConsumeStation._clawPaused = false;
		}
        else
        {
			_myConsumeStation._clawPaused = true;
		}

		// A landed but closed rocket is reopened; when its renderer is off screen, the animations
		// are skipped and the open, tower-up state is set at once.
		if (_rocketLanded == true && _rocketOpen == false && _playingOpenAnimation == false &&
			_playingTowerDown == false)
        {
			SetBoxRenderers(true);
			if (_rocketClosedAnim.transform.GetComponent<MeshRenderer>().isVisible == true)
            {
				_playingOpenAnimation = true;
				_rocketClosedAnim.transform.GetComponent<MeshRenderer>().enabled = false;
				_rocketCloseDoor.enabled = false;
				_rocketOpenAnim.transform.GetComponent<MeshRenderer>().enabled = true;
				_rocketOpenDoor.enabled = true;
				_rocketOpenAnim.Play();

				_playingTowerUp = true;
				_launchTowerFirstFrameDownAnim.transform.GetComponent<MeshRenderer>().enabled = false;
				_launchTowerFirstFrameDownExtender.enabled = false;
				_launchTowerFirstFrameUp.transform.GetComponent<MeshRenderer>().enabled = true;
				_launchTowerFirstFrameUpExtender.enabled = true;
				_launchTowerFirstFrameUp.Play();
				_towerAudio.clip = _towerUpAudioClip;
				_towerAudio.Play();
				_playingTowerUp = true;
			}
			else
            {
				_rocketClosedAnim.transform.GetComponent<MeshRenderer>().enabled = false;
				_rocketCloseDoor.enabled = false;
				_rocketOpenAnim.transform.GetComponent<MeshRenderer>().enabled = true;
				_rocketOpenDoor.enabled = true;
				_launchTowerFirstFrameDownAnim.transform.GetComponent<MeshRenderer>().enabled = false;
				_launchTowerFirstFrameDownExtender.enabled = false;
				_launchTowerFirstFrameUp.transform.GetComponent<MeshRenderer>().enabled = true;
				_launchTowerFirstFrameUpExtender.enabled = true;
				_rocketOpen = true;
				_launchTowerUp = true;
			}
		}

		// The open state is committed only after the animation ends, so transfers wait for it.
		if (_playingOpenAnimation == true && _rocketOpenAnim.isPlaying == false)
        {
			_rocketOpen = true;
			_playingOpenAnimation = false;
		}

		if (_playingTowerUp == true && _launchTowerFirstFrameUp.isPlaying == false)
        {
			_launchTowerUp = true;
			_playingTowerUp = false;
        }

        // _rocketSavedWithAmount lowers the start threshold: with 3 saved, transfer is flagged at
        // 2 items, and the saved amount is then cleared. Batches below still need
        // _startTransferringToRocketAmount items, while the full-rocket check does not.
        if (_totalItemsContained >= _startTransferringToRocketAmount - _myRocket._rocketSavedWithAmount)
        {
			_myRocket._rocketSavedWithAmount = 0;
			_startTransferringToRocket = true;
		}

		if (_startTransferringToRocket == true && _rocketLanded == true && _rocketOpen == true && _launchTowerUp == true && 
			_playingTowerUp == false)
        {
            // A full rocket ends transferring and requests close and launch instead of another
            // batch.
            if (_myRocket._totalItemsContained >= _myRocket._maxItems)
            {
				_requestRocketClose = true;
				_requestRocketLaunch = true;
				_startTransferringToRocket = false;
			}
			else if (_boxesAnim.isPlaying == false && _boxesAnim10.isPlaying == false && 
				_totalItemsContained >= _startTransferringToRocketAmount)
            {
				// One batch moves per box animation, since this branch waits for both animations
				// to stop. Ten items go when the container holds 10 and the rocket has 10 free
				// slots, otherwise 5; e.g. 12 held with the rocket at 95 of 100 gives a batch of
				// 5.
				if (_totalItemsContained >= 10 && (_myRocket._maxItems - _myRocket._totalItemsContained) >= 10)
                {
					int transferCount = 0;
					// Keys come from a copy so counts in the original can change during the loop.
					// Types drain one at a time: if Iron holds 7, Coal 6 and Iron comes first, 7
					// Iron then 3 Coal move.
					Dictionary<string, int> temporaryItemTypeToAmountDict = 
						new Dictionary<string, int>(_itemTypeToAmountDict);
					foreach (string key in temporaryItemTypeToAmountDict.Keys)
                    {
						while (_itemTypeToAmountDict[key] > 0 && transferCount < 10)
						{
							transferCount++;
							_myRocket._itemTypeToAmountDict[key]++;
							_myRocket._totalItemsContained++;
							_itemTypeToAmountDict[key]--;
							_totalItemsContained--;
						}
						// Stops scanning types once the batch is full.
						if (transferCount > 9)
                        {
							break;
						}
					}
					if (_boxesAnim10 != null)
					{
						_boxesAnim10.Play();
                    }
					_boxElevatorAudio.clip = _10boxElevatorAudioClip;
					_boxElevatorAudio.Play();
				}
                else
                {
					// Same draining as the 10-item batch, capped at 5.
					int transferCount = 0;
					Dictionary<string, int> temporaryItemTypeToAmountDict =
						new Dictionary<string, int>(_itemTypeToAmountDict);
					foreach (string key in temporaryItemTypeToAmountDict.Keys)
					{
						while (_itemTypeToAmountDict[key] > 0 && transferCount < 5)
						{
							transferCount++;
							_myRocket._itemTypeToAmountDict[key]++;
							_myRocket._totalItemsContained++;
							_itemTypeToAmountDict[key]--;
							_totalItemsContained--;
						}
						if (transferCount > 4)
						{
							break;
						}
					}
					_boxesAnim.Play();
					_boxElevatorAudio.clip = _5boxElevatorAudioClip;
					_boxElevatorAudio.Play();
				}
			}
		}

		// Closing waits until no box animation plays; off screen, the closed state and lowered
		// tower are applied at once without animation.
		if (_requestRocketClose == true && _playingCloseAnimation == false &&
			_boxesAnim.isPlaying == false && _boxesAnim10.isPlaying == false)
        {
			if (_rocketOpenAnim.transform.GetComponent<MeshRenderer>().isVisible == true)
            {
				_playingCloseAnimation = true;
				_requestRocketClose = false;
				_rocketClosedAnim.transform.GetComponent<MeshRenderer>().enabled = true;
				_rocketCloseDoor.enabled = true;
				_rocketOpenAnim.transform.GetComponent<MeshRenderer>().enabled = false;
				_rocketOpenDoor.enabled = false;
				_rocketClosedAnim.Play();

				_launchTowerFirstFrameDownAnim.transform.GetComponent<MeshRenderer>().enabled = true;
				_launchTowerFirstFrameDownExtender.enabled = true;
				_launchTowerFirstFrameUp.transform.GetComponent<MeshRenderer>().enabled = false;
				_launchTowerFirstFrameUpExtender.enabled = false;
				_launchTowerFirstFrameDownAnim.Play();
				_towerAudio.clip = _towerDownAudioClip;
				_towerAudio.Play();
				_playingTowerDown = true;
			}
            else
            {
				_rocketClosedAnim.transform.GetComponent<MeshRenderer>().enabled = true;
				_rocketCloseDoor.enabled = true;
				_rocketOpenAnim.transform.GetComponent<MeshRenderer>().enabled = false;
				_rocketOpenDoor.enabled = false;
				_launchTowerFirstFrameDownAnim.transform.GetComponent<MeshRenderer>().enabled = true;
				_launchTowerFirstFrameDownExtender.enabled = true;
				_launchTowerFirstFrameUp.transform.GetComponent<MeshRenderer>().enabled = false;
				_launchTowerFirstFrameUpExtender.enabled = false;
				_launchTowerUp = false;
				_requestRocketClose = false;
				_rocketOpen = false;
            }
		}

		// Closed and tower-down states are committed when their animations end; the launch check
		// below needs both.
		if (_playingCloseAnimation == true && _rocketClosedAnim.isPlaying == false)
        {
			_playingCloseAnimation = false;
			_rocketOpen = false;
		}

		if (_playingTowerDown == true && _launchTowerFirstFrameDownAnim.isPlaying == false)
        {
			_playingTowerDown = false;
			_launchTowerUp = false;
		}

		// Launch needs the rocket full, closed, tower down and no tower animation running;
		// clearing _rocketLanded also stops the reopen branch above until it is set true again.
		if (_rocketOpen == false && _myRocket._totalItemsContained >= _myRocket._maxItems &&
			_launchTowerUp == false && _rocketLanded == true && _playingTowerDown == false &&
			_playingTowerUp == false)
        {
			SetBoxRenderers(false);
			_myRocket.Launch();
			_rocketLanded = false;
		}
	}

	/// <summary>
	/// Unknown item types are not counted, but the box is reset in every case; capacity is not
	/// checked here.
	/// </summary>
	public void ConsumeBox(Box receivedBox)
    {
		if (_itemTypeToAmountDict.ContainsKey(receivedBox._itemType))
        {
			_consumeCrateAudio.Play();
			_itemTypeToAmountDict[receivedBox._itemType]++;
			_totalItemsContained++;

			if (_totalItemsContained >= _startTransferringToRocketAmount)
            {
				_startTransferringToRocket = true;
            }
        }
		receivedBox.Reset();
    }

	/// <summary>
	/// While the rocket is landed its contents are added, e.g. 3 held plus 20 aboard shows 23;
	/// after launch only this container's count is returned.
	/// </summary>
	public int ContentAmountUI()
    {
		if (_rocketLanded == true)
        {
			return _myRocket._totalItemsContained + _totalItemsContained;
		}
		else
        {
			return _totalItemsContained;
        }
    }
}

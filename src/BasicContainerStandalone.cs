/*
 * A Unity component for a container that holds one item type and links to neighbouring containers
 * through transfer tubes, so that its stock can be spread across the connected network. Setting
 * _ItemAmount on a container with _attemptsEquilibrium set calls CreateEquillibrium. That first
 * picks an item type if none is set (DetermineItemType), then gathers compatible containers into
 * plain, pusher and sucker groups while summing capacity and contents
 * (UpdateSurroundingEquillibriumList). Finally DistributeToList refills suckers, then plain
 * containers, then pushers. Awake registers the container with a ContainerUpdateManager on the
 * main camera, and UpdateBehavior eases the item plane toward the height that matches the fill.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;	//for ToList() and ToDictionary()

public class BasicContainerStandalone : MonoBehaviour 
{
	//Variables-----
	//Bools-----
	public bool _acceptsInput = true;
	public bool _acceptsOutput = true;
	public bool _onlyAllowConnectionsFromMyForwardVector = false;
	/// <summary>
	/// Lets a container that is also an _itemSucker still be emptied and walked through by
	/// DestroyMyContent and DestroyAllContainerResourcesStartSub.
	/// </summary>
	public bool _isTrainSilo = false;
	public ResearchDome _myResearchDome;
	
	//Dictionaries and Lists--------
	public Dictionary<string, bool> _acceptedTransferTypes = new Dictionary<string, bool>();
	public List<BasicContainerStandalone> _equillibriumList = new List<BasicContainerStandalone>();
	private Dictionary<int, BasicContainerStandalone> _equillibriumDict = new Dictionary<int, BasicContainerStandalone>();
	private string _equillibriumItemType = string.Empty;

	/// <summary>
	/// The graph walks reach a neighbour through each of these tubes' _inputContainer, and
	/// OnDestroy detaches this container from their _outputContainer side.
	/// </summary>
	public List<TransferTubeSimple> _inputTransferTubeList = new List<TransferTubeSimple>();
	public List<TransferTubeSimple> _outputTransferTubeList = new List<TransferTubeSimple>();
	/// <summary>
	/// Awake searches a 0.3-radius sphere on _transferTubeMask around each of these points to find
	/// tubes and ask them to relink.
	/// </summary>
	public List<Transform> _castForTransferTubeTransforms = new List<Transform>();
	
	public bool _externalContainer;
	/// <summary>
	/// Suckers go into their own group during a rebalance and are filled first; without
	/// _isTrainSilo they are skipped by content destruction and stop its flood.
	/// </summary>
	public bool _itemSucker;
	/// <summary>
	/// Pushers are filled last in a rebalance; this flag is checked before _itemSucker, so a
	/// container with both set is treated as a pusher.
	/// </summary>
	public bool _forcesItemsToOtherContainers;
	/// <summary>
	/// Summed on the originating container during a walk, then copied to every member by
	/// DistributeToListSubFunction; the _ItemAmount setter reads both totals to cap increases.
	/// </summary>
	public int _totalNetworkStorage;
	public int _totalNetworkContainedItems;
	/// <summary>
	/// Only containers with this set are followed through tubes by the walks, and only they
	/// rebalance from the _ItemAmount setter.
	/// </summary>
	public bool _attemptsEquilibrium;
	
	public bool _playerMade = true;
	public MainStorageContainer _mainStorage;
	public bool _usesMainStorage = false;

	public bool _farmContainer;
	/// <summary>
	/// When true, dropping to zero items clears the type so the container can later take a
	/// different item.
	/// </summary>
	public bool _resetItemTypeOnEmpty = true;
	
	//Variables-----
	//Public
	public string _SingleItemType = string.Empty;
	/// <summary>
	/// Raw count, written directly during distribution; writing _ItemAmount instead applies the
	/// capacity rules and may start a rebalance.
	/// </summary>
	public int _itemAmount;
	public int _maxItemAmount = 3;
	
	
	//VaryingDepositVariables---------
	//Transforms---------
	public Transform _itemPlane;

	/// <summary>
	/// World-space points one unit in front, behind, right and left of the container, set in Awake
	/// unless _farmContainer is true.
	/// </summary>
	private Vector3 _forwardVector = new Vector3();
	private Vector3 _backVector = new Vector3();
	private Vector3 _leftVector = new Vector3();
	private Vector3 _rightVector = new Vector3();

	//Floats------
	public float _maxHeight = 1f;
	/// <summary>
	/// The plane's local Y runs from _minHeight - 0.01 when empty, just under the threshold where
	/// the renderer is hidden, up toward _maxHeight when full; _riseLowerSpeed is units per second.
	/// </summary>
	public float _minHeight;
	public float _riseLowerSpeed = 0.1f;
	//Vector3
	private Vector3 _setVectorCache = Vector3.zero;
	//Bools
	public bool _togglesPlaneRenderer;
	private float desiredHeight;
	//PrivateInts----
	private int desiredHeightIDTemp;
	private int currentHeightIDTemp;
	
	public TrainMesh _myMesh;
	//Managers-----
	private ContainerUpdateManager _myManager;
	
	//Masks
	public LayerMask _transferTubeMask;
	
	//Dictionaries for particles
	public Dictionary<int, BoxParticleLifeTime> _boxParticleDict = new Dictionary<int, BoxParticleLifeTime>();
	/// <summary>
	/// Reused buffer: inactive particles are collected here and removed after the enumeration,
	/// since removing from a Dictionary while enumerating it throws.
	/// </summary>
	private List<int> _removeBoxParticleKeys = new List<int>();

	public TransferTubeSimple _inputTransferTube;
	public TransferTubeSimple _outputTransferTube;

	public Combiner _myCombiner;

	//Materials-----
	public Renderer _matPlaneRend;
	public Material _coalOreMat;
	public Material _ironOreMat;	
	public Material _goldOreMat;
	public Material _crudeOreMat;
	public Material _coalMat;	
	public Material _ironMat;
	public Material _goldMat;
	public Material _oilMat;
	public Material _steelCubeMat;	
	public Material _capacitorMat;
	public Material _goldFuelMat;
	public Material _greenGrassMat;	
	public Material _redGrassMat;
	public Material _greenGrainMat;
	public Material _redGrainMat;
	public Material _grainMealMat;
	public Material _ethanolMat;
	public Material _ashMat;

	public ContainerHeap _myContainerHeap;

    public TrainMesh _aoPlane;
    public TrainMesh _dirtPlane;

    //Functions-----
    public void LoadFromSave()
    {
        // The backing field is cleared before the value is written back through the property, so
        // the setter sees a change and applies the matching plane material.
        string savedItemType = _SingleItemType;
        _SingleItemType = string.Empty;
        _singleItemType = savedItemType;
    }

	public void AcceptAllTransferTypes()
	{
		// Dictionary.Add throws on a duplicate key, so calling this twice on one container raises
		// an ArgumentException; the names must match the cases in the _singleItemType setter.
		_acceptedTransferTypes.Add("Coal Ore", true);
		_acceptedTransferTypes.Add("Iron Ore", true);
		_acceptedTransferTypes.Add("Gold Ore", true);
		_acceptedTransferTypes.Add("Crude Oil", true);
		
		_acceptedTransferTypes.Add("Coal", true);
		_acceptedTransferTypes.Add("Iron", true);
		_acceptedTransferTypes.Add("Gold", true);
		_acceptedTransferTypes.Add("Oil", true);
		
		_acceptedTransferTypes.Add("Steel Plates", true);
		_acceptedTransferTypes.Add("Capacitors", true);
		_acceptedTransferTypes.Add("Gold Fuel", true);
		
		_acceptedTransferTypes.Add("Green Grass", true);
		_acceptedTransferTypes.Add("Red Grass", true);
		_acceptedTransferTypes.Add("Green Grain", true);
		_acceptedTransferTypes.Add("Red Grain", true);
		_acceptedTransferTypes.Add("Grain Meal", true);
		_acceptedTransferTypes.Add("Ethanol", true);
		_acceptedTransferTypes.Add("Ash", true);
	}

	public void ForceItemsToOtherContainers()
	{
		this.CreateEquillibrium();
	}
	
	/// <summary>
	/// Also records the hidden state on a ShouldEnableRenderer when one is attached.
	/// </summary>
	private void SetMatPlaneRendFalse()
	{
		_matPlaneRend.enabled = false;
		
		if (_matPlaneRend.transform.GetComponent<ShouldEnableRenderer>() != null)
		{
			_matPlaneRend.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = false;
		}
	}
	/// <summary>
	/// With an attached ShouldEnableRenderer whose building has _renderingInterior false, only the
	/// flag is set and the renderer's current state is left as it is.
	/// </summary>
	private void SetMatPlaneRendTrue()
	{
		if (_matPlaneRend.transform.GetComponent<ShouldEnableRenderer>() != null)
		{
			_matPlaneRend.transform.GetComponent<ShouldEnableRenderer>()._shouldEnable = true;
			
			if (_matPlaneRend.transform.GetComponent<ShouldEnableRenderer>()._currentFactoryBuilding != null)
			{
				if (_matPlaneRend.transform.GetComponent<ShouldEnableRenderer>()._currentFactoryBuilding._renderingInterior == false)
				{
					return;
				}
			}
		}

		_matPlaneRend.enabled = true;
	}
	
	//Variables------
	public string _singleItemType
	{
		get
		{
			return _SingleItemType;	
		}
		set
		{
			if (value != _SingleItemType)
			{
				if (_matPlaneRend != null)
				{
					if (_ItemAmount > 0)
					{
						this.SetMatPlaneRendTrue();
					}
					
					switch (value)
					{
					case "Coal Ore":
						_matPlaneRend.material = _coalOreMat;
						break;
					case "Iron Ore":
						_matPlaneRend.material = _ironOreMat;
						break;
					case "Gold Ore":
						_matPlaneRend.material = _goldOreMat;
						break;
					case "Crude Oil":
						_matPlaneRend.material = _crudeOreMat;
						break;
					case "Coal":
						
						_matPlaneRend.material = _coalMat;
						break;
					case "Iron":
						_matPlaneRend.material = _ironMat;
						break;
					case "Gold":
						_matPlaneRend.material = _goldMat;
						break;
					case "Oil":
						_matPlaneRend.material = _oilMat;
						break;
					case "Steel Plates":
						_matPlaneRend.material = _steelCubeMat;
						break;
					case "Capacitors":
						_matPlaneRend.material = _capacitorMat;
						break;
					case "Gold Fuel":
						_matPlaneRend.material = _goldFuelMat;
						break;
					case "Green Grass":
						_matPlaneRend.material = _greenGrassMat;
						break;
					case "Red Grass":
						_matPlaneRend.material = _redGrassMat;
						break;
					case "Green Grain":
						_matPlaneRend.material = _greenGrainMat;
						break;
					case "Red Grain":
						_matPlaneRend.material = _redGrainMat;
						break;
					case "Grain Meal":
						_matPlaneRend.material = _grainMealMat;
						break;
					case "Ethanol":
						_matPlaneRend.material = _ethanolMat;
						break;
					case "Ash":
						_matPlaneRend.material = _ashMat;
						break;
					default:
						
						break;
					}
				}
				_SingleItemType = value;
			}
		}
	}
	
	/// <summary>
	/// Ignored unless the container is empty, so a player cannot relabel stored items.
	/// </summary>
	public void SetItemTypePlayer(string type)
	{
		if (_itemAmount == 0)
		{
			_singleItemType = type;
		}
	}
	
	/// <summary>
	/// Truncates toward zero after scaling by 100: 0.456 gives 45, and -0.019 gives -1.
	/// </summary>
	private int ConvertToIntID(float value)
	{
		return (int)(value * 100f);
	}
	
	/// <summary>
	/// Floods out through every tube, whether or not it is on or its neighbour attempts
	/// equilibrium, collecting containers by transform instance id. It then empties them all and
	/// rebalances from here. The starting container is always collected, but DestroyMyContent still
	/// leaves it full if it is a non-silo sucker.
	/// </summary>
	public void DestroyAllContainerResourcesStart()
	{
		Dictionary<int, BasicContainerStandalone> gatheredContainers = new Dictionary<int, BasicContainerStandalone>();
		gatheredContainers.Add(this.transform.GetInstanceID(), this);
		
		foreach (TransferTubeSimple inputTube in _inputTransferTubeList)
		{
			if (inputTube._inputContainer != null)
			{
				inputTube._inputContainer.DestroyAllContainerResourcesStartSub(gatheredContainers);
			}
		}
		foreach (TransferTubeSimple outputTube in _outputTransferTubeList)
		{
			if (outputTube._outputContainer != null)
			{
				outputTube._outputContainer.DestroyAllContainerResourcesStartSub(gatheredContainers);
			}
		}
		
		foreach (BasicContainerStandalone container in gatheredContainers.Values)
		{
			container.DestroyMyContent();
		}
		
		// Recomputes network totals and refills from whatever the collected containers still hold,
		// which is only the contents of skipped suckers.
		this.CreateEquillibrium();
	}
	
	public void DestroyAllContainerResourcesStartSub(Dictionary<int, BasicContainerStandalone> gatheredContainers)
	{
		if (gatheredContainers.ContainsKey(this.transform.GetInstanceID()) == false)
		{
			// A non-silo sucker is neither collected nor walked through, so it bounds the flood.
			if (_itemSucker == false || _isTrainSilo == true)
			{
				gatheredContainers.Add(this.transform.GetInstanceID(), this);
				
				foreach (TransferTubeSimple inputTube in _inputTransferTubeList)
				{
					if (inputTube._inputContainer != null)
					{
						inputTube._inputContainer.DestroyAllContainerResourcesStartSub(gatheredContainers);
					}
				}
				foreach (TransferTubeSimple outputTube in _outputTransferTubeList)
				{
					if (outputTube._outputContainer != null)
					{
						outputTube._outputContainer.DestroyAllContainerResourcesStartSub(gatheredContainers);
					}
				}
			}
		}
	}
	
	public void DestroyMyContent()
	{
		if (_itemSucker == false || _isTrainSilo == true)
		{
			// Zeroing the raw field first makes the following property write see no change, so no
			// rebalance is triggered from inside the clear.
			_itemAmount = 0;
			_ItemAmount = 0;
            if (_resetItemTypeOnEmpty)
            {
                _singleItemType = string.Empty;
            }
			
			if (_itemPlane != null)
			{
                // With t = 0 the Lerp yields _minHeight - 0.01, the empty height.
                desiredHeightIDTemp = ConvertToIntID(Mathf.Lerp(_minHeight - 0.01f, _maxHeight, 0f / _maxItemAmount));
                currentHeightIDTemp = ConvertToIntID(_itemPlane.transform.localPosition.y);
                // The cache is moved too, because UpdateBehavior keeps easing from _setVectorCache
                // rather than from the plane's current position.
                _setVectorCache.y = (_minHeight - 0.01f);
                _itemPlane.transform.localPosition = _setVectorCache;
                if (_togglesPlaneRenderer == true)
                {
                    // The plane was just placed below _minHeight, so the hide branch is the one
                    // taken.
                    if (_itemPlane.transform.localPosition.y < _minHeight)
                    {
                        this.SetMatPlaneRendFalse();
                    }
                    else
                    {
                        this.SetMatPlaneRendTrue();
                    }
                }
			}
		}
	}

	/// <summary>
	/// Snaps the plane to the fill height with no easing. For example, min 0, max 1, capacity 3 and
	/// 2 items give t 0.667 and y = -0.01 + 1.01 * 0.667, about 0.663.
	/// </summary>
	public void ForceItemPlanePosition()
	{
		if (_itemPlane != null)
		{
            desiredHeightIDTemp = ConvertToIntID(Mathf.Lerp(_minHeight - 0.01f, _maxHeight, (float)_ItemAmount / _maxItemAmount));
            currentHeightIDTemp = ConvertToIntID(Mathf.Lerp(_minHeight - 0.01f, _maxHeight, (float)_ItemAmount / _maxItemAmount));
            _setVectorCache.y = Mathf.Lerp(_minHeight - 0.01f, _maxHeight, (float)_ItemAmount / _maxItemAmount);
            _itemPlane.transform.localPosition = _setVectorCache;
            if (_togglesPlaneRenderer == true)
            {
                if (_itemPlane.transform.localPosition.y < _minHeight)
                {
                    this.SetMatPlaneRendFalse();
                }
                else
                {
                    this.SetMatPlaneRendTrue();
                }
            }
		}
	}

	public void UpdateBehavior()
	{
		// Each particle is ticked first; any that became inactive are dropped afterwards through
		// the key buffer.
		if (_boxParticleDict.Count > 0)
		{
			_removeBoxParticleKeys.Clear();
			foreach (BoxParticleLifeTime boxParticle in _boxParticleDict.Values)
			{
				boxParticle.UpdateBehavior();
				if (boxParticle.gameObject.activeSelf == false)
				{
					_removeBoxParticleKeys.Add(boxParticle.transform.GetInstanceID());
				}
			}
			foreach (int boxParticleID in _removeBoxParticleKeys)
			{
				_boxParticleDict.Remove(boxParticleID);
			}
		}
		
		if (_itemPlane != null)
		{
			// Target height is the empty height plus a share of the span, clamped. For example,
			// min 0, max 1, capacity 3 and 2 items give -0.01 + 0.99 * 2 / 3 = 0.65, which is ID
			// 65.
			desiredHeightIDTemp = ConvertToIntID(Mathf.Clamp((_minHeight - 0.01f) + ((_maxHeight - _minHeight - 0.01f) * _ItemAmount / _maxItemAmount), (_minHeight - 0.01f), _maxHeight));
			currentHeightIDTemp = ConvertToIntID(_itemPlane.transform.localPosition.y);
			
			// The plane moves by deltaTime * _riseLowerSpeed per call; at speed 0.1 and 60 frames
			// per second that is about 0.0017 a frame, until the truncated IDs match.
			if (currentHeightIDTemp < desiredHeightIDTemp)
			{
				_setVectorCache.y += (Time.deltaTime * _riseLowerSpeed);
				// The whole cached vector is written, so the plane's local X and Z are held at
				// zero.
				_itemPlane.transform.localPosition = _setVectorCache;
			}
			else if (currentHeightIDTemp > desiredHeightIDTemp)
			{
				_setVectorCache.y -= (Time.deltaTime * _riseLowerSpeed);
				_itemPlane.transform.localPosition = _setVectorCache;
			}
			
			if (_togglesPlaneRenderer == true)
			{
				if (_itemPlane.transform.localPosition.y < _minHeight)
				{
					this.SetMatPlaneRendFalse();
				}
				else
				{
					this.SetMatPlaneRendTrue();
				}
				// Overrides the hide above, so a non-empty container stays visible while its plane
				// is still rising from below _minHeight.
				if (_ItemAmount > 0 || _itemAmount > 0)
				{
					this.SetMatPlaneRendTrue();
				}
			}
		}

	}
	
	
	
	
	
	
	/// <summary>
	/// The network total is snapshotted before the passes so every member records the same
	/// contained count. What one pass cannot place is handed to the next, in the order suckers,
	/// plain containers, pushers.
	/// </summary>
	public void DistributeToList(List<BasicContainerStandalone> distributeList, List<BasicContainerStandalone> pusherList, List<BasicContainerStandalone> suckerList, int itemTotal, string itemType, int totalNetworkStorage)
	{
		int totalNetworkItems = itemTotal;
        itemTotal = DistributeToListSubFunction(suckerList, itemTotal, itemType, totalNetworkStorage, totalNetworkItems);
		itemTotal = DistributeToListSubFunction(distributeList, itemTotal, itemType, totalNetworkStorage, totalNetworkItems);
		
		DistributeToListSubFunction(pusherList, itemTotal, itemType, totalNetworkStorage, totalNetworkItems);
	}
	
	
	/// <summary>
	/// A water-fill. Every member is first given the type and totals and has its raw count zeroed.
	/// Then, while items remain, either every member gets the smallest free space or, once that
	/// would overshoot, the rest is split evenly. Full members are removed from the list, which is
	/// a copy made by ToList. Returns the items left over.
	/// </summary>
	private int DistributeToListSubFunction(List<BasicContainerStandalone> distributeList, int itemTotal, string itemType, int totalNetworkStorage, int totalNetworkItems)
	{
		foreach (BasicContainerStandalone container in distributeList)
		{
			// Assigned through the property so each member's plane material follows the new type.
			container._singleItemType = itemType;
			container._totalNetworkStorage = totalNetworkStorage;
            container._totalNetworkContainedItems = totalNetworkItems;
			// The raw field is used so that redistribution never re-enters the _ItemAmount setter
			// and starts another rebalance.
			container._itemAmount = 0;
		}
		
		while (distributeList.Count > 0 && itemTotal > 0)
		{
			int smallestRemainder = 999999;
			foreach (BasicContainerStandalone container in distributeList)
			{
				int remainder = container._maxItemAmount - container._itemAmount;
				
				if (remainder < smallestRemainder)
				{
					smallestRemainder = remainder;
				}
			}
			
			// For example, capacities 3 and 5 with 6 items: smallest space 3, and 3 * 2 >= 6, so
			// each gets 3. With 7 items the else branch gives each 3, the first is removed as
			// full, and the next round adds the last 1 to the second, giving 3 and 4.
			if (smallestRemainder * distributeList.Count >= itemTotal) //add until itemTotal runs out
			{
				int addToEachContainer = itemTotal / distributeList.Count;
				// When there are fewer items than members, each member in list order takes 1 until
				// the total runs out; 2 items over 5 containers fill only the first two.
				if (addToEachContainer < 1)
				{
					addToEachContainer = 1;
				}
				
				for (int i = 0; i < distributeList.Count; i++)
				{
					int remainder = distributeList[i]._maxItemAmount - distributeList[i]._itemAmount;
					if (remainder < 0)
					{
						remainder = 0;
					}
					
					if (remainder > addToEachContainer)
					{
						distributeList[i]._itemAmount += addToEachContainer;
						itemTotal -= addToEachContainer;
					}
					else
					{
						distributeList[i]._itemAmount += remainder;
						itemTotal -= remainder;
						remainder = 0;
					}
					
					if (remainder == 0)
					{
						// Stepping i back keeps the loop on the element that shifted into this
						// index.
						distributeList.RemoveAt(i);
						i--;
					}
					
					if (itemTotal <= 0)
					{
						break;
					}
				}
			}
			else
			{
				for (int i = 0; i < distributeList.Count; i++)
				{
					// A member with zero capacity gains nothing here and is removed straight away,
					// so the loop still ends.
					distributeList[i]._itemAmount += smallestRemainder;
					itemTotal -= smallestRemainder;
					
					if (distributeList[i]._maxItemAmount - distributeList[i]._itemAmount <= 0)
					{
						distributeList.RemoveAt(i);
						i--;
					}
				}
			}
		}
		
		// Only members that were not filled to capacity are still in the list here; any of them
		// left with nothing loses its type if it resets on empty.
		foreach (BasicContainerStandalone container in distributeList)
		{
			if (container._itemAmount == 0 && container._resetItemTypeOnEmpty)
			{
				container._singleItemType = string.Empty;
			}
			container._ItemAmount = container._itemAmount;
		}
		
		return itemTotal;
		
	}
	
	public void CreateEquillibrium()
	{
		this.UpdateSurroundingEquillibriumListStart();
	}
	
	/// <summary>
	/// This container serves as the accumulator: its totals are zeroed, then summed by the walk,
	/// then passed to the distribution.
	/// </summary>
	public void UpdateSurroundingEquillibriumListStart()
	{
		Dictionary<int, BasicContainerStandalone> containerDict = new Dictionary<int, BasicContainerStandalone>();
		Dictionary<int, BasicContainerStandalone> itemSuckerDict = new Dictionary<int, BasicContainerStandalone>();
		Dictionary<int, BasicContainerStandalone> itemPusherDict = new Dictionary<int, BasicContainerStandalone>();
		
		_totalNetworkStorage = 0;
		_totalNetworkContainedItems = 0;
		
		if (_singleItemType == string.Empty)
		{
			// Runs only for an untyped container, which then tries to take a type from some
			// reachable container.
			this.DetermineItemType(this, _acceptedTransferTypes, new Dictionary<int, bool>());
		}
		
		this.UpdateSurroundingEquillibriumList(containerDict, itemSuckerDict, itemPusherDict, this, _acceptedTransferTypes);
		
		this.DistributeToList(containerDict.Values.ToList<BasicContainerStandalone>(), itemPusherDict.Values.ToList<BasicContainerStandalone>(), itemSuckerDict.Values.ToList<BasicContainerStandalone>(), _totalNetworkContainedItems, _singleItemType, _totalNetworkStorage);
		_equillibriumItemType = _singleItemType;
	}
	
	/// <summary>
	/// Depth-first search that stops as soon as originalCaller has a type. Each untyped container
	/// narrows the allowed set to its own accepted types and passes it on. A typed container ends
	/// its branch and gives its type only if that type is still allowed. It ignores whether tubes
	/// are on.
	/// </summary>
	public void DetermineItemType(BasicContainerStandalone originalCaller, Dictionary<string, bool> itemIntersectionDict, Dictionary<int, bool> visitedContainers)
	{	
		if (originalCaller._singleItemType != string.Empty || itemIntersectionDict.Count == 0 || visitedContainers.ContainsKey(this.transform.GetInstanceID()))
		{
			return;
		}
		
		if (_singleItemType != string.Empty)
		{
			if (itemIntersectionDict.ContainsKey(_singleItemType))
			{
				originalCaller._singleItemType = _singleItemType;
			}
		}
		else if (_singleItemType == string.Empty) //No item in this container
		{
			// For example, A accepts Coal and Iron, B accepts only Iron, and C holds Coal: the set
			// reaching C is {Iron}, so C's Coal is not adopted.
			Dictionary<string, bool> localIntersectionDict = _acceptedTransferTypes.Keys.Intersect(itemIntersectionDict.Keys).ToDictionary(x => x, x => true);
			
			// The visited set is copied for each branch, so it stops cycles along one path while
			// another path may still reach the same container.
			Dictionary<int, bool> localVisitedContainers = new Dictionary<int, bool>(visitedContainers);
			localVisitedContainers.Add(this.transform.GetInstanceID(), true);
			
			foreach (TransferTubeSimple inputTube in _inputTransferTubeList)
			{
				if (inputTube._inputContainer != null && inputTube._inputContainer._attemptsEquilibrium == true)
				{
					inputTube._inputContainer.DetermineItemType(originalCaller, localIntersectionDict, localVisitedContainers);
				}
			}
			
			foreach (TransferTubeSimple outputTube in _outputTransferTubeList)
			{
				if (outputTube._outputContainer != null && outputTube._outputContainer._attemptsEquilibrium == true)
				{
					outputTube._outputContainer.DetermineItemType(originalCaller, localIntersectionDict, localVisitedContainers);
				}
			}
		}
	}
	
	/// <summary>
	/// Enters each container once across all three groups. It joins when both it and the caller are
	/// untyped, when it holds the caller's type, or when it is untyped but accepts the caller's
	/// type. The originator always qualifies by one of the first two cases. A joining container
	/// adds its capacity and count to the caller's totals and the walk continues through tubes that
	/// are on.
	/// </summary>
	public void UpdateSurroundingEquillibriumList(Dictionary<int, BasicContainerStandalone> containerDict, Dictionary<int, BasicContainerStandalone> itemSuckerDict, Dictionary<int, BasicContainerStandalone> itemPusherDict, BasicContainerStandalone originalCaller, Dictionary<string, bool> itemIntersectionDict = null)
	{
		if (itemSuckerDict.ContainsKey(this.transform.GetInstanceID()) == false && itemPusherDict.ContainsKey(this.transform.GetInstanceID()) == false && containerDict.ContainsKey(this.transform.GetInstanceID()) == false)
		{
			bool validContainerAdded = false;
			if (originalCaller._singleItemType == string.Empty && _singleItemType == string.Empty) //if both empty
			{
					originalCaller._totalNetworkStorage += _maxItemAmount;
					originalCaller._totalNetworkContainedItems += _itemAmount;
					validContainerAdded = true;
				
			}
			else if (originalCaller._singleItemType != string.Empty && _singleItemType == originalCaller._singleItemType) //if same item type
			{
					originalCaller._totalNetworkStorage += _maxItemAmount;
					originalCaller._totalNetworkContainedItems += _itemAmount;
					validContainerAdded = true;
				
			}
			else if (originalCaller._singleItemType != string.Empty && _singleItemType == string.Empty && _acceptedTransferTypes.ContainsKey(originalCaller._singleItemType) == true)
			{
					originalCaller._totalNetworkStorage += _maxItemAmount;
					originalCaller._totalNetworkContainedItems += _itemAmount;
					validContainerAdded = true;
			}
			
			
			// A container that does not qualify, such as one holding another type, is left out and
			// the walk does not pass through it.
			if (validContainerAdded == true)
			{
				if (_forcesItemsToOtherContainers == true)
				{
					itemPusherDict.Add(this.transform.GetInstanceID(), this);
				}
				else if (_itemSucker == true)
				{
					itemSuckerDict.Add(this.transform.GetInstanceID(), this);
				}
				else
				{
					containerDict.Add(this.transform.GetInstanceID(), this);
				}
				
				foreach (TransferTubeSimple inputTube in _inputTransferTubeList)
				{
					if (inputTube._isOn && inputTube._inputContainer != null && inputTube._inputContainer._attemptsEquilibrium == true && containerDict.ContainsKey(inputTube._inputContainer.transform.GetInstanceID()) == false && itemPusherDict.ContainsKey(inputTube._inputContainer.transform.GetInstanceID()) == false && itemSuckerDict.ContainsKey(inputTube._inputContainer.transform.GetInstanceID()) == false)
					{
						inputTube._inputContainer.UpdateSurroundingEquillibriumList(containerDict, itemSuckerDict, itemPusherDict, originalCaller, itemIntersectionDict);
					}
				}
				
				foreach (TransferTubeSimple outputTube in _outputTransferTubeList)
				{
					if (outputTube._isOn && outputTube._outputContainer != null && outputTube._outputContainer._attemptsEquilibrium == true && containerDict.ContainsKey(outputTube._outputContainer.transform.GetInstanceID()) == false && itemPusherDict.ContainsKey(outputTube._outputContainer.transform.GetInstanceID()) == false && itemSuckerDict.ContainsKey(outputTube._outputContainer.transform.GetInstanceID()) == false)
					{
						outputTube._outputContainer.UpdateSurroundingEquillibriumList(containerDict, itemSuckerDict, itemPusherDict, originalCaller, itemIntersectionDict);
					}
				}
			}
		}
	}
	
	//Object Overrides
	private void Awake()
	{
		// Must run before anything reads accepted types: only player-made containers are given the
		// full list here.
		if (_playerMade)
		{
			this.AcceptAllTransferTypes();
		}
		
		this.SetInputOutputSurroundingTransferTubes();
		
		//Directional Vectors
		if (_farmContainer == false)
		{
			_forwardVector = transform.position + transform.forward;
			_backVector = transform.position - transform.forward;
			_rightVector = transform.position + transform.right;
			_leftVector = transform.position - transform.right;
		}
		
		//Managers------
		_myManager = Camera.main.GetComponent<ContainerUpdateManager>();
		_myManager._trainDict.Add(transform.GetInstanceID(), this);

		if (_myMesh != null)
		{
			_myMesh.RegisterMesh();
		}
		
		// Starts the cache just under the empty height, so a new container's plane begins out of
		// sight.
		_setVectorCache = new Vector3(0f, _minHeight - 0.02f, 0f);
	}
	
	private void OnDestroy()
	{
		if (_myManager != null)
		{
			// Queued in _trainRemoveDict rather than removed from _trainDict here.
			_myManager._trainRemoveDict.Add(transform.GetInstanceID(), this);
		}
		
		if (_myMesh != null)
		{
			_myMesh.DestroyMe();
		}

        if (_dirtPlane != null)
        {
            _dirtPlane.DestroyMe();
        }

        if (_aoPlane != null)
        {
            _aoPlane.DestroyMe();
        }
		
		//Removes the max item amount if the container is destroyed before it's deconstructed
		_maxItemAmount = 0;
		_itemAmount = 0;
		
		// Both ends are detached before the neighbours rebalance, so their walks no longer reach
		// this container through these tubes.
		foreach (TransferTubeSimple inputTube in _inputTransferTubeList)
		{
			if (inputTube != null)
			{
				inputTube._outputContainer = null;
				inputTube._outputType = string.Empty;
			}
		}
		foreach (TransferTubeSimple outputTube in _outputTransferTubeList)
		{
			if (outputTube != null)
			{
				outputTube._inputContainer = null;
				outputTube._inputType = string.Empty;
			}
		}
		
		// Each neighbour on the far end of a tube recomputes its network without this container.
		foreach (TransferTubeSimple inputTube in _inputTransferTubeList)
		{
			if (inputTube != null && inputTube._inputContainer != null)
			{
				inputTube._inputContainer.UpdateSurroundingEquillibriumListStart();
			}
		}
		foreach (TransferTubeSimple outputTube in _outputTransferTubeList)
		{
			if (outputTube != null && outputTube._outputContainer != null)
			{
				outputTube._outputContainer.UpdateSurroundingEquillibriumListStart();
			}
		}
		
		// Camera.main can be null here, so it is checked before use; live particles are copied to
		// a BackupParticleLifeTimeComputer, skipping keys it already holds.
		if (Camera.main != null)
		{
			BackupParticleLifeTimeComputer backupParticleLifeTimeComputer = Camera.main.transform.GetComponent<BackupParticleLifeTimeComputer>();
			
			if (backupParticleLifeTimeComputer != null)
			{
				foreach (int particleKey in _boxParticleDict.Keys)
				{
					if (backupParticleLifeTimeComputer._boxParticleDict.ContainsKey(particleKey) == false)
					{
						backupParticleLifeTimeComputer._boxParticleDict.Add(particleKey, _boxParticleDict[particleKey]);
					}
				}
			}
		}
	}
	
	// Use this for initialization
	void Start() 
	{
		//Finds out if the container holds an item
		this.UpdateSurroundingEquillibriumListStart();
	}
	
	/// <summary>
	/// For each cast point, only the first collider with a TransferTubeSimple, or failing that a
	/// RobotTransferTube, is asked to relink before moving on to the next point; colliders with
	/// neither are skipped.
	/// </summary>
	private void SetInputOutputSurroundingTransferTubes()
	{
		foreach (Transform castForTransferTube in _castForTransferTubeTransforms)
		{
			foreach (Collider col in Physics.OverlapSphere(castForTransferTube.position, 0.3f, _transferTubeMask))
			{
				TransferTubeSimple thisTube = col.transform.GetComponent<TransferTubeSimple>();
				
				if (thisTube != null)
				{
					thisTube.SetInputAndOutput();
					break;
				}
				else
				{
					RobotTransferTube robotTube = col.transform.GetComponent<RobotTransferTube>();
					if (robotTube != null)
					{
						robotTube.SetInputAndOutput();
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// With _attemptsEquilibrium set, a decrease is always accepted and rebalanced. An increase is
	/// accepted only while the network has room and is otherwise ignored. Without it, the value is
	/// clamped to _maxItemAmount from above only, and a pusher then rebalances.
	/// </summary>
	public int _ItemAmount
	{
		get
		{
			return _itemAmount;
		}
		set
		{
			if (value != _itemAmount)
			{
				if (_attemptsEquilibrium == true)
				{
					
					if (value > _itemAmount)
					{
						if (_totalNetworkContainedItems < _totalNetworkStorage)
						{
							if ((value - _itemAmount) + _totalNetworkContainedItems <= _totalNetworkStorage)
							{
								_itemAmount = value;
								
								if (_itemAmount <= 0 && _resetItemTypeOnEmpty)
								{
									_singleItemType = string.Empty;
								}
								
								this.CreateEquillibrium();
							}
							else
							{
								// The expression reduces to _totalNetworkStorage. For example,
								// storage 10, contained 8, current 2 and a request of 5: 3 + 8 >
								// 10, so the count becomes 10 before the rebalance.
								_itemAmount = _totalNetworkContainedItems + _totalNetworkStorage - _totalNetworkContainedItems;
								
								if (_itemAmount <= 0 && _resetItemTypeOnEmpty)
								{
									_singleItemType = string.Empty;
								}
								
								this.CreateEquillibrium();
							}
						}
					}
					else
					{
						_itemAmount = value;
						
						if (_itemAmount <= 0 && _resetItemTypeOnEmpty)
						{
							_singleItemType = string.Empty;
						}
						
						this.CreateEquillibrium();
					}

				}
				else
				{
					if (_forcesItemsToOtherContainers == true)
					{
						if (value < _maxItemAmount)
						{
							_itemAmount = value;
						}
						else
						{
							_itemAmount = _maxItemAmount;
						}
						
						if (_itemAmount <= 0 && _resetItemTypeOnEmpty)
						{
							_singleItemType = string.Empty;
						}
						this.ForceItemsToOtherContainers();
					}
					else
					{
						if (value < _maxItemAmount)
						{
							_itemAmount = value;
						}
						else
						{
							_itemAmount = _maxItemAmount;
						}
						
						if (_itemAmount <= 0 && _resetItemTypeOnEmpty)
						{
							_singleItemType = string.Empty;
						}
					}
				}
			}
		}
	}
}

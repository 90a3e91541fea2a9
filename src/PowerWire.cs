/*
 * Links game objects into an undirected graph of power connections and keeps connection, power and
 * capacity state in step across it. On Awake each wire searches a vertical capsule for other
 * PowerWire colliders, records each as a mutual neighbor and instantiates a LineParabola wire
 * between them; factory wires do this later through FactoryPowerWireFindSurrounding. Start then
 * floods the _connectedWaterSupply flag outward from source wires and gathers the component's
 * capacity suppliers and users, giving every user one shared supplier and re-evaluating each
 * PowerConsumer. OnDestroy and DeleteUpdate unlink a wire, destroy its wires and recompute what
 * remains, while CheckConnectMainPower separately sets _powered on wires that can reach a
 * _mainSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerWire : MonoBehaviour
{
	/// <summary>
	/// Last result of the consumer's DeterminePowerConnected, so only a change from powered to
	/// unpowered triggers the shutdown audio.
	/// </summary>
	private bool _hadPowerCache;

	/// <summary>
	/// Mutual adjacency list: linking adds this wire to the other side's list too, and removal
	/// takes it out of both.
	/// </summary>
	public List<PowerWire> _neighbors = new List<PowerWire>();

	/// <summary>
	/// The same wire instance is stored on both ends, so either end's teardown destroys it; entries
	/// may already be destroyed, hence the null checks before Destroy.
	/// </summary>
	public List<GameObject> _wires = new List<GameObject>();

	public UtilityCapacitySupplier _knownCapacitySupplier;

	/// <summary>
	/// Only a value above zero makes DetermineConnectionActive depend on the capacity of
	/// _knownCapacitySupplier.
	/// </summary>
	public int _capacityRequirement;

	private int _maxNeighborCount = 4;

	public bool _isFactoryPowerWire;

	public bool _isMiningRig;

	public bool _isBoxStation;

	/// <summary>
	/// Radius of the search capsule for ordinary wires; the capsule runs from 30 units below to 30
	/// units above the connection point.
	/// </summary>
	private float _checkRadius = 9f;

	/// <summary>
	/// Used instead of _checkRadius when _isPowerPole is set.
	/// </summary>
	private float _powerPoleCheckRadius = 9f;

	private float _belowCheckDistance = 30f;

	private float _aboveCheckDistance = 30f;

	public Transform _myFactory;

	public PowerConsumer _myPowerConsumer;

	/// <summary>
	/// Marks a source: Start and FactoryPowerWireFindSurrounding spread true from it,
	/// CheckConnected succeeds on reaching it, and OnDestroy does not make it recheck.
	/// </summary>
	public bool _immediateConnectWaterSupply;

	public bool _dead;

	/// <summary>
	/// Flag flooded through the neighbor graph by SpreadConnectValue; DetermineConnectionActive
	/// returns false without it.
	/// </summary>
	public bool _connectedWaterSupply;

	/// <summary>
	/// Terminal for CheckConnectMainPower: reaching such a wire marks every wire recorded in that
	/// search as powered.
	/// </summary>
	public bool _mainSource;

	public bool _powered;

	public GameObject _parabolaRendererPrefab;

	public bool _playerMade;

	public Transform _wireConnectionPointTransform;

	public TrainMesh _myMesh;

	public TrainMesh _myDirtPlane;

	public MeshRenderer _factoryRenderPole;

	public FactoryBuilding _myFactoryBuilding;

	public bool _reduceWireSlack;

	public bool _isPowerPole;

	public GameObject _sparkParticle;

	/// <summary>
	/// Registers the factory's outside pole mesh through AddOutsideMesh while the wire has at least
	/// one neighbor; with none it is removed from _outsideMeshDict and its renderer disabled. Needs
	/// _myFactoryBuilding whenever _factoryRenderPole is set.
	/// </summary>
	public void ToggleFactoryRenderPole()
	{
		if (_factoryRenderPole == null)
		{
			return;
		}
		if (_neighbors.Count > 0)
		{
			_myFactoryBuilding.AddOutsideMesh(_factoryRenderPole.transform);
			return;
		}
		if (_myFactoryBuilding._outsideMeshDict.ContainsKey(_factoryRenderPole.transform.GetInstanceID()))
		{
			_myFactoryBuilding._outsideMeshDict.Remove(_factoryRenderPole.transform.GetInstanceID());
		}
		_factoryRenderPole.transform.GetComponent<MeshRenderer>().enabled = false;
	}

	private void Awake()
	{
		// Factory wires skip all of Awake, mesh registration included; they link through
		// FactoryPowerWireFindSurrounding instead.
		if (_isFactoryPowerWire)
		{
			return;
		}
		if (_isPowerPole)
		{
			// The capsule spans 60 units vertically, so wires at different heights still link if
			// they are within the radius horizontally.
			Collider[] hits = Physics.OverlapCapsule(_wireConnectionPointTransform.position + Vector3.down * _belowCheckDistance, _wireConnectionPointTransform.position + Vector3.up * _aboveCheckDistance, _powerPoleCheckRadius);
			foreach (Collider hit in hits)
			{
				PowerWire otherWire = hit.transform.GetComponent<PowerWire>();
				if (!(otherWire != null))
				{
					continue;
				}
				Transform hitTransform = hit.transform;
				if (!(hitTransform.GetInstanceID() != base.transform.GetInstanceID()))
				{
					continue;
				}
				// A link needs at least one side without _myFactory; pairs where both belong to a
				// factory are skipped.
				if (_myFactory == null || otherWire._myFactory == null)
				{
					if (!(_myFactory != null) || !(otherWire._myFactory != null))
					{
						// Skips a wire that is already a neighbor, either from a second collider
						// in the hits or because that wire linked to this one first.
						if (NeighborsAlreadyContainsWire(otherWire))
						{
							continue;
						}
						_neighbors.Add(otherWire);
						// alreadyLinked means the other side already held the back-link; then no
						// second LineParabola is made.
						bool alreadyLinked = false;
						foreach (PowerWire neighbor in otherWire._neighbors)
						{
							if (neighbor.transform.GetInstanceID() == base.transform.GetInstanceID())
							{
								alreadyLinked = true;
								break;
							}
						}
						if (!alreadyLinked)
						{
							otherWire._neighbors.Add(this);
						}
						// Two adjacent source wires are linked logically but get no visible wire.
						if (alreadyLinked || (_immediateConnectWaterSupply && otherWire._immediateConnectWaterSupply))
						{
							continue;
						}
						// One LineParabola per link, recorded in both wires' _wires so it goes
						// when either end does.
						GameObject wireObject = UnityEngine.Object.Instantiate(_parabolaRendererPrefab);
						LineParabola parabola = wireObject.GetComponent<LineParabola>();
						parabola._pointA = _wireConnectionPointTransform.gameObject;
						parabola._powerWireA = this;
						parabola._powerWireB = otherWire;
						parabola._pointB = otherWire._wireConnectionPointTransform.gameObject;
						parabola._reduceSlack = _reduceWireSlack || otherWire._reduceWireSlack;
						otherWire._wires.Add(wireObject);
						_wires.Add(wireObject);
						// The wire mesh is attached to whichever end has a factory pole,
						// preferring this one, and that pole is refreshed now that it has a
						// neighbor.
						if (_factoryRenderPole != null)
						{
							parabola._myBuilding = _myFactoryBuilding;
							_myFactoryBuilding.AddLineMesh(parabola.transform);
							ToggleFactoryRenderPole();
						}
						else if (otherWire._factoryRenderPole != null)
						{
							parabola._myBuilding = otherWire._myFactoryBuilding;
							otherWire._myFactoryBuilding.AddLineMesh(parabola.transform);
							otherWire.ToggleFactoryRenderPole();
						}
					}
				}
			}
		}
		else
		{
			// Same search with _checkRadius; this branch also rejects mining rig and box station
			// pairs and wires under the same root.
			Collider[] hits = Physics.OverlapCapsule(_wireConnectionPointTransform.position + Vector3.down * _belowCheckDistance, _wireConnectionPointTransform.position + Vector3.up * _aboveCheckDistance, _checkRadius);
			foreach (Collider hit in hits)
			{
				PowerWire otherWire = hit.transform.GetComponent<PowerWire>();
				if (!(otherWire != null))
				{
					continue;
				}
				Transform hitTransform = hit.transform;
				// Rejects this wire's own collider and any pair where both wires have a factory.
				if (!(hitTransform.GetInstanceID() != base.transform.GetInstanceID()) || !(_myFactory == null || otherWire._myFactory == null) || !(!(_myFactory != null) || !(otherWire._myFactory != null)))
				{
					continue;
				}
				// Mining rigs and box stations never link to each other, in either direction.
				if (_isMiningRig && otherWire._isBoxStation)
				{
					continue;
				}
				if (_isBoxStation && otherWire._isMiningRig)
				{
					continue;
				}
				// Wires under the same root object, such as several on one building, are not
				// linked to each other.
				if (hitTransform.root.GetInstanceID() != base.transform.root.GetInstanceID() && !NeighborsAlreadyContainsWire(otherWire))
				{
					_neighbors.Add(otherWire);
					bool alreadyLinked = false;
					foreach (PowerWire otherNeighbor in otherWire._neighbors)
					{
						if (otherNeighbor.transform.GetInstanceID() == base.transform.GetInstanceID())
						{
							alreadyLinked = true;
							break;
						}
					}
					if (!alreadyLinked)
					{
						otherWire._neighbors.Add(this);
					}
					// No wire when the back-link already existed; unlike the pole branch, source
					// pairs still get one.
					if (alreadyLinked || !(otherWire.transform.root.GetInstanceID() != base.transform.root.GetInstanceID()))
					{
						continue;
					}
					GameObject wireObject = UnityEngine.Object.Instantiate(_parabolaRendererPrefab);
					LineParabola parabola = wireObject.GetComponent<LineParabola>();
					parabola._pointA = _wireConnectionPointTransform.gameObject;
					parabola._pointB = otherWire._wireConnectionPointTransform.gameObject;
					parabola._powerWireA = this;
					parabola._powerWireB = otherWire;
					parabola._reduceSlack = _reduceWireSlack || otherWire._reduceWireSlack;
					otherWire._wires.Add(wireObject);
					_wires.Add(wireObject);
					if (_factoryRenderPole != null)
					{
						parabola._myBuilding = _myFactoryBuilding;
						_myFactoryBuilding.AddLineMesh(parabola.transform);
						ToggleFactoryRenderPole();
					}
					else if (otherWire._factoryRenderPole != null)
					{
						parabola._myBuilding = otherWire._myFactoryBuilding;
						otherWire._myFactoryBuilding.AddLineMesh(parabola.transform);
						otherWire.ToggleFactoryRenderPole();
					}
				}
			}
		}
		if (_myMesh != null)
		{
			_myMesh.RegisterMesh();
		}
		if (_myDirtPlane != null)
		{
			_myDirtPlane.RegisterMesh();
		}
		ToggleFactoryRenderPole();
	}

	/// <summary>
	/// Spreads the connected flag if this wire is a source or touches a connected neighbor; it only
	/// ever spreads true, never clears.
	/// </summary>
	private void Start()
	{
		// Taken before spreading, so the sparks mark neighbors that were unconnected and are not
		// poles, the ones this wire may newly connect.
		List<PowerWire> sparkCandidates = new List<PowerWire>();
		foreach (PowerWire neighbor in _neighbors)
		{
			if (!neighbor._connectedWaterSupply && !neighbor._isPowerPole)
			{
				sparkCandidates.Add(neighbor);
			}
		}
		if (_immediateConnectWaterSupply)
		{
			InitiateSpreadConnectValue(value: true);
		}
		else
		{
			bool neighborConnected = false;
			foreach (PowerWire neighbor in _neighbors)
			{
				if (neighbor._connectedWaterSupply)
				{
					neighborConnected = true;
					break;
				}
			}
			if (neighborConnected)
			{
				InitiateSpreadConnectValue(value: true);
			}
		}
		ToggleFactoryRenderPole();
		// Sparks fire only when this wire ends up connected.
		if (_connectedWaterSupply || _immediateConnectWaterSupply)
		{
			ActivateSparks(sparkCandidates);
		}
	}

	/// <summary>
	/// Turning each spark object off and on again puts it through a disable and enable cycle even
	/// when it was already active.
	/// </summary>
	private void ActivateSparks(List<PowerWire> sparkPlacements)
	{
		foreach (PowerWire sparkPlacement in sparkPlacements)
		{
			if (sparkPlacement._sparkParticle != null)
			{
				sparkPlacement._sparkParticle.gameObject.SetActive(value: false);
				sparkPlacement._sparkParticle.gameObject.SetActive(value: true);
			}
		}
	}

	/// <summary>
	/// Link pass for factory wires, which must have this called since Awake skips them. It searches
	/// around the transform position, not the connection point, filters only self and
	/// factory-to-factory pairs, then spreads the flag as Start does.
	/// </summary>
	public void FactoryPowerWireFindSurrounding()
	{
		Collider[] hits = Physics.OverlapCapsule(base.transform.position + Vector3.down * _belowCheckDistance, base.transform.position + Vector3.up * _aboveCheckDistance, _checkRadius);
		foreach (Collider hit in hits)
		{
			PowerWire otherWire = hit.transform.GetComponent<PowerWire>();
			if (otherWire != null && hit.transform.GetInstanceID() != base.transform.GetInstanceID() && (_myFactory == null || otherWire._myFactory == null))
			{
				_neighbors.Add(otherWire);
				bool alreadyLinked = false;
				foreach (PowerWire neighbor in otherWire._neighbors)
				{
					if (neighbor.transform.GetInstanceID() == base.transform.GetInstanceID())
					{
						alreadyLinked = true;
						break;
					}
				}
				if (!alreadyLinked)
				{
					otherWire._neighbors.Add(this);
				}
				if (!alreadyLinked && (!_immediateConnectWaterSupply || !otherWire._immediateConnectWaterSupply))
				{
					GameObject wireObject = UnityEngine.Object.Instantiate(_parabolaRendererPrefab);
					LineParabola parabola = wireObject.GetComponent<LineParabola>();
					parabola._pointA = _wireConnectionPointTransform.gameObject;
					parabola._pointB = otherWire._wireConnectionPointTransform.gameObject;
					parabola._powerWireA = this;
					parabola._powerWireB = otherWire;
					parabola._reduceSlack = _reduceWireSlack || otherWire._reduceWireSlack;
					otherWire._wires.Add(wireObject);
					_wires.Add(wireObject);
					// Unlike Awake, the pole is refreshed only once, at the end of the method.
					if (_factoryRenderPole != null)
					{
						parabola._myBuilding = _myFactoryBuilding;
						_myFactoryBuilding.AddLineMesh(parabola.transform);
					}
					else if (otherWire._factoryRenderPole != null)
					{
						parabola._myBuilding = otherWire._myFactoryBuilding;
						otherWire._myFactoryBuilding.AddLineMesh(parabola.transform);
					}
				}
			}
		}
		if (_myMesh != null)
		{
			_myMesh.RegisterMesh();
		}
		if (_immediateConnectWaterSupply)
		{
			InitiateSpreadConnectValue(value: true);
		}
		else
		{
			bool neighborConnected = false;
			foreach (PowerWire neighbor in _neighbors)
			{
				if (neighbor._connectedWaterSupply)
				{
					neighborConnected = true;
					break;
				}
			}
			if (neighborConnected)
			{
				InitiateSpreadConnectValue(value: true);
			}
		}
		ToggleFactoryRenderPole();
	}

	/// <summary>
	/// Unlinks this wire while it stays alive: destroys its wires, removes it from each neighbor,
	/// marks those neighbors unpowered and reruns the main-power search. Its own _neighbors and
	/// every _connectedWaterSupply are left unchanged.
	/// </summary>
	public void DeleteUpdate()
	{
		foreach (GameObject wire in _wires)
		{
			if (wire != null)
			{
				UnityEngine.Object.Destroy(wire);
			}
		}
		foreach (PowerWire neighbor in _neighbors)
		{
			// Finds this wire's index in the neighbor's list by instance ID, relying on the
			// back-link made when the link was created.
			int index = 0;
			foreach (PowerWire otherNeighbor in neighbor._neighbors)
			{
				if (otherNeighbor.transform.GetInstanceID() == base.transform.GetInstanceID())
				{
					break;
				}
				index++;
			}
			neighbor._neighbors.RemoveAt(index);
			neighbor._powered = false;
			neighbor.ToggleFactoryRenderPole();
		}
		// A second pass, so every neighbor is unlinked and unpowered before any search runs; a
		// neighbor already made powered by an earlier search is skipped.
		foreach (PowerWire neighbor in _neighbors)
		{
			if (!neighbor._powered)
			{
				List<int> checkedList = new List<int>();
				List<PowerWire> checkedListPW = new List<PowerWire>();
				neighbor.CheckConnectMainPower(checkedList, checkedListPW);
			}
		}
	}

	/// <summary>
	/// Depth-first flood of the flag. Each neighbor is marked visited first, and one already
	/// holding value is not entered, so the flood stops there: spreading true from A along
	/// A(false)-B(true)-C(false) sets A and leaves C false. Callers seed visitedPipes with the
	/// starting wire.
	/// </summary>
	public void SpreadConnectValue(Dictionary<int, int> visitedPipes, bool value)
	{
		_connectedWaterSupply = value;
		ToggleFactoryRenderPole();
		foreach (PowerWire neighbor in _neighbors)
		{
			if (!visitedPipes.ContainsKey(neighbor.transform.GetInstanceID()))
			{
				visitedPipes.Add(neighbor.transform.GetInstanceID(), 0);
				if (neighbor._connectedWaterSupply != value)
				{
					neighbor.SpreadConnectValue(visitedPipes, value);
				}
			}
		}
	}

	private void InitiateSpreadConnectValue(bool value)
	{
		Dictionary<int, int> visitedPipes = new Dictionary<int, int>();
		visitedPipes.Add(base.transform.GetInstanceID(), 0);
		SpreadConnectValue(visitedPipes, value);
		// Must be cleared, because discovery returns at once for a wire already in visitedPipes
		// and the flood left this wire's ID there.
		visitedPipes.Clear();
		Dictionary<int, PowerWire> capacityUsers = new Dictionary<int, PowerWire>();
		Dictionary<int, UtilityCapacitySupplier> capacitySuppliers = new Dictionary<int, UtilityCapacitySupplier>();
		DiscoverUtilitySuppliersAndUsersInitiate(visitedPipes, capacityUsers, capacitySuppliers);
	}

	/// <summary>
	/// The first supplier enumerated becomes the known supplier of every user and receives both
	/// maps; with no supplier each user's reference is cleared. Every user with a PowerConsumer is
	/// then re-evaluated.
	/// </summary>
	private void DiscoverUtilitySuppliersAndUsersInitiate(Dictionary<int, int> visitedPipes, Dictionary<int, PowerWire> capacityUsers, Dictionary<int, UtilityCapacitySupplier> capacitySuppliers)
	{
		DiscoverUtilitySuppliersAndUsers(visitedPipes, capacityUsers, capacitySuppliers);
		if (capacitySuppliers.Count > 0)
		{
			foreach (UtilityCapacitySupplier supplier in capacitySuppliers.Values)
			{
				foreach (PowerWire user in capacityUsers.Values)
				{
					user._knownCapacitySupplier = supplier;
				}
				supplier.SetSuppliersAndUsers(capacitySuppliers, capacityUsers);
				break;
			}
		}
		else
		{
			foreach (PowerWire user in capacityUsers.Values)
			{
				user._knownCapacitySupplier = null;
			}
		}
		foreach (PowerWire user in capacityUsers.Values)
		{
			if (!(user._myPowerConsumer != null))
			{
				continue;
			}
			user._myPowerConsumer.AddConsume(null);
			if (user._myPowerConsumer.DeterminePowerConnected())
			{
				user._hadPowerCache = true;
			}
			else if (user._hadPowerCache)
			{
				user._hadPowerCache = false;
				if (Camera.main != null)
				{
					Camera.main.transform.GetComponent<ShutDownAudioMain>().ShutDownAudio();
				}
			}
		}
	}

	/// <summary>
	/// Walks the whole linked component regardless of the connected flag. Users are keyed by their
	/// factory's root, or their own root without one, so several wires on one building count once
	/// and the first reached represents it; suppliers come from a UtilityCapacitySupplier on the
	/// root.
	/// </summary>
	private void DiscoverUtilitySuppliersAndUsers(Dictionary<int, int> visitedPipes, Dictionary<int, PowerWire> capacityUsers, Dictionary<int, UtilityCapacitySupplier> capacitySuppliers)
	{
		if (visitedPipes.ContainsKey(base.transform.GetInstanceID()))
		{
			return;
		}
		visitedPipes.Add(base.transform.GetInstanceID(), 0);
		if (_myPowerConsumer != null)
		{
			if (_myFactory != null)
			{
				if (!capacityUsers.ContainsKey(_myFactory.root.GetInstanceID()))
				{
					capacityUsers.Add(_myFactory.root.GetInstanceID(), this);
				}
			}
			else if (!capacityUsers.ContainsKey(base.transform.root.GetInstanceID()))
			{
				capacityUsers.Add(base.transform.root.GetInstanceID(), this);
			}
		}
		if (base.transform.root.GetComponent<UtilityCapacitySupplier>() != null && !capacitySuppliers.ContainsKey(base.transform.root.GetInstanceID()))
		{
			capacitySuppliers.Add(base.transform.root.GetInstanceID(), base.transform.root.GetComponent<UtilityCapacitySupplier>());
		}
		foreach (PowerWire neighbor in _neighbors)
		{
			if (!visitedPipes.ContainsKey(neighbor.transform.GetInstanceID()))
			{
				neighbor.DiscoverUtilitySuppliersAndUsers(visitedPipes, capacityUsers, capacitySuppliers);
			}
		}
	}

	/// <summary>
	/// True when any wire reachable through neighbors is a source. A neighbor's source flag is
	/// tested before the visited check, so it counts even when visited; the caller's own flag is
	/// never tested.
	/// </summary>
	public bool CheckConnected(Dictionary<int, int> visitedPipes)
	{
		foreach (PowerWire neighbor in _neighbors)
		{
			if (neighbor._immediateConnectWaterSupply)
			{
				return true;
			}
			if (!visitedPipes.ContainsKey(neighbor.transform.GetInstanceID()))
			{
				visitedPipes.Add(neighbor.transform.GetInstanceID(), 0);
				if (neighbor.CheckConnected(visitedPipes))
				{
					return true;
				}
			}
		}
		return false;
	}

	private bool InitiateCheckConnected(Dictionary<int, int> visitedPipes)
	{
		visitedPipes.Add(base.transform.GetInstanceID(), 0);
		return CheckConnected(visitedPipes);
	}

	/// <summary>
	/// Recomputes this wire's flag after losing a neighbor and floods only on change, such as false
	/// after the only path to a source is gone.
	/// </summary>
	private void NeighborDeath(Dictionary<int, int> visitedPipes)
	{
		bool connected = InitiateCheckConnected(visitedPipes);
		if (connected != _connectedWaterSupply)
		{
			InitiateSpreadConnectValue(connected);
		}
	}

	/// <summary>
	/// Mirrors DeleteUpdate but tolerates destroyed neighbors, then recomputes both the connected
	/// flag and the supplier assignment for what remains.
	/// </summary>
	private void OnDestroy()
	{
		foreach (GameObject wire in _wires)
		{
			if (wire != null)
			{
				UnityEngine.Object.Destroy(wire);
			}
		}
		foreach (PowerWire neighbor in _neighbors)
		{
			if (!(neighbor != null))
			{
				continue;
			}
			int index = 0;
			// found guards the removal, so a neighbor lacking the back-link is left untouched.
			bool found = false;
			foreach (PowerWire otherNeighbor in neighbor._neighbors)
			{
				if (otherNeighbor != null && otherNeighbor.transform.GetInstanceID() == base.transform.GetInstanceID())
				{
					found = true;
					break;
				}
				index++;
			}
			if (found)
			{
				neighbor._neighbors.RemoveAt(index);
			}
			neighbor._powered = false;
			neighbor.ToggleFactoryRenderPole();
		}
		_dead = true;
		// Source neighbors keep their flag; each other neighbor rechecks with this wire pre-marked
		// visited, so no path can count through it.
		foreach (PowerWire neighbor in _neighbors)
		{
			if (neighbor != null)
			{
				Dictionary<int, int> visitedPipes = new Dictionary<int, int>();
				visitedPipes.Add(base.transform.GetInstanceID(), 0);
				if (!neighbor._immediateConnectWaterSupply && !visitedPipes.ContainsKey(neighbor.transform.GetInstanceID()))
				{
					neighbor.NeighborDeath(visitedPipes);
				}
			}
		}
		// Discovery runs once per neighbor, so each part of a split network gets its own supplier
		// assignment.
		foreach (PowerWire neighbor in _neighbors)
		{
			Dictionary<int, int> visitedPipes = new Dictionary<int, int>();
			Dictionary<int, PowerWire> capacityUsers = new Dictionary<int, PowerWire>();
			Dictionary<int, UtilityCapacitySupplier> capacitySuppliers = new Dictionary<int, UtilityCapacitySupplier>();
			neighbor.DiscoverUtilitySuppliersAndUsersInitiate(visitedPipes, capacityUsers, capacitySuppliers);
		}
		if (_myMesh != null)
		{
			_myMesh.DestroyMe();
		}
		if (_myDirtPlane != null)
		{
			_myDirtPlane.DestroyMe();
		}
		// Takes the pole out of the building's outside meshes now that this wire is gone.
		if (_factoryRenderPole != null)
		{
			_myFactoryBuilding._outsideMeshDict.Remove(_factoryRenderPole.transform.GetInstanceID());
		}
	}

	/// <summary>
	/// Each visited non-source wire is set unpowered and recorded; reaching a source marks all
	/// recorded wires powered. Sources are never recorded, so one can be reached repeatedly, and a
	/// source neighbor is visited after all others, only the last found. On A-B-S from A, B's
	/// deferred visit to S powers A and B; with no reachable source both stay unpowered.
	/// </summary>
	public void CheckConnectMainPower(List<int> checkedList, List<PowerWire> checkedListPW)
	{
		if (checkedList.Contains(base.transform.GetInstanceID()))
		{
			return;
		}
		if (_mainSource)
		{
			foreach (PowerWire checkedPW in checkedListPW)
			{
				checkedPW._powered = true;
				checkedPW.ToggleFactoryRenderPole();
			}
			return;
		}
		_powered = false;
		checkedList.Add(base.transform.GetInstanceID());
		checkedListPW.Add(this);
		PowerWire powerWire = null;
		foreach (PowerWire neighbor in _neighbors)
		{
			if (neighbor._mainSource)
			{
				powerWire = neighbor;
			}
			else
			{
				neighbor.CheckConnectMainPower(checkedList, checkedListPW);
			}
		}
		if (powerWire != null)
		{
			powerWire.CheckConnectMainPower(checkedList, checkedListPW);
		}
	}

	/// <summary>
	/// Same search, but it skips neighbors already powered; its recursive calls go to
	/// CheckConnectMainPower, so the skip applies only at the first level.
	/// </summary>
	public void CheckConnectMainPowerPlayerCreated(List<int> checkedList, List<PowerWire> checkedListPW)
	{
		if (checkedList.Contains(base.transform.GetInstanceID()))
		{
			return;
		}
		if (_mainSource)
		{
			foreach (PowerWire checkedPW in checkedListPW)
			{
				checkedPW._powered = true;
				checkedPW.ToggleFactoryRenderPole();
			}
			return;
		}
		_powered = false;
		checkedList.Add(base.transform.GetInstanceID());
		checkedListPW.Add(this);
		PowerWire powerWire = null;
		foreach (PowerWire neighbor in _neighbors)
		{
			if (neighbor._mainSource)
			{
				powerWire = neighbor;
			}
			else if (!neighbor._powered)
			{
				neighbor.CheckConnectMainPower(checkedList, checkedListPW);
			}
		}
		if (powerWire != null)
		{
			powerWire.CheckConnectMainPower(checkedList, checkedListPW);
		}
	}

	/// <summary>
	/// Matches by transform instance ID.
	/// </summary>
	private bool NeighborsAlreadyContainsWire(PowerWire wireToAdd)
	{
		foreach (PowerWire neighbor in _neighbors)
		{
			if (neighbor.transform.GetInstanceID() == wireToAdd.transform.GetInstanceID())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Connected wires with no capacity requirement are active; otherwise the known supplier must
	/// exist and not exceed its maximum: 10 used of 10 is active, 11 of 10 is not.
	/// </summary>
	public bool DetermineConnectionActive()
	{
		if (!_connectedWaterSupply)
		{
			return false;
		}
		if (_capacityRequirement > 0)
		{
			if (_knownCapacitySupplier != null && _knownCapacitySupplier._currentUsedNetworkCapacity <= _knownCapacitySupplier._currentMaxNetworkCapacity)
			{
				return true;
			}
			return false;
		}
		return true;
	}
}

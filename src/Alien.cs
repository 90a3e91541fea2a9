// Need to include this namespace for any Unity specific functions or variables
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A Robot that goes for a bring-from target handed out by the plant-eating goal manager. When the
/// navmesh path to that target is incomplete, it attacks the wall in the way. It also registers
/// itself as a bring-from target of the military manager.
/// </summary>
public class Alien : Robot
{
	public GameObject _testPathCube;
	public GameObject _goalBeforeMainTarget;
	/// <summary>
	/// These mode flags choose the PursueTarget branch, tested in the order bring-from, wall,
	/// robot. WallInWay switches between the bring-from and wall modes.
	/// </summary>
	bool _attackingRobot = false;
	bool _attackingPlayer = false;
	public bool _attackingWall = false;
	bool _attackingBringFrom = false;
	bool _pathingToBringFrom = false;
	/// <summary>
	/// Counts CheckCanReachBringFrom calls, so the path and wall test runs once every
	/// _wallCheckFrequency calls.
	/// </summary>
	int _currentWallCheckCount;
	public int _attackDamage = 10;
	int _wallCheckFrequency = 20;
	float _speed = 5f;
	float _attackCooldown = 1f;
	/// <summary>
	/// Compared against a squared horizontal distance, so 0.3 means roughly 0.55 units from the
	/// close attack point.
	/// </summary>
	float _startAttackingWallDistance = 0.3f;
	/// <summary>
	/// Compared against the agent's remaining path length, not a squared distance.
	/// </summary>
	float _startTurningToWallDistance = 4f;
	/// <summary>
	/// Compared against a squared distance, so 1 means 1 unit.
	/// </summary>
	float _startAttackingRobotDistance = 1f;
	/// <summary>
	/// Units per second added to the model's height while it digs up.
	/// </summary>
	float _digSpeed = 10f;

	public float _initialHeight;
	bool _diggingUpFromGround = false;

	Vector3 _desiredback;
	/// <summary>
	/// _backVector, _attackPoint and _closeAttackPoint come from entries 0, 1 and 2 of the wall's
	/// AttackPointList.
	/// </summary>
	Vector3 _attackPoint;
	Vector3 _closeAttackPoint;
	Vector3 _backVector;
	GoalManager _militaryRobotAlienHunter;
	bool _attackingWallCurrently = false;
	int _checkWallInWay = 5;
	/// <summary>
	/// FixedUpdateBehavior's step counter: it reaches 2 and resets, so it gates work to every
	/// second fixed step.
	/// </summary>
	int modCount;
	bool _turning = false;
	int _currentCheckWallInWay = 0;
	Vector3 preWallPoint = new Vector3(0f,0f,0f);
	/// <summary>
	/// Instance ID of the wall transform whose attack points are currently cached.
	/// </summary>
	int _cachedWallIdentity;
	
	public LineRenderer _lineRend;
	void Start () {
		RegisterWithGoalManagers();
	}
	
	/// <summary>
	/// Runs only when no attack mode that blocks it is on. On every 20th call it re-runs WallInWay
	/// and then either steers to the target or marks the returned wall's root as the goal.
	/// </summary>
	public void CheckCanReachBringFrom () {
		
		if (!_attackingRobot && !_attackingBringFrom && !_attackingPlayer) {
			_currentWallCheckCount++;
			if (_currentWallCheckCount == _wallCheckFrequency) {
				_currentWallCheckCount = 0;
				GameObject wallGoal = WallInWay(_bringFromTarget.transform.position);
				if (wallGoal == null) {
					Debug.Log("1");
					_myAgent.SetDestination(_bringFromTarget.transform.position);
					_pathingToBringFrom = true;
				} else {
					Debug.Log("2");
					_goalBeforeMainTarget = wallGoal.transform.root.gameObject;
					_attackingWall = true;
				}
			}
		}
	}
	

	/// <summary>
	/// Builds a navmesh path to the bring-from target's position. A complete path is handed to the
	/// agent, bring-from mode is set, and null is returned. An incomplete path sets wall mode and
	/// returns the first collider near the navmesh break whose root has a Wall, or null if there is
	/// none.
	/// </summary>
	public GameObject WallInWay(Vector3 position) {
		// Create a NavMeshPath to store the path to the target
		var path = new UnityEngine.AI.NavMeshPath();
		// Calculate the path from the agent's current position to the target position
		UnityEngine.AI.NavMesh.CalculatePath(transform.position, _bringFromTarget.transform.position, UnityEngine.AI.NavMesh.AllAreas, path);
		UnityEngine.AI.NavMeshHit hit;
		// Check if the path is complete
		if (path.status != UnityEngine.AI.NavMeshPathStatus.PathComplete) {
			Debug.Log(path.status);
			_attackingWall = true;
			_attackingBringFrom = false;
			// Casting toward the target on the agent's area mask stops where the navmesh ends, and
			// hit.position is taken as the place to look for a wall.
			UnityEngine.AI.NavMesh.Raycast(transform.position, _bringFromTarget.transform.position, out hit, _myAgent.areaMask);
			Collider[] overlapWalls = Physics.OverlapSphere(hit.position, 1f);
			foreach (var wall in overlapWalls) {
				if (wall.transform.root.GetComponent<Wall>() != null) {
					// Attack points are fetched only when the wall transform differs from the
					// cached one, so repeated checks against the same wall keep the same points.
					if (_cachedWallIdentity != wall.transform.GetInstanceID()) {
						Debug.Log("return wall");
						List<Vector3> info = wall.transform.root.GetComponent<Wall>().AttackPointList(transform.position);
						_goalBeforeMainTarget = wall.transform.root.gameObject;
						_backVector = info[0];
						_attackPoint = info[1];
						_closeAttackPoint = info[2];
						_cachedWallIdentity = wall.transform.GetInstanceID();
					}
					// Returns the collider's own GameObject, not its root, so callers take
					// transform.root themselves.
					return wall.gameObject;
				}
			}
			return null;
		} else {
			Debug.Log(path.status);
			_myAgent.SetPath(path);
			_attackingWall = false;
			_attackingBringFrom = true;
			return null;
		}
	}

	/// <summary>
	/// Diagnostic only: it computes the same path as WallInWay and logs when it is incomplete,
	/// changing no state.
	/// </summary>
	public void PathAvailable () {
		Debug.Log("PathAvailable");
		
		var path = new UnityEngine.AI.NavMeshPath();
		UnityEngine.AI.NavMesh.CalculatePath(transform.position, _bringFromTarget.transform.position, UnityEngine.AI.NavMesh.AllAreas, path);
		if (path.status != UnityEngine.AI.NavMeshPathStatus.PathComplete) {
			Debug.Log("incomplete");
		}
	}

	/// <summary>
	/// NavMesh.Raycast returns true only when the line from the test cube is blocked. Null is
	/// returned when nothing blocks it or no Wall lies within 1 unit of the hit.
	/// </summary>
	public GameObject WallInWayFromPathCube(Vector3 position) {
		PathAvailable();
		UnityEngine.AI.NavMeshHit hit;
		if (UnityEngine.AI.NavMesh.Raycast(_testPathCube.transform.position, position, out hit, _myAgent.areaMask)) {
			Collider[] overlapCreatures = Physics.OverlapSphere(hit.position, 1f);
			foreach (var wall in overlapCreatures) {
				if (wall.transform.root.GetComponent<Wall>() != null) {
					return wall.gameObject;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// StartupFunction runs first so the agent, rigidbody and robot dictionaries are set up before
	/// the managers are read. The alien then becomes a bring-from target of the military manager.
	/// </summary>
	public void RegisterWithGoalManagers () {
		StartupFunction();
		_goalManager = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienEatPlantManager.transform.GetComponent<GoalManager>();
		_militaryRobotAlienHunter = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienMilitaryManager.transform.GetComponent<GoalManager>();
		
		_militaryRobotAlienHunter.AddBringFrom(transform.gameObject);
	}

	public override void ArriveBringToAction() {
		StartCoroutine(BringToActionCo());
	}

	public override void StartupFunction() {
		// Adds to two robot dictionaries keyed by instance ID, so it runs once per object.
		if (_didStartup) {
			return;
		}
		_didStartup = true;
		_myRB = transform.GetComponent<Rigidbody>();
		Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienRobotManager._robotDict.Add(transform.GetInstanceID(),this);
		_myAgent = transform.GetComponent<UnityEngine.AI.NavMeshAgent>();
		// Integer Random.Range excludes its upper bound, so priorities fall between 1 and 99.
		_myAgent.avoidancePriority = Random.Range(1,100);
		
		_myRB = transform.GetComponent<Rigidbody>();
		_myCollider = transform.GetComponent<CapsuleCollider>();
		
		// This radius is the sphere CheckSwitchAvoidanceQuality uses to count nearby creatures.
		_colliderAvoidanceSize = _myCollider.radius * 3f;
		_raycastStartingMulti = _myCollider.radius*1.02f;

		Camera.main.transform.parent.GetComponent<PlayerPerspective>()._robotManager._robotDict.Add(transform.GetInstanceID(),this);
		_houseManager = Camera.main.transform.root.GetComponent<PlayerPerspective>()._houseGM;
		_floatLevel = Random.Range(1f,2f);
		_duckDistance = _floatLevel + 0.8f;
	}

	/// <summary>
	/// For each stored fruit type, spawns one prefab per stored unit from the resource named after
	/// the fruit plus "C". It offers each to the target container's slot 0 and stops that type on
	/// the first refusal. Example: 3 stored, 2 accepted gives a reduction of 2, leaving 1 stored.
	/// </summary>
	IEnumerator BringToActionCo () {
		_doingAction = true;
		Dictionary<string, int> fruitReduction = new Dictionary<string, int>();
		foreach (string aFruit in _storedItems.Keys) {
			fruitReduction.Add(aFruit, 0);
			int fruitCount = _storedItems[aFruit];
			while (fruitCount > 0) {
				// Items are produced one per fixed step, so the transfer spans several frames
				// while _doingAction keeps RequestTarget from running.
				GameObject fruitObject = Instantiate(Resources.Load(aFruit + "C", typeof(GameObject)),transform.position,transform.rotation) as GameObject;
				if (_bringToTarget.GetComponent<S_Inventory.Container>().AddItemBool(fruitObject.transform,0)) {
					fruitReduction[aFruit]++;
				} else {
					Destroy(fruitObject);
					break;
				}
				fruitCount--;
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForFixedUpdate();
		}
		// Counts are deducted after both loops, so _storedItems keeps its values while its keys
		// are being enumerated.
		foreach (string aName in fruitReduction.Keys) {
			_currentCollectionCount -= fruitReduction[aName];
			_storedItems[aName] -= fruitReduction[aName];
		}
		_inBringFromWaitingList = false;
		_inBringToWaitingList = false;
		_bringToTarget = null;
		_doingAction = false;
	}

	/// <summary>
	/// A charging house is hit; a plant (the other kind the alien plant manager lists) is eaten, its
	/// dirt freed as a harvest frees it, and counts toward the plants the creature can hold.
	/// </summary>
	public override void ArriveBringFromAction() {
		ChargingHouse house = _bringFromTarget.GetComponent<ChargingHouse>();
		if (house != null) {
			// PursueTarget calls this on every fixed step the alien stays in range, so the house
			// loses _attackDamage each step.
			house._healthPoints -= _attackDamage;
		} else {
			_bringFromTarget.GetComponent<Plant>()._myDirt.planted = false;
			_bringFromTarget.GetComponent<SaveReport>().DestroyFunction();
			Destroy(_bringFromTarget);
			_bringFromTarget = null;
			_inBringFromWaitingList = false;
			_currentCollectionCount++;
		}
	}

	/// <summary>
	/// Pins the body in place, then hits the wall every _attackCooldown seconds of real time,
	/// ignoring timeScale. Example: a 50 HP wall with damage 10 is destroyed on the fifth hit.
	/// </summary>
	IEnumerator StartAttackingWall() {		
		_attackingWallCurrently = true;
		
		// Plain assignment replaces every earlier constraint, including the rotation freezes that
		// ResetFreeze sets.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX;
		GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezePositionY;
		GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezePositionZ;
		
		while(_goalBeforeMainTarget.GetComponent<Wall>() != null) {
			Wall attackedWall = _goalBeforeMainTarget.GetComponent<Wall>();
			attackedWall._healthPoints -= _attackDamage;
			if (attackedWall._healthPoints <= 0) {
				Destroy(attackedWall.transform.root.gameObject);
			}
			yield return new WaitForSecondsRealtime(_attackCooldown);
			// Destroy takes effect at the end of the frame, so a destroyed wall shows up here as
			// Unity's null after the wait and ends the loop.
			if (_goalBeforeMainTarget == null) {
				break;
			}
		}
		
		_attackingWallCurrently = false;
		ResetFreeze();
	}
	/// <summary>
	/// Leaves position free and freezes only X and Z rotation, so the agent can move and turn about
	/// Y.
	/// </summary>
	void ResetFreeze() {
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezeRotationX;
		GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezeRotationZ;
	}

	public void ArriveWallAction() {
		StartCoroutine(StartAttackingWall());
	}

	public void ArriveRobotAction() {
		_goalBeforeMainTarget.GetComponent<Robot>()._healthPoints -= _attackDamage;
	}

	void AddItemToMyContainer(GameObject addPrefab, int slot) {
		GameObject item = Instantiate(addPrefab,transform.position,Quaternion.identity) as GameObject;
		transform.GetComponent<S_Inventory.Container>().AddItem(item.transform,slot);
	}

	/// <summary>
	/// Removes waiting requests from the alien plant manager so it never hands a target to a
	/// disabled creature, and the creature from the military manager's targets.
	/// </summary>
	void OnDisable () {
		Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienRobotManager._robotDict.Remove(transform.GetInstanceID());
		Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienMilitaryManager._bringFrom.Remove(transform.GetInstanceID());
		GoalManager plantGM = Camera.main.transform.parent.GetComponent<PlayerPerspective>()._alienEatPlantManager;
		if (plantGM._waitingRequestBringFroms.ContainsKey(transform.GetInstanceID())) {
			plantGM._waitingRequestBringFroms.Remove(transform.GetInstanceID());
		}
		if (plantGM._waitingRequestBringTos.ContainsKey(transform.GetInstanceID())) {
			plantGM._waitingRequestBringTos.Remove(transform.GetInstanceID());
		}
	}
	
	/// <summary>
	/// Target requests and avoidance checks run every second fixed step, while pursuit runs every
	/// step.
	/// </summary>
	public override void FixedUpdateBehavior () {
		modCount++;
		if (modCount > 1) {
			modCount = 0;
			if (!_doingAction) {
				RequestTarget();
			}
			CheckSwitchAvoidanceQuality();
		}
		PursueTarget();
	}
	
	/// <summary>
	/// Requests only when there is no target and capacity remains. The waiting flag blocks repeat
	/// requests until SetBringFrom or BringToActionCo clears it.
	/// </summary>
	public override void RequestTarget () {
		if (_bringFromTarget == null) {
			if (_currentCollectionCount < _maxBringFromCollectionCount) {
				if (!_inBringFromWaitingList) {
					_goalManager.RequestBringFromRandomCoStart(transform.gameObject);
					_inBringFromWaitingList = true;
				}
			}
		}
	}
	
	/// <summary>
	/// The destination is refreshed only every _resetDestinationCount steps, which limits
	/// repathing.
	/// </summary>
	public override void PursueTarget () {
		_myAgent.updateRotation = true;
		_currentResetDestinationCount++;
		if (_bringFromTarget != null) {
			if (_attackingBringFrom) {
				// Squared distance is compared directly, so _startBringFromActionDistance acts as
				// a squared threshold.
				if ((transform.position - _bringFromTarget.transform.position).sqrMagnitude < _startBringFromActionDistance) {
					ArriveBringFromAction();
				} else {
					if (_currentResetDestinationCount >= _resetDestinationCount) {
						_currentResetDestinationCount = 0;
						Debug.Log("3");
						_myAgent.SetDestination(_bringFromTarget.transform.position);
					}
				}
			} else if (_attackingWall) {
				// Once the wall goal is destroyed, Unity's null check sends the alien back to its
				// bring-from target.
				if (_goalBeforeMainTarget == null) {
					_attackingWall = false;
					_attackingBringFrom = true;
				} else {
					Vector3 difference = new Vector3(transform.position.x-_closeAttackPoint.x,0f,transform.position.z-_closeAttackPoint.z);
					float distance = difference.sqrMagnitude;
					
					// Within 4 units of path, the agent stops rotating so the code can turn the
					// alien toward _backVector itself.
					if (_myAgent.remainingDistance < _startTurningToWallDistance) {
						_myAgent.updateRotation = false;
						if (distance < _startAttackingWallDistance) {
							if (!_attackingWallCurrently) {
								ArriveWallAction();
							}
							
								// Turns at most 4 radians per second. With a 0.02 s step, that is
								// 0.08 radians, about 4.6°, per step.
								Vector3 rotateVector = Vector3.RotateTowards(transform.forward,_backVector,Time.fixedDeltaTime*4f,0f);
								transform.rotation = Quaternion.LookRotation(rotateVector);
						}
					} else {
						if (_currentResetDestinationCount >= _resetDestinationCount) {
							_currentResetDestinationCount = 0;
							Debug.Log("4");
							_myAgent.SetDestination(_closeAttackPoint);
						}
					}
				}
			} else if (_attackingRobot) {
				if (_goalBeforeMainTarget == null) {
					_attackingRobot = false;
					_attackingBringFrom = true;
				} else {
					if ((transform.position - _goalBeforeMainTarget.transform.position).sqrMagnitude < _startAttackingRobotDistance) {
						ArriveRobotAction();
					} else {
						if (_currentResetDestinationCount >= _resetDestinationCount) {
							_currentResetDestinationCount = 0;
							Debug.Log("5");
							_myAgent.SetDestination(_goalBeforeMainTarget.transform.position);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes a new target, clears the waiting flags and the wall check counter, and lets WallInWay
	/// decide the mode. When a wall blocks the way, the alien first heads for the wall object;
	/// PursueTarget later steers it to _closeAttackPoint.
	/// </summary>
	public override void SetBringFrom (GameObject bringFrom) {		
		_bringFromTarget = bringFrom;
		_inBringFromWaitingList = false;
		_inBringToWaitingList = false;
		_inHouseWaitingList = false;
		_currentWallCheckCount = 0;

		GameObject wallGoal = WallInWay(_bringFromTarget.transform.position);
		if (wallGoal == null) {
			Debug.Log("6");
			_myAgent.SetDestination(_bringFromTarget.transform.position);
			_pathingToBringFrom = true;
		} else {
			Debug.Log("7");
			_myAgent.SetDestination(wallGoal.transform.position);
			_goalBeforeMainTarget = wallGoal.transform.root.gameObject;
			_attackingWall = true;
		}
	}
	
	/// <summary>
	/// Rotates about the up axis at 150 degrees per second. The sign of the cross product's y part
	/// picks the direction, and the turn ends when that sign flips or the angle drops to 0.1°. A
	/// final FromToRotation snaps the facing exactly.
	/// </summary>
	IEnumerator StartTurningToFaceObject () {
		_turning = true;
		Vector3 backNoHeight = new Vector3(transform.forward.x,0f,transform.forward.z);
		float angle = Vector3.Angle(backNoHeight, _desiredback);
		Vector3 crossProduct = Vector3.Cross(backNoHeight, _desiredback);
		while (angle > 0.1f) {
			if (crossProduct.y > 0) {
				transform.RotateAround(transform.position, transform.up, Time.fixedDeltaTime * 150);
				backNoHeight = new Vector3(transform.forward.x,0f,transform.forward.z);
				angle = Vector3.Angle(backNoHeight, _desiredback);
				backNoHeight = new Vector3(transform.forward.x,0f,transform.forward.z);
				crossProduct = Vector3.Cross(backNoHeight, _desiredback);
				if (crossProduct.y > 0) {
					yield return new WaitForFixedUpdate();
				} else {
					break;
				}
			} else if (crossProduct.y < 0) {
				transform.RotateAround(transform.position, transform.up, -Time.fixedDeltaTime * 150);
				backNoHeight = new Vector3(transform.forward.x,0f,transform.forward.z);
				angle = Vector3.Angle(backNoHeight, _desiredback);
				backNoHeight = new Vector3(transform.forward.x,0f,transform.forward.z);
				crossProduct = Vector3.Cross(backNoHeight, _desiredback);
				if (crossProduct.y < 0) {
					yield return new WaitForFixedUpdate();
				} else {
					break;
				}
			} else {
				break;
			}
		}
		_turning = false;
		transform.rotation *= Quaternion.FromToRotation( transform.forward, _desiredback );
	}
	

	
	/// <summary>
	/// Drops the first child model 10 units below its height and raises it back, with _doingAction
	/// blocking target requests meanwhile. Example: at 10 units per second and a 0.02 s step, that
	/// takes 50 steps.
	/// </summary>
	public void StartDigUpFromGround() {
		_doingAction = true;
		_diggingUpFromGround = true;
		_initialHeight = transform.GetChild(0).position.y;
		transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x,transform.GetChild(0).position.y-10f,transform.GetChild(0).position.z);
		StartCoroutine(StartDiggingUpFromGround(_initialHeight));
	}

	IEnumerator StartDiggingUpFromGround(float goalHeight) {
		while(transform.GetChild(0).position.y < goalHeight) {
			transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x,transform.GetChild(0).position.y+(Time.fixedDeltaTime*_digSpeed),transform.GetChild(0).position.z);
			// Clamps the last step so the model stops exactly at its recorded height.
			if (transform.GetChild(0).position.y > goalHeight) {
				transform.GetChild(0).position = new Vector3(transform.GetChild(0).position.x,goalHeight,transform.GetChild(0).position.z);
			}
			yield return new WaitForFixedUpdate();
		}
		RegisterWithGoalManagers();
		_doingAction = false;
		_diggingUpFromGround = false;
	}
	
	/// <summary>
	/// Skipped while digging so its height placement doesn't fight the dig coroutine. A downward
	/// ray from 20 units above tilts the model toward the ground normal, resets its local Y
	/// rotation to 0, and eases it 1.5 units above the hit point.
	/// </summary>
	public override void MovementOfModel() {
		if (!_diggingUpFromGround) {
			RaycastHit hit;
			var ray = new Ray(transform.position + new Vector3(0f,20f,0f),-Vector3.up);
			if (Physics.Raycast(ray,out hit,30f,_groundMask)) {
				Quaternion tilt = Quaternion.FromToRotation(transform.GetChild(0).up, hit.normal) * transform.GetChild(0).rotation;
				transform.GetChild(0).rotation = Quaternion.Lerp(transform.GetChild(0).rotation,tilt,Time.fixedDeltaTime*10f);
				transform.GetChild(0).localRotation = Quaternion.Euler(new Vector3(transform.GetChild(0).eulerAngles.x,0f,transform.GetChild(0).eulerAngles.z));
				transform.GetChild(0).position = Vector3.Lerp(transform.GetChild(0).position,hit.point + transform.GetChild(0).up * 1.5f,0.7f);
			}
		}
	}
	
	/// <summary>
	/// Runs every third call, and with FixedUpdateBehavior's gating that means every sixth fixed
	/// step. More than one collider in the sphere switches on high-quality avoidance; otherwise
	/// avoidance is turned off.
	/// </summary>
	public override void CheckSwitchAvoidanceQuality () {
		_countToCheckColliders++;
		if (_countToCheckColliders > 2) {
			_countToCheckColliders = 0;
			_avoidanceColliderCount = 0;
			Collider[] overlapCreatures = Physics.OverlapSphere(transform.position,_colliderAvoidanceSize, _creatureMask);
			 foreach (var creature in overlapCreatures) {
				_avoidanceColliderCount++;
			}
			if (_avoidanceColliderCount > 1) {
				_myAgent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.HighQualityObstacleAvoidance;
			} else {
				_myAgent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance;
			}
		}
	}

	/// <summary>
	/// Works only when there is no wall goal. Avoidance drops to low quality just while WallInWay
	/// runs and is then restored.
	/// </summary>
	void CheckWallInWay () {
				if (_goalBeforeMainTarget == null) {
					UnityEngine.AI.ObstacleAvoidanceType testAvoidance = _myAgent.obstacleAvoidanceType;
					_myAgent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.LowQualityObstacleAvoidance;

					
					_currentCheckWallInWay = 0;
					GameObject wallGoal = WallInWay(_bringFromTarget.transform.position);
					_myAgent.obstacleAvoidanceType = testAvoidance;
					if (wallGoal == null) {
						Debug.Log("8");
						_myAgent.SetDestination(_bringFromTarget.transform.position);
						_pathingToBringFrom = true;
						_attackingWall = false;
						_attackingBringFrom = true;
						// Stops every coroutine on this behaviour, including a wall attack, a dig
						// or an item transfer in progress.
						StopAllCoroutines();
						ResetFreeze();
					}
				}
	}
}

/*
 * Models one conveyor segment in a chain of linked segments. It finds its neighbours by physics
 * overlap, shares a ConveyorParent with the segments it is connected to, and hands boxes
 * (Transforms in _myItems) to the next segment or to loading and unloading stations. Awake or
 * ForceAwakeCode runs once to find the factory runner above, fix the facing and build a per-frame
 * position table. Start renames the object and defers StartFunction to a later frame, which links
 * the neighbours and creates or merges the shared parent. Many item methods are recursive walks
 * along _forwardConveyor or _backConveyor that stop at a null link or on returning to the segment
 * whose instance ID started the walk, and OnDestroy cuts the links and gives each remaining piece
 * its own parent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each segment stores its facing as a code in _faceDirection (0 for +x, 1 for -x, 2 for +z, 3 for
/// anything else). It uses that code to pick which of the runner's four direction transforms its
/// items are parented to.
/// </summary>
public class ConveyorTrigger : MonoBehaviour {

	/// <summary>
	/// When false, the mesh is registered in both Awake and StartFunction.
	/// </summary>
	public bool _playerMade;
	public TrainMesh _myMesh;
	public AudioFactory _myFactory;
	public FactoryBuilding _myFactoryBuilding;
	public bool _boxCreatingConveyorTrigger;
	public ConveyorTextureScroll _myTextureScroll;
	/// <summary>
	/// Set and cleared by the DisableMyTrack and EnableMyTrack walks.
	/// </summary>
	public bool _enabled = true;
	
	/// <summary>
	/// Set true by transfers that go through the parent's front segment, and cleared when a chain
	/// end unparents its items.
	/// </summary>
	public bool _frontConveyorRunning;
	public ConveyorUnloadingStation _backLoadingStation;
	public ConveyorUnloadingStation _frontUnloadingStation;
	/// <summary>
	/// Cleared by every item-transfer walk that passes this segment.
	/// </summary>
	public bool _receivingArmItem;
	
	/// <summary>
	/// The runner direction transform that matches this segment's facing. It is set once during the
	/// awake setup.
	/// </summary>
	public Transform _myFaceDirectionTransform;
	
	public ConveyorManagerRunner _myRunner;
	
	/// <summary>
	/// Index 0 is the item handed on next. Most transfer code reads or removes only index 0 and
	/// expects the list to be non-empty when it does.
	/// </summary>
	public List<Transform> _myItems;
	
	public GameObject _conveyorParentPrefab;
	/// <summary>
	/// Shared by every segment the merge walks reach. When a merge reaches a segment holding a
	/// different parent, that old parent is destroyed and replaced.
	/// </summary>
	public ConveyorParent _myConveyorParent;
	
	public Transform _conveyorTriggerParent;
	public GameObject _emptyConveyorTriggerParentGO;
	
	public ConveyorManager _manager;
	/// <summary>
	/// FindForward and FindBackward set the neighbour's opposite link as well, so the two links
	/// normally point at each other.
	/// </summary>
	public ConveyorTrigger _forwardConveyor;
	public ConveyorTrigger _backConveyor;
	public LayerMask _conveyorTriggerMask;
	public LayerMask _transferTubeMask;
	
	public bool _searchedForward;
	public bool _searchedBackward;
	
	
	private float _boxAboveDistance = 0.9134f;
	
	/// <summary>
	/// Used by FixedUpdateBehavior. Children stop 0.49 past the centre at a chain end, or 0.49 + 1
	/// = 1.49 past it when a next segment exists.
	/// </summary>
	float _halfLength = 0.49f;
	float _halfBoxLength = 1f;
	/// <summary>
	/// Where a transferred item is placed relative to a segment's centre.
	/// </summary>
	Vector3 _aboveVector = new Vector3 (0f, 0.9134f, 0f);
	
	public LayerMask _armMask;
	public LayerMask _ceilingCastMask;
	
	/// <summary>
	/// Makes the setup body shared by Awake and ForceAwakeCode run only once.
	/// </summary>
	private bool _didAwakeCode;
	
	/// <summary>
	/// Multiplies fixedDeltaTime to give the distance a child moves per FixedUpdateBehavior call.
	/// </summary>
	private float _speedBoxMove = 0.1f;
	private float _boxAboveConveyorDistance = 1f;
	/// <summary>
	/// Size of the position table. Its keys run from 1 to 240.
	/// </summary>
	private int _moveFrameCount = 240;
	private Dictionary<int,Vector3> _frameVectorDict = new Dictionary<int, Vector3>();
	/// <summary>
	/// The frame in which StartFunction was scheduled. The neighbour link search spreads only
	/// between segments that share this value.
	/// </summary>
	public int _invokeCallFrame;
	private int _findForwardBackwardFrame;
	private bool _alreadSearchedForwardBackward;
	
	public Transform _frontTransform;
	public Transform _backTransform;
	public bool _faceLeft;
	public bool _faceRight;
	public bool _faceForward;
	public bool _faceBack;
	
	
	private int _faceDirection; 
	
	/// <summary>
	/// Marks a box taken from a box-creating segment but not yet added to _myItems. See
	/// LoadFromBoxCreator.
	/// </summary>
	private bool _loadingFromBackStation;
	private Box _loadBox;
	
	
	
	/// <summary>
	/// Probes four points one unit from the centre, along local ±forward and ±right, with
	/// 0.3-radius spheres on _armMask. At each point only the first collider carrying a RobotArm
	/// gets SetUpInputOutput, so there are at most four calls.
	/// </summary>
	private void SetInputOutputSurroundingRobotArms()
	{
		Collider[] arms = Physics.OverlapSphere(transform.position+transform.forward,0.3f,_armMask);
		foreach (Collider arm in arms)
		{
			RobotArm a = arm.transform.GetComponent<RobotArm>();
			if (a != null)
			{
				a.SetUpInputOutput();
				break;
			}
		}
		
    arms = Physics.OverlapSphere(transform.position - transform.forward, 0.3f, _armMask);
        foreach (Collider arm in arms)
        {
            RobotArm a = arm.transform.GetComponent<RobotArm>();
            if (a != null)
            {
                a.SetUpInputOutput();
                break;
            }
        }
		
    arms = Physics.OverlapSphere(transform.position + transform.right, 0.3f, _armMask);
        foreach (Collider arm in arms)
        {
            RobotArm a = arm.transform.GetComponent<RobotArm>();
            if (a != null)
            {
                a.SetUpInputOutput();
                break;
            }
        }
		
    arms = Physics.OverlapSphere(transform.position - transform.right, 0.3f, _armMask);
        foreach (Collider arm in arms)
        {
            RobotArm a = arm.transform.GetComponent<RobotArm>();
            if (a != null)
            {
                a.SetUpInputOutput();
                break;
            }
        }
		
	}
	
	private void SetInputOutputSurroundingTransferTubes()
	{
		// A single 0.35-radius sphere at the centre, unlike the four offset probes used for arms.
		Collider[] tubes = Physics.OverlapSphere(transform.position,0.35f,_transferTubeMask);
		foreach (Collider tube in tubes)
		{
			TransferTubeSimple t = tube.transform.GetComponent<TransferTubeSimple>();
			if (t != null)
			{
				t.SetInputAndOutput();
				break;
			}
			
			// A TransferTubeSimple is checked before a RobotTransferTube on the same collider.
			// Finding either one ends the search, so only one tube is refreshed.
			RobotTransferTube r = tube.transform.GetComponent<RobotTransferTube>();
			if (r != null)
			{
				r.SetInputAndOutput();
				break;
			}
		}
		
	}
	
	
	
	/// <summary>
	/// Skipped if ForceAwakeCode already ran. The upward ray must find the runner, because every
	/// facing branch below dereferences _myRunner.
	/// </summary>
	private void Awake()
	{
		if (!_didAwakeCode)
		{
			_didAwakeCode = true;
			RaycastHit hit = new RaycastHit();
			// The ray looks up to 100 units on the ceiling mask. Both components are read from the
			// hit object's root, not from the hit object itself.
			bool b = Physics.Raycast(transform.position, Vector3.up,out hit,100f,_ceilingCastMask);
			if (b)
			{
				_myFactory = hit.transform.root.GetComponent<AudioFactory>();
				
				_myRunner = hit.transform.root.GetComponent<ConveyorManagerRunner>();
			}
			
			
			// Facing is the first world axis within 2 degrees of _frontTransform.forward. A
			// segment turned 45 degrees matches none of the first three and falls into code 3,
			// along with -z.
			if (Vector3.Angle(_frontTransform.forward,Vector3.right) < 2f)
			{
				_faceDirection = 0;
				
				// An item already present at load is moved under the runner's direction transform
				// that matches this facing.
				if (_myItems.Count > 0)
				{
					_myItems[0].SetParent(_myRunner._eastTransform);	
				}
				_myFaceDirectionTransform = _myRunner._eastTransform;
			}
			else if (Vector3.Angle(_frontTransform.forward,-Vector3.right) < 2f)
			{
				_faceDirection = 1;
				
				if (_myItems.Count > 0)
				{
					_myItems[0].SetParent(_myRunner._westTransform);	
				}
				_myFaceDirectionTransform = _myRunner._westTransform;
			}
			else if (Vector3.Angle(_frontTransform.forward,Vector3.forward) < 2f)
			{		
				_faceDirection = 2;
				
				if (_myItems.Count > 0)
				{
					_myItems[0].SetParent(_myRunner._northTransform);	
				}	
				_myFaceDirectionTransform = _myRunner._northTransform;			
			}
			else 
			{		
				_faceDirection = 3;
				
				if (_myItems.Count > 0)
				{
					_myItems[0].SetParent(_myRunner._southTransform);	
				}		
				_myFaceDirectionTransform = _myRunner._southTransform;			
			}
			// Fills keys 1 to 239 with points one unit above the centre, offset along world z by
			// i/240. For example, frame 120 is z + 0.5. Key 240 is set separately to exactly z +
			// 1, so MoveForwardFrame accepts frames 1 through 240; any other frame throws
			// KeyNotFoundException.
			for (int i =1;i<_moveFrameCount;i++)
			{
				_frameVectorDict[i] = new Vector3(transform.position.x,transform.position.y+_boxAboveConveyorDistance,transform.position.z+i/(float)_moveFrameCount);
			}
			_frameVectorDict[_moveFrameCount] = new Vector3(transform.position.x,transform.position.y+_boxAboveConveyorDistance,transform.position.z+1f);
			
			// Tubes and arms are refreshed here, before StartFunction has searched for linked
			// segments.
			SetInputOutputSurroundingTransferTubes();
			
			if (!_playerMade)
			{
				_myMesh.RegisterMesh();
			}
			SetInputOutputSurroundingRobotArms();
			
			
		}
		
	}
	
	/// <summary>
	/// Same setup as Awake, for callers that need it before Awake has run. Whichever of the two
	/// comes first sets _didAwakeCode and is the only one that runs. This ceiling ray reaches 60
	/// units instead of 100.
	/// </summary>
	public void ForceAwakeCode()
	{
		if (!_didAwakeCode)
		{
			_didAwakeCode = true;
			RaycastHit hit = new RaycastHit();
			bool b = Physics.Raycast(transform.position, Vector3.up,out hit,60f,_ceilingCastMask);
			if (b)
			{
				_myFactory = hit.transform.root.GetComponent<AudioFactory>();
				
				_myRunner = hit.transform.root.GetComponent<ConveyorManagerRunner>();
			}
			
			
			if (Vector3.Angle(_frontTransform.forward,Vector3.right) < 2f)
			{
				_faceDirection = 0;
				
				if (_myItems.Count > 0)
				{
					_myItems[0].SetParent(_myRunner._eastTransform);	
				}
				_myFaceDirectionTransform = _myRunner._eastTransform;
			}
			else if (Vector3.Angle(_frontTransform.forward,-Vector3.right) < 2f)
			{
				_faceDirection = 1;
				
				if (_myItems.Count > 0)
				{
					_myItems[0].SetParent(_myRunner._westTransform);	
				}
				_myFaceDirectionTransform = _myRunner._westTransform;
			}
			else if (Vector3.Angle(_frontTransform.forward,Vector3.forward) < 2f)
			{		
				_faceDirection = 2;
				
				if (_myItems.Count > 0)
				{
					_myItems[0].SetParent(_myRunner._northTransform);	
				}	
				_myFaceDirectionTransform = _myRunner._northTransform;			
			}
			else 
			{		
				_faceDirection = 3;
				
				if (_myItems.Count > 0)
				{
					_myItems[0].SetParent(_myRunner._southTransform);	
				}		
				_myFaceDirectionTransform = _myRunner._southTransform;			
			}
			
			for (int i =1;i<_moveFrameCount;i++)
			{
				_frameVectorDict[i] = new Vector3(transform.position.x,transform.position.y+_boxAboveConveyorDistance,transform.position.z+i/(float)_moveFrameCount);
			}
			_frameVectorDict[_moveFrameCount] = new Vector3(transform.position.x,transform.position.y+_boxAboveConveyorDistance,transform.position.z+1f);

            SetInputOutputSurroundingTransferTubes();
			
			if (!_playerMade)
			{
				_myMesh.RegisterMesh();
			}
			
			SetInputOutputSurroundingRobotArms();
			
		}
		
	}
	
	/// <summary>
	/// Records the scheduling frame. StartFunctionDelay and the neighbour link search both compare
	/// against it.
	/// </summary>
	public virtual void StartFunctionDelayInvoke()
	{
		_invokeCallFrame = Time.frameCount;
		Invoke("StartFunctionDelay", 0.01f);
	}
	
	/// <summary>
	/// Re-invokes itself every 0.1 s until Time.frameCount has moved past the recorded frame.
	/// StartFunction therefore only runs in a later frame than the one that scheduled it.
	/// </summary>
	public virtual void StartFunctionDelay()
	{
		if (Time.frameCount > _invokeCallFrame)
		{	
			StartFunction();
		}
		else
		{
			Invoke("StartFunctionDelay", 0.1f);
		}
	}
	
	/// <summary>
	/// Links this segment, then spreads the search to its new neighbours, but only into segments
	/// whose own _invokeCallFrame equals callFrame. Segments started in the same frame therefore
	/// link as one group, each searched once thanks to _alreadSearchedForwardBackward. A segment
	/// scheduled in another frame still gets linked, but is not recursed into.
	/// </summary>
	public void FindForwardBackwardFrameID(int callFrame)
	{
		if (callFrame == _invokeCallFrame && !_alreadSearchedForwardBackward)
		{
			_alreadSearchedForwardBackward = true;
			
			FindForward();
			FindBackward();
			
			if (_forwardConveyor != null)
			{
				_forwardConveyor.FindForwardBackwardFrameID(callFrame);
			}
			
			if (_backConveyor!=null)
			{
				_backConveyor.FindForwardBackwardFrameID(callFrame);	
			}
		}
	}
		
	/// <summary>
	/// A segment that already got a parent from a neighbour's merge skips creating one. Otherwise
	/// it creates a parent, registers it with the runner and pushes it forward and then backward
	/// along the links. Both walks collect texture-scroll transforms into one list, which is handed
	/// to AddNewMeshList.
	/// </summary>
	private void StartFunction()
	{
		FindForwardBackwardFrameID(_invokeCallFrame);
		
		if (_myConveyorParent == null)
		{
			GameObject parent = (GameObject)Instantiate(_conveyorParentPrefab);
			ConveyorParent p = parent.GetComponent<ConveyorParent>();
			
			p.AddToConveyorManagerRunner(_myRunner);
			
			
			_myConveyorParent = p;
			
			List <Transform> transformList = new List<Transform>();
			transformList.Add(_myTextureScroll.transform);
			
			if (_forwardConveyor != null)
			{
				// The forward walk also decides which segment becomes the parent's _frontConveyor.
				// Without a forward link, this segment is the front.
				_forwardConveyor.SendConveyorParentForwardAndUpdateMostForwardConveyor(p,transform.GetInstanceID(),transformList);	
			}	
			else
			{
				_myConveyorParent._frontConveyor = this;
			}
			
			if (_backConveyor != null)
			{
				_backConveyor.SendConveyorParentBackward(p,transform.GetInstanceID(),transformList);
			}
			
			
			p.AddNewMeshList(transformList,transform.GetInstanceID());
		}
		if (!_playerMade)
		{
			// The mesh here comes from TrainMeshReference, while Awake used the _myMesh field.
			TrainMesh myMesh = transform.GetComponent<TrainMeshReference>()._myTrainMesh;
			
			myMesh.RegisterMesh();
		}
	}
	
	private void Start()
	{
		// The GameObject is renamed to its Transform's instance ID.
		transform.name = transform.GetInstanceID().ToString();
		
		StartFunctionDelayInvoke();
		
	}
	
	
	
	/// <summary>
	/// Follows forward links recursively and returns the first segment that has none.
	/// </summary>
	private ConveyorTrigger FindMostForwardConveyor()
	{
		if (_forwardConveyor != null)
		{
			return _forwardConveyor.FindMostForwardConveyor();
		}
		return this;
	}
	
	/// <summary>
	/// Walks forward from the starter's neighbour, giving each segment the parent send and adding
	/// its scroll transform to transformList. A segment that still holds a different parent has
	/// that parent destroyed, which merges two chains into one. The walk ends at a segment with no
	/// forward link, which becomes send's _frontConveyor. In a closed loop it ends back at the
	/// starter, which then becomes the front.
	/// </summary>
	public void SendConveyorParentForwardAndUpdateMostForwardConveyor(ConveyorParent send,int identityOfStarter, List<Transform> transformList)
	{
		if (transform.GetInstanceID() != identityOfStarter)
		{
			transformList.Add(_myTextureScroll.transform);
			if (_myConveyorParent == null)
			{
				_myConveyorParent = send;
				if (_forwardConveyor != null)
				{
					_forwardConveyor.SendConveyorParentForwardAndUpdateMostForwardConveyor(send,identityOfStarter,transformList);	
				}	
				else
				{
					_myConveyorParent._frontConveyor = this;
				}
			}
			else
			{
				if (send.transform.GetInstanceID() != _myConveyorParent.transform.GetInstanceID())
				{
					// Detaching first keeps the old parent's child objects from being destroyed
					// along with its GameObject.
					_myConveyorParent.transform.DetachChildren();
					Destroy(_myConveyorParent.transform.gameObject);
					_myConveyorParent = send;	
				}
				
				if (_forwardConveyor != null)
				{
					_forwardConveyor.SendConveyorParentForwardAndUpdateMostForwardConveyor(send,identityOfStarter,transformList);	
				}	
				else
				{
					_myConveyorParent._frontConveyor = this;
				}
			}
		}
		else
		{
			_myConveyorParent._frontConveyor = this;
		}
	}
	
	/// <summary>
	/// Backward counterpart used both for merging and for splits. It assigns send and collects
	/// scroll transforms, skipping a segment without a texture scroll, but leaves _frontConveyor to
	/// the caller.
	/// </summary>
	public void SendConveyorParentBackward(ConveyorParent send,int identityOfStarter, List<Transform> transformList)
	{
		if (transform.GetInstanceID() != identityOfStarter)
		{
			if (_myTextureScroll != null)
				transformList.Add(_myTextureScroll.transform);
			
			if (_myConveyorParent == null)
			{
				_myConveyorParent = send;
				
				if (_backConveyor != null)
				{
					_backConveyor.SendConveyorParentBackward(send,identityOfStarter,transformList);		
				}
			}
			else
			{
				if (_myConveyorParent.transform.GetInstanceID() != send.transform.GetInstanceID())
				{
					_myConveyorParent.transform.DetachChildren();
					Destroy(_myConveyorParent.transform.gameObject);
					_myConveyorParent = send;	
				}
				
				if (_backConveyor != null)
				{
					_backConveyor.SendConveyorParentBackward(send,identityOfStarter,transformList);	
				}
			}
		}
	}

	/// <summary>
	/// Spreads send forward without collecting transforms. A replaced parent is destroyed without
	/// first detaching its children.
	/// </summary>
	public void SendConveyorParentForward(ConveyorParent send,int identityOfStarter)
	{
		if (transform.GetInstanceID() != identityOfStarter)
		{
			if (_myConveyorParent == null)
			{
				_myConveyorParent = send;
				if (_forwardConveyor != null)
				{
					_forwardConveyor.SendConveyorParentForward(send,identityOfStarter);
				}	
			}
			else
			{
				if (_myConveyorParent.transform.GetInstanceID() != send.transform.GetInstanceID())
				{
					Destroy(_myConveyorParent.transform.gameObject);
					_myConveyorParent = send;	
				}
				
				if (_forwardConveyor != null)
				{
					_forwardConveyor.SendConveyorParentForward(send,identityOfStarter);
				}		
			}
		}
	}
	
	/// <summary>
	/// Backward variant that records the last segment reached, one with no back link, as send's
	/// _backConveyor. If the walk closes back on the starter, the starter is recorded instead.
	/// </summary>
	public void SendConveyorParentBackwardUpdateBackmostConveyor(ConveyorParent send,int identityOfStarter)
	{
		if (transform.GetInstanceID() != identityOfStarter)
		{
			if (_myConveyorParent == null)
			{
				_myConveyorParent = send;
				
				if (_backConveyor != null)
				{
					_backConveyor.SendConveyorParentBackwardUpdateBackmostConveyor(send,identityOfStarter);		
				}
				else
				{
					_myConveyorParent._backConveyor = this;	
				}
			}
			else
			{
				if (send.transform.GetInstanceID() != _myConveyorParent.transform.GetInstanceID() )
				{
					Destroy(_myConveyorParent.transform.gameObject);
					_myConveyorParent = send;	
				}
				
				if (_backConveyor != null)
				{
					_backConveyor.SendConveyorParentBackwardUpdateBackmostConveyor(send,identityOfStarter);	
				}
				else
				{
					_myConveyorParent._backConveyor = this;	
				}
			}
			
		}	
		else
		{
			_myConveyorParent._backConveyor = this;	
		}
	}
	
	/// <summary>
	/// Accepts a transform as sitting behind this segment when it is within about 1.14 units of
	/// _backTransform (squared distance under 1.3) and points the same way within 1 degree. For
	/// example, an offset of (1, 0, 0.5) gives 1.25 and passes, while (1, 0, 0.6) gives 1.36 and
	/// fails.
	/// </summary>
	public bool PositionAcceptedBehind(Transform inquiringT)
	{
		if ( (inquiringT.position - _backTransform.position).sqrMagnitude < 1.3f && Vector3.Angle(inquiringT.forward,_backTransform.forward) < 1f)
		{
			return true;
			
		}
		return false;
	}
	
	/// <summary>
	/// Same test against _frontTransform.
	/// </summary>
	public bool PositionAcceptedFront(Transform inquiringT)
	{
		if ((inquiringT.position -_frontTransform.position).sqrMagnitude < 1.3f && Vector3.Angle(inquiringT.forward,_frontTransform.forward) < 1f)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Takes the first collider in a 0.4-radius sphere at _frontTransform, other than this one,
	/// that matches one of two cases. It may be a segment whose back rotation is within 1 degree of
	/// this front; that becomes the forward link and gets this as its back link. Or it may be an
	/// aligned station that is not a loading station, or is the back-most refiner conveyor.
	/// Candidates are tried in the order OverlapSphere returns them.
	/// </summary>
	public void FindForward()
	{
		Collider[] colliders = Physics.OverlapSphere(_frontTransform.position,0.4f,_conveyorTriggerMask);
		
		foreach (Collider c in colliders)
		{
			if (c.transform.GetInstanceID() != transform.GetInstanceID())
			{
				ConveyorTrigger t = c.transform.GetComponent<ConveyorTrigger>();
				if (t != null && Quaternion.Angle(t._backTransform.rotation,_frontTransform.rotation) < 1f )
				{
					_forwardConveyor = t;
					_forwardConveyor._backConveyor = this;
					break;
				}
				else
				{
					ConveyorUnloadingStation loadingStation = c.transform.GetComponent<ConveyorUnloadingStation>();
					if (loadingStation != null)
					{
						if (!loadingStation._loadingStation || loadingStation._backMostRefinerConveyor)
						{
							if (Quaternion.Angle(loadingStation.transform.rotation,_frontTransform.rotation) < 1f)
							{
								_frontUnloadingStation = loadingStation;
								break;
							}
						}
						
					}
				}
				
			}
		}
	}
	
	/// <summary>
	/// Mirror of FindForward at _backTransform. Here the station must be a loading station or the
	/// front-most refiner conveyor.
	/// </summary>
	public void FindBackward()
	{
		Collider[] colliders = Physics.OverlapSphere(_backTransform.position,0.4f,_conveyorTriggerMask);
		
		foreach (Collider c in colliders)
		{
			if (c.transform.GetInstanceID() != transform.GetInstanceID())
			{
				ConveyorTrigger t = c.transform.GetComponent<ConveyorTrigger>();
				if (t != null && Quaternion.Angle(t._frontTransform.rotation,_backTransform.rotation) < 1f)
				{
					_backConveyor = t;
					_backConveyor._forwardConveyor = this;
					break;
				}
				else
				{
					ConveyorUnloadingStation loadingStation = c.transform.GetComponent<ConveyorUnloadingStation>();
					if (loadingStation != null)
					{
						if (loadingStation._loadingStation || loadingStation._frontMostRefinerConveyor)
						{
							if (Quaternion.Angle(loadingStation.transform.rotation,_backTransform.rotation) < 1f)
							{
								_backLoadingStation = loadingStation;
								break;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike FindForward, this probes half the local z scale ahead of the centre, ignores
	/// alignment and returns the first ConveyorTrigger found, or null.
	/// </summary>
	public ConveyorTrigger ConveyorInFront()
	{
		Collider[] colliders = Physics.OverlapSphere(transform.position + transform.forward*transform.localScale.z/2f,0.4f,_conveyorTriggerMask);
		
		foreach (Collider c in colliders)
		{
			if (c.transform.GetInstanceID() != transform.GetInstanceID())
			{
				ConveyorTrigger t = c.transform.GetComponent<ConveyorTrigger>();
				if (t != null)
				{
					return t;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same probe, half the local z scale behind the centre.
	/// </summary>
	public ConveyorTrigger ConveyorBehind()
	{
		Collider[] colliders = Physics.OverlapSphere(transform.position - transform.forward*transform.localScale.z/2f,0.4f,_conveyorTriggerMask);
		
		foreach (Collider c in colliders)
		{
			if (c.transform.GetInstanceID() != transform.GetInstanceID())
			{
				ConveyorTrigger t = c.transform.GetComponent<ConveyorTrigger>();
				if (t != null)
				{
					return t;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Clears _enabled here and on each following segment until it reaches one that is already
	/// disabled. That check also ends the walk in a closed loop.
	/// </summary>
	public void DisableMyTrackForward()
	{
		_enabled = false;
		if (_forwardConveyor != null && _forwardConveyor._enabled)
		{
			_forwardConveyor.DisableMyTrackForward();
		}
	}
	
	/// <summary>
	/// Backward version of the same walk.
	/// </summary>
	public void DisableMyTrackBackward()
	{
		_enabled = false;
		if (_backConveyor != null && _backConveyor._enabled)
		{
			_backConveyor.DisableMyTrackBackward();
		}
	}
	
	/// <summary>
	/// Only disables forward from this segment. Segments behind keep their state.
	/// </summary>
	public void DisableMyTrack()
	{
		DisableMyTrackForward();
	}
	
	public void EnableMyTrack()
	{
		EnableMyTrackForward();
	}
	
	/// <summary>
	/// Stops at the first following segment that is already enabled.
	/// </summary>
	public void EnableMyTrackForward()
	{
		_enabled = true;
		if (_forwardConveyor != null && !_forwardConveyor._enabled)
		{
			_forwardConveyor.EnableMyTrackForward();
		}
	}
	
	/// <summary>
	/// The default "TEST" marks the outer call, which passes this segment's instance ID, as a
	/// string, to the forward neighbour. The walk returns true on reaching that ID again and false
	/// at a segment with no forward link. For A→B→C→A, A asks B with A's ID, B asks C, C asks A,
	/// and A matches.
	/// </summary>
	public bool IsClosedLoop(string initialTransformID = "TEST")
	{
		if (_forwardConveyor == null)
		{
			return false;
		}
		
		if (initialTransformID == "TEST")
		{
			return _forwardConveyor.IsClosedLoop(transform.GetInstanceID().ToString());
		}
		
		if (transform.GetInstanceID().ToString() == initialTransformID)
		{
			return true;
		}
		
		return _forwardConveyor.IsClosedLoop(initialTransformID);
	}
	
	/// <summary>
	/// Compares the ID on the segment it is called on, so callers start it on the forward
	/// neighbour. Called on the start segment itself, it returns true at once whenever that segment
	/// has a forward link.
	/// </summary>
	public bool IsClosedLoopInt(int initialTransformID)
	{
		if (_forwardConveyor == null)
		{
			return false;
		}
		
		if (transform.GetInstanceID() == initialTransformID)
		{
			return true;
		}
		
		return _forwardConveyor.IsClosedLoopInt(initialTransformID);
	}
	
	/// <summary>
	/// Moves every direct child of this transform along forward by 0.1 × fixedDeltaTime per call,
	/// which is 0.002 units at a 0.02 s step. A child past the stop line is snapped onto it and,
	/// when a next segment exists, reparented to that segment.
	/// </summary>
	public void FixedUpdateBehavior()
	{
		Vector3 moveStep = transform.forward*Time.fixedDeltaTime*_speedBoxMove;
		
		switch (_faceDirection)
		{
		case 0:
		{
			float limitX = 0f;
			if (_forwardConveyor != null)
			{
				// Facing +x from x = 10, the line is at 11.49 with a next segment or 10.49 without
				// one.
				limitX = (transform.position + transform.forward*(_halfLength+_halfBoxLength)).x;
			}
			else
			{
				limitX = (transform.position + transform.forward*_halfLength).x;
			}
			// Both values are truncated to whole thousandths before comparing, so a child must
			// pass the limit's thousandth before it is snapped.
			int limitXMilli = (int)(limitX*1000f);
			
			foreach (Transform child in transform)
			{
				int childXMilli = (int)(child.position.x*1000f);
				if (childXMilli > limitXMilli)
				{
					child.position = new Vector3(limitX,child.position.y,child.position.z);
					if (_forwardConveyor != null)
					{
						child.SetParent(_forwardConveyor.transform);
					}
				}
				else
				{
					child.position += moveStep;
				}
			}
			break;
		}
		case 1:
		{
			// Facing -x: the line lies at lower x, so a child counts as past it when its value is
			// smaller.
			float limitX = 0f;
			if (_forwardConveyor != null)
			{
				limitX = (transform.position + transform.forward*(_halfLength+_halfBoxLength)).x;
			}
			else
			{
				limitX = (transform.position + transform.forward*_halfLength).x;
			}
			int limitXMilli = (int)(limitX*1000f);
			
			foreach (Transform child in transform)
			{
				int childXMilli = (int)(child.position.x*1000f);
				if (childXMilli < limitXMilli)
				{
					child.position = new Vector3(limitX,child.position.y,child.position.z);
					if (_forwardConveyor != null)
					{
						child.SetParent(_forwardConveyor.transform);
					}
				}
				else
				{
					child.position += moveStep;
				}
			}
			break;
		}
		case 2:
		{
			// Facing +z: the same test on z.
			float limitZ = 0f;
			if (_forwardConveyor != null)
			{
				limitZ = (transform.position + transform.forward*(_halfLength+_halfBoxLength)).z;
			}
			else
			{
				limitZ = (transform.position + transform.forward*_halfLength).z;
			}
			int limitZMilli = (int)(limitZ*1000f);
			
			foreach (Transform child in transform)
			{
				int childZMilli = (int)(child.position.z*1000f);
				if (childZMilli > limitZMilli)
				{
					child.position = new Vector3(child.position.x,child.position.y,limitZ);
					if (_forwardConveyor != null)
					{
						child.SetParent(_forwardConveyor.transform);
					}
				}
				else
				{
					child.position += moveStep;
				}
			}
			break;
		}
		case 3:
		{
			// Code 3, including any off-axis facing: the test is on z, with smaller values
			// counting as past.
			float limitZ = 0f;
			if (_forwardConveyor != null)
			{
				limitZ = (transform.position + transform.forward*(_halfLength+_halfBoxLength)).z;
			}
			else
			{
				limitZ = (transform.position + transform.forward*_halfLength).z;
			}
			int limitZMilli = (int)(limitZ*1000f);
			
			foreach (Transform child in transform)
			{
				int childZMilli = (int)(child.position.z*1000f);
				if (childZMilli < limitZMilli)
				{
					child.position = new Vector3(child.position.x,child.position.y,limitZ);
					if (_forwardConveyor != null)
					{
						child.SetParent(_forwardConveyor.transform);
					}
				}
				else
				{
					child.position += moveStep;
				}
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Places the first child at the table point for frame, which must be 1 to 240. At a chain end
	/// nothing moves, and the shared parent's _enabled is cleared instead.
	/// </summary>
	public void MoveForwardFrame(int frame)
	{
		if (transform.childCount > 0)
		{
			if (_forwardConveyor != null)
			{
				transform.GetChild(0).position = _frameVectorDict[frame];
			}
			else
			{
				_myConveyorParent._enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Hands the front item to the next segment, which reparents it by its own facing, then drops
	/// it from this list.
	/// </summary>
	public void MoveForwardFrameFinal()
	{
		if (_myItems.Count > 0 && _forwardConveyor != null)
		{
			_forwardConveyor.TakeNewItem(_myItems[0]);
			_myItems.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Collects texture-scroll transforms keyed by instance ID while walking back links. A scroll
	/// already in the dictionary ends the walk, which stops it going round a closed loop; a segment
	/// without a scroll is passed through.
	/// </summary>
	public void GatherScrollTransformsBehind(Dictionary<int,Transform> transformDict)
	{
		if (_myTextureScroll != null)
		{
			int scrollID = _myTextureScroll.transform.GetInstanceID();
			if (!transformDict.ContainsKey(scrollID))
			{
				transformDict.Add(scrollID,_myTextureScroll.transform);
				if (_backConveyor != null)
				{
					_backConveyor.GatherScrollTransformsBehind(transformDict);
				}
			}
		}
		else if (_backConveyor != null)
		{
			_backConveyor.GatherScrollTransformsBehind(transformDict);
		}
	}
	
	/// <summary>
	/// Called from OnDestroy to split the shared parent around this segment. A segment with no
	/// links just destroys its parent. Otherwise its scroll is removed from the parent's map and
	/// destroyed, the neighbours' links to it are cut, and each remaining piece gets a new parent
	/// built by a backward walk from its front segment.
	/// </summary>
	public void DeleteUpdateConveyorParents()
	{
		if (_forwardConveyor == null && _backConveyor == null)
		{
			if (_myConveyorParent != null)
			{
				Destroy(_myConveyorParent.transform.gameObject);
			}
		}
		else
		{
			if (_myTextureScroll != null)
			{
				int scrollID = _myTextureScroll.transform.GetInstanceID();
				if (_myConveyorParent != null && _myConveyorParent._transformIdToTransform.ContainsKey(scrollID))
				{
					_myConveyorParent._transformIdToTransform.Remove(scrollID);
				}
				_myTextureScroll.transform.SetParent(null);
				Destroy(_myTextureScroll.transform.gameObject);
			}
			
			// The loop test must run before the back neighbour's forward link is cut below. The
			// walk from the forward neighbour reaches the back neighbour, whose link still points
			// here, and that is what makes IsClosedLoopInt return true.
			bool closedLoop = false;
			if (_forwardConveyor != null)
			{
				closedLoop = _forwardConveyor.IsClosedLoopInt(transform.GetInstanceID());
				_forwardConveyor._backConveyor = null;
			}
			
			if (_backConveyor != null)
			{
				_backConveyor._forwardConveyor = null;
			}
			
			// In a loop, removing one segment leaves a single open chain whose front is the old
			// back neighbour, so only one new parent is needed.
			if (closedLoop)
			{
				_myConveyorParent._frontConveyor = _backConveyor;
				if (_backConveyor != null)
				{
					Dictionary<int,Transform> behindTransforms = new Dictionary<int, Transform>();
					// The forward neighbour's back link is already null, so gathering stops there
					// and covers the whole remaining chain.
					_backConveyor.GatherScrollTransformsBehind(behindTransforms);
					_myConveyorParent.RemoveFromDict(behindTransforms);
					_backConveyor._forwardConveyor = null;
					
					GameObject parent = (GameObject)Instantiate(_conveyorParentPrefab);
					ConveyorParent p = parent.GetComponent<ConveyorParent>();
					List<Transform> transformList = new List<Transform>();
					p._frontConveyor = _backConveyor;
					// Passing this segment's ID as the starter never matches a linked segment, so
					// the walk runs to the far end and replaces the old parent on each segment it
					// reaches.
					_backConveyor.SendConveyorParentBackward(p,transform.GetInstanceID(),transformList);
					p.AddNewMeshList(transformList,transform.GetInstanceID());
					// The old parent's runner can still be read here because Unity's Destroy takes
					// effect later in the frame, not during the walk.
					p.AddToConveyorManagerRunner(_myConveyorParent._myRunner);
				}
			}
			else
			{
				// In an open chain the back piece and the front piece each get a new parent.
				if (_backConveyor != null)
				{
					Dictionary<int,Transform> behindTransforms = new Dictionary<int, Transform>();
					_backConveyor.GatherScrollTransformsBehind(behindTransforms);
					_myConveyorParent.RemoveFromDict(behindTransforms);
					_backConveyor._forwardConveyor = null;
					
					GameObject parent = (GameObject)Instantiate(_conveyorParentPrefab);
					ConveyorParent p = parent.GetComponent<ConveyorParent>();
					List<Transform> transformList = new List<Transform>();
					p._frontConveyor = _backConveyor;
					_backConveyor.SendConveyorParentBackward(p,transform.GetInstanceID(),transformList);
					p.AddNewMeshList(transformList,transform.GetInstanceID());
					p.AddToConveyorManagerRunner(_myConveyorParent._myRunner);
				}
				
				if (_forwardConveyor != null)
				{
					// The front piece is rebuilt from the old parent's front segment back to the
					// forward neighbour. That neighbour's back link is cut, so gathering and the
					// backward walk both stop at it.
					Dictionary<int,Transform> frontTransforms = new Dictionary<int, Transform>();
					_forwardConveyor._backConveyor = null;
					_myConveyorParent._frontConveyor.GatherScrollTransformsBehind(frontTransforms);
					_myConveyorParent.RemoveFromDict(frontTransforms);
					
					GameObject parent = (GameObject)Instantiate(_conveyorParentPrefab);
					ConveyorParent p = parent.GetComponent<ConveyorParent>();
					List<Transform> transformList = new List<Transform>();
					p._frontConveyor = _myConveyorParent._frontConveyor;
					_myConveyorParent._frontConveyor.SendConveyorParentBackward(p,transform.GetInstanceID(),transformList);
					p.AddNewMeshList(transformList,transform.GetInstanceID());
					p.AddToConveyorManagerRunner(_myConveyorParent._myRunner);
				}
			}
		}
	}
	
	public void TakeNewItem(Transform item)
	{
		// The item goes under the runner transform that matches this segment's facing, then joins
		// the end of _myItems.
		switch (_faceDirection)
		{
		case 0:
			item.SetParent(_myRunner._eastTransform);
			break;
		case 1:
			item.SetParent(_myRunner._westTransform);
			break;
		case 2:
			item.SetParent(_myRunner._northTransform);
			break;
		case 3:
			item.SetParent(_myRunner._southTransform);
			break;
		}
		_myItems.Add(item);
	}
	
	/// <summary>
	/// Same reparenting as TakeNewItem, but the item is not added to _myItems.
	/// </summary>
	public void SetParentItem(Transform item)
	{
		switch (_faceDirection)
		{
		case 0:
			item.SetParent(_myRunner._eastTransform);
			break;
		case 1:
			item.SetParent(_myRunner._westTransform);
			break;
		case 2:
			item.SetParent(_myRunner._northTransform);
			break;
		case 3:
			item.SetParent(_myRunner._southTransform);
			break;
		}
	}
	
	/// <summary>
	/// Returns the front item without removing it. An empty list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Transform RemoveItem()
	{
		return _myItems[0];
	}
	
	/// <summary>
	/// Walks back links unparenting every item on each segment, stopping at the starter or at the
	/// chain's end.
	/// </summary>
	public void SetItemParentNullSendBack(int startID)
	{
		if (transform.GetInstanceID() != startID)
		{
			_receivingArmItem = false;
			foreach (Transform item in _myItems)
			{
				item.SetParent(null);
			}
			
			if (_backConveyor != null && _backConveyor.transform.GetInstanceID() != startID)
			{
				_backConveyor.SetItemParentNullSendBack(startID);
			}
		}
	}
	
	/// <summary>
	/// Walks back, reparenting each segment's front item to its face-direction transform. The
	/// callee's own starter check ends the walk in a loop.
	/// </summary>
	public void SetItemParentNotNullSendBack(int startID)
	{
		if (transform.GetInstanceID() != startID)
		{
			_receivingArmItem = false;
			if (_myItems.Count > 0)
			{
				_myItems[0].SetParent(_myFaceDirectionTransform);
			}
			
			if (_backConveyor != null)
			{
				_backConveyor.SetItemParentNotNullSendBack(startID);
			}
		}
	}
	
	/// <summary>
	/// Pull walk: each segment takes its back neighbour's front item, leaves it unparented, then
	/// asks that neighbour to do the same. A box-creating neighbour is served by
	/// LoadFromBoxCreator, and a chain start with a loading station by LoadFromBackLoadingStation;
	/// both end the walk. The starter is never pulled from or entered.
	/// </summary>
	public void TakeItemFromBehindSetNullParent(int startID)
	{
		if (transform.GetInstanceID() != startID)
		{
			_receivingArmItem = false;
			if (_backConveyor != null)
			{
				if (!_backConveyor._boxCreatingConveyorTrigger)
				{
					if (_backConveyor.transform.GetInstanceID() != startID)
					{
						if (_backConveyor._myItems.Count > 0)
						{
							_myItems.Add(_backConveyor._myItems[0]);
							_backConveyor._myItems.RemoveAt(0);
							_myItems[0].SetParent(null);
						}
						_backConveyor.TakeItemFromBehindSetNullParent(startID);
					}
				}
				else
				{
					LoadFromBoxCreator();
				}
			}
			else if (_backLoadingStation != null)
			{
				LoadFromBackLoadingStation();
			}
		}
	}
	
	/// <summary>
	/// Same pull walk, but each pulled item is set 0.9134 above the back neighbour's centre and
	/// parented to that neighbour's face-direction transform. The parent's front segment is also
	/// marked running, so _myConveyorParent and its _frontConveyor must be set.
	/// </summary>
	public void TakeItemFromBehindSetNormalParent(int startID)
	{
		if (transform.GetInstanceID() != startID)
		{
			_receivingArmItem = false;
			if (_backConveyor != null)
			{
				if (!_backConveyor._boxCreatingConveyorTrigger)
				{
					if (_backConveyor.transform.GetInstanceID() != startID)
					{
						if (_backConveyor._myItems.Count > 0)
						{
							_myItems.Add(_backConveyor._myItems[0]);
							_backConveyor._myItems[0].position = _backConveyor.transform.position + _aboveVector;
							_backConveyor._myItems.RemoveAt(0);
							_myItems[0].SetParent(_backConveyor._myFaceDirectionTransform);
							_myConveyorParent._frontConveyor._frontConveyorRunning = true;
						}
						_backConveyor.TakeItemFromBehindSetNormalParent(startID);
					}
				}
				else
				{
					LoadFromBoxCreator();
				}
			}
			else if (_backLoadingStation != null)
			{
				LoadFromBackLoadingStation();
			}
		}
	}
	
	/// <summary>
	/// Checks neither for a box-creating neighbour nor for the starter before pulling. In a closed
	/// loop, the segment just ahead of the starter therefore takes the starter's front item, and
	/// the walk then stops inside the starter's own check.
	/// </summary>
	public void TakeItemFromBehindSetNormalParentIncludeStartID(int startID)
	{
		if (transform.GetInstanceID() != startID)
		{
			_receivingArmItem = false;
			if (_backConveyor != null)
			{
				if (_backConveyor._myItems.Count > 0)
				{
					_myItems.Add(_backConveyor._myItems[0]);
					_backConveyor._myItems[0].position = _backConveyor.transform.position + _aboveVector;
					_backConveyor._myItems.RemoveAt(0);
					_myItems[0].SetParent(_backConveyor._myFaceDirectionTransform);
					_myConveyorParent._frontConveyor._frontConveyorRunning = true;
				}
				_backConveyor.TakeItemFromBehindSetNormalParentIncludeStartID(startID);
			}
			else if (_backLoadingStation != null)
			{
				LoadFromBackLoadingStation();
			}
		}
	}
	
	/// <summary>
	/// Entry point for a chain's front segment. With an item and no next segment, running is
	/// cleared and items are unparented here and on every segment behind. With an item and a next
	/// segment, items are pulled one step along by the walk that may also take from this segment.
	/// With no item, it pulls from behind and starts the ordinary pull walk.
	/// </summary>
	public void TakeItemFromBehindFrontConveyor()
	{
		if (_myItems.Count > 0)
		{
			_receivingArmItem = false;
			if (_forwardConveyor == null)
			{
				_frontConveyorRunning = false;
				foreach (Transform item in _myItems)
				{
					item.SetParent(null);
				}
				
				if (_backConveyor != null)
				{
					_backConveyor.SetItemParentNullSendBack(transform.GetInstanceID());
				}
			}
			else if (_backConveyor != null)
			{
				if (_backConveyor._myItems.Count > 0)
				{
					_myItems.Add(_backConveyor._myItems[0]);
					_backConveyor._myItems[0].position = _backConveyor.transform.position + _aboveVector;
					_backConveyor._myItems.RemoveAt(0);
					// Index 1 is the pulled item when this segment held exactly one item before
					// the pull.
					_myItems[1].SetParent(_backConveyor._myFaceDirectionTransform);
				}
				_backConveyor.TakeItemFromBehindSetNormalParentIncludeStartID(transform.GetInstanceID());
				_frontConveyorRunning = true;
			}
		}
		else
		{
			_receivingArmItem = false;
			if (_backConveyor != null)
			{
				if (!_backConveyor._boxCreatingConveyorTrigger)
				{
					if (_backConveyor._myItems.Count > 0)
					{
						_myItems.Add(_backConveyor._myItems[0]);
						_backConveyor._myItems[0].position = _backConveyor.transform.position + _aboveVector;
						_backConveyor._myItems.RemoveAt(0);
						
						if (_forwardConveyor == null)
						{
							_myItems[0].SetParent(_backConveyor._myFaceDirectionTransform);
							_backConveyor.TakeItemFromBehindSetNormalParent(transform.GetInstanceID());
						}
						else
						{
							_myItems[0].SetParent(_backConveyor._myFaceDirectionTransform);
							_backConveyor.TakeItemFromBehindSetNormalParent(transform.GetInstanceID());
						}
						_frontConveyorRunning = true;
					}
					else
					{
						_backConveyor.TakeItemFromBehindSetNormalParent(transform.GetInstanceID());
					}
				}
				else
				{
					LoadFromBoxCreator();
				}
			}
			else if (_backLoadingStation != null)
			{
				LoadFromBackLoadingStation();
			}
		}
	}
	
	/// <summary>
	/// Takes the station's box only when all of these hold: no box-creator handoff is pending, this
	/// segment is empty, the station is a loading station or the front-most refiner conveyor, it is
	/// neither pushing nor paused, and the next segment is absent or empty. The box joins _myItems
	/// and is parented to the station's face-direction transform, and the station's slot is
	/// cleared.
	/// </summary>
	private void LoadFromBackLoadingStation()
	{
		if (!_loadingFromBackStation)
		{
			if (_backLoadingStation._myBox != null && _myItems.Count == 0)
			{
				if (_backLoadingStation._loadingStation || _backLoadingStation._frontMostRefinerConveyor)
				{
					if (!_backLoadingStation._pushingMyBoxForward && !_backLoadingStation._clawPaused)
					{
						bool spaceAhead = false;
						if (_forwardConveyor == null)
						{
							spaceAhead = true;
						}
						else if (_forwardConveyor._myItems.Count == 0)
						{
							spaceAhead = true;
						}
						
						if (spaceAhead)
						{
							_loadBox = _backLoadingStation._myBox;
							_backLoadingStation._myBox = null;
							_myItems.Add(_loadBox.transform);
							_loadBox.transform.SetParent(_backLoadingStation._myFaceDirectionTransform);
							_myConveyorParent._frontConveyor._frontConveyorRunning = true;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Two-call handshake. The first qualifying call removes the box creator's front item from its
	/// list and parents it here, but keeps it out of _myItems and sets _loadingFromBackStation. The
	/// next call adds it to _myItems and clears the flag. While the flag is set,
	/// LoadFromBackLoadingStation does nothing, and _backConveyor must be non-null.
	/// </summary>
	private void LoadFromBoxCreator()
	{
		if (!_loadingFromBackStation)
		{
			if (_backConveyor._myItems.Count > 0 && _myItems.Count == 0)
			{
				bool spaceAhead = false;
				if (_forwardConveyor == null)
				{
					spaceAhead = true;
				}
				else if (_forwardConveyor._myItems.Count == 0)
				{
					spaceAhead = true;
				}
				
				if (spaceAhead)
				{
					_loadingFromBackStation = true;
					_loadBox = _backConveyor._myItems[0].GetComponent<Box>();
					_backConveyor._myItems.RemoveAt(0);
					_loadBox.transform.SetParent(_myFaceDirectionTransform);
				}
			}
		}
		else
		{
			_myItems.Add(_loadBox.transform);
			_loadingFromBackStation = false;
		}
	}
	
	/// <summary>
	/// The station accepts the front item when it is an unloading station or the back-most refiner
	/// conveyor, is not paused, and is either pushing its box on or has none. The item is then
	/// placed above this segment's centre, parented to the station and set as its pushed box.
	/// </summary>
	public void FrontConveyorPassBoxToUnloadingStation()
	{
		if (_myItems.Count > 0 && _frontUnloadingStation != null)
		{
			if ((!_frontUnloadingStation._loadingStation || _frontUnloadingStation._backMostRefinerConveyor) && !_frontUnloadingStation._clawPaused)
			{
				if (_frontUnloadingStation._pushingMyBoxForward || _frontUnloadingStation._myBox == null)
				{
					_myItems[0].position = transform.position + _aboveVector;
					_frontConveyorRunning = true;
					_myItems[0].SetParent(_frontUnloadingStation.transform);
					_frontUnloadingStation._myBox = _myItems[0].GetComponent<Box>();
					_frontUnloadingStation._pushingMyBoxForward = true;
					_myItems.RemoveAt(0);
				}
				else
				{
					// A refused box is unparented but stays in this segment's list.
					_myItems[0].SetParent(null);
				}
			}
			else
			{
				_myItems[0].SetParent(null);
			}
		}
	}
	
	/// <summary>
	/// With an item here, _forwardConveyor must be set. If the next segment is empty, items are
	/// pulled along from behind by the walk that includes the starter. If it is occupied, the front
	/// item is unparented. An empty segment always pulls from behind.
	/// </summary>
	public void SetItemParentIncludeStartID(int startID)
	{
		if (transform.GetInstanceID() != startID)
		{
			_receivingArmItem = false;
			if (_myItems.Count > 0)
			{
				if (_forwardConveyor._myItems.Count == 0)
				{
					if (_backConveyor != null)
					{
						if (_backConveyor._myItems.Count > 0)
						{
							_myItems.Add(_backConveyor._myItems[0]);
							_backConveyor._myItems[0].position = _backConveyor.transform.position + _aboveVector;
							_backConveyor._myItems.RemoveAt(0);
							_myItems[0].SetParent(_myFaceDirectionTransform);
						}
						_backConveyor.TakeItemFromBehindSetNormalParentIncludeStartID(startID);
					}
					else if (_backLoadingStation != null)
					{
						LoadFromBackLoadingStation();
					}
				}
				else
				{
					_myItems[0].SetParent(null);
				}
			}
			else if (_backConveyor != null)
			{
				if (_backConveyor._myItems.Count > 0)
				{
					_myItems.Add(_backConveyor._myItems[0]);
					_backConveyor._myItems[0].position = _backConveyor.transform.position + _aboveVector;
					_backConveyor._myItems.RemoveAt(0);
					_myItems[0].SetParent(_myFaceDirectionTransform);
				}
				_backConveyor.TakeItemFromBehindSetNormalParentIncludeStartID(startID);
			}
			else if (_backLoadingStation != null)
			{
				LoadFromBackLoadingStation();
			}
		}
	}
	
	/// <summary>
	/// Variant of TakeItemFromBehindFrontConveyor that parents pulled items to this segment's own
	/// face-direction transform and does not reposition them. At a chain end only the front item is
	/// unparented before the rest of the chain, and _frontConveyorRunning is left unchanged. An
	/// empty chain end pulls with the unparenting walk.
	/// </summary>
	public void TakeItemFromBehindFrontConveyorRedo()
	{
		if (_myItems.Count > 0)
		{
			_receivingArmItem = false;
			if (_forwardConveyor == null)
			{
				_myItems[0].SetParent(null);
				if (_backConveyor != null)
				{
					_backConveyor.SetItemParentNullSendBack(transform.GetInstanceID());
				}
			}
			else if (_backConveyor != null)
			{
				if (_backConveyor._myItems.Count > 0)
				{
					_myItems.Add(_backConveyor._myItems[0]);
					_backConveyor._myItems.RemoveAt(0);
					_myItems[1].SetParent(_myFaceDirectionTransform);
					_frontConveyorRunning = true;
				}
				_backConveyor.TakeItemFromBehindSetNormalParentIncludeStartID(transform.GetInstanceID());
			}
		}
		else
		{
			_receivingArmItem = false;
			if (_backConveyor != null)
			{
				if (_backConveyor._myItems.Count > 0)
				{
					_myItems.Add(_backConveyor._myItems[0]);
					_backConveyor._myItems.RemoveAt(0);
					
					if (_forwardConveyor == null)
					{
						_myItems[0].SetParent(null);
						_backConveyor.TakeItemFromBehindSetNullParent(transform.GetInstanceID());
					}
					else
					{
						_myItems[0].SetParent(_myFaceDirectionTransform);
						_backConveyor.TakeItemFromBehindSetNormalParent(transform.GetInstanceID());
					}
				}
				else
				{
					_backConveyor.TakeItemFromBehindSetNormalParent(transform.GetInstanceID());
				}
			}
			else if (_backLoadingStation != null)
			{
				LoadFromBackLoadingStation();
			}
		}
	}
	
	/// <summary>
	/// Pushes along the forward links until the walk comes back to this segment, or reaches the end
	/// of an open chain.
	/// </summary>
	public void PushBoxForward()
	{
		// A segment moves its front item only when the next segment is empty, using that segment's
		// face-direction transform. At a chain end, or with a full next segment, the item is
		// unparented and stays.
		_receivingArmItem = false;
		if (_myItems.Count > 0)
		{
			if (_forwardConveyor == null)
			{
				_myItems[0].SetParent(null);
			}
			else if (_forwardConveyor._myItems.Count == 0)
			{
				_forwardConveyor._myItems.Add(_myItems[0]);
				_myItems[0].SetParent(_forwardConveyor._myFaceDirectionTransform);
				_myItems.RemoveAt(0);
			}
			else
			{
				_myItems[0].SetParent(null);
			}
		}
		if (_forwardConveyor != null)
		{
			_forwardConveyor.PushBoxForwardSub(transform.GetInstanceID());
		}
	}
	
	/// <summary>
	/// Continuation of PushBoxForward along forward links. Reaching the starter's instance ID ends
	/// it in a closed loop.
	/// </summary>
	public void PushBoxForwardSub(int startID)
	{
		if (transform.GetInstanceID() != startID)
		{
			_receivingArmItem = false;
			if (_myItems.Count > 0)
			{
				if (_forwardConveyor == null)
				{
					_myItems[0].SetParent(null);
				}
				else if (_forwardConveyor._myItems.Count == 0)
				{
					_forwardConveyor._myItems.Add(_myItems[0]);
					_myItems[0].SetParent(_forwardConveyor._myFaceDirectionTransform);
					_myItems.RemoveAt(0);
				}
				else
				{
					_myItems[0].SetParent(null);
				}
			}
			if (_forwardConveyor != null)
			{
				_forwardConveyor.PushBoxForwardSub(startID);
			}
		}
	}
	
	/// <summary>
	/// Destroys the mesh, then handles the shared parent in one of two ways. When
	/// PlayerSelectionAndHover reports _factoryCommandingDie, it destroys the ConveyorParent
	/// component, not its GameObject, and skips relinking. Otherwise DeleteUpdateConveyorParents
	/// splits the parent. Every remaining item that carries a Box is then reset.
	/// </summary>
	private void OnDestroy()
	{
		if (_myMesh != null)
		{
			_myMesh.DestroyMe();
		}
		
		bool updateParents = true;
		PlayerSelectionAndHover selection = transform.GetComponent<PlayerSelectionAndHover>();
		if (selection != null && selection._factoryCommandingDie && _myConveyorParent != null)
		{
			updateParents = false;
			Destroy(_myConveyorParent);
		}
		
		if (updateParents)
		{
			DeleteUpdateConveyorParents();
		}
		
		if (_myItems.Count > 0)
		{
			foreach (Transform item in _myItems)
			{
				if (item != null && item.GetComponent<Box>() != null)
				{
					item.GetComponent<Box>().Reset();
				}
			}
		}
	}
}

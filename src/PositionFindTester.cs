/*
 * Drives a NavMeshAgent through a fetch sequence. After 30 frames it walks toward _bringFromTarget
 * until within 1 unit, then stops and turns in place at 90 degrees per second until facing it
 * within 1 degree. It then parents the target under _holdTransform, calls StartRotate on its
 * RotateTo0, sends the agent at _slowSpeed to a random point and makes _target2 the target. Once
 * _goingToRandomDestination is set, Update does nothing more.
 */
using UnityEngine;
using UnityEngine.AI;

public class PositionFindTester : MonoBehaviour 
{
	public GameObject _testToPosition;
	private NavMeshAgent _myAgent;
	public GameObject _bringFromTarget;
	public GameObject _target2;

	private int _loopTimes = 1000;
	private int _frameCount;
	private Vector3 _testVector = new Vector3();
	private Transform _holdingBox;
	public Transform _holdTransform;
	private bool _goingToRandomDestination;
	public Transform _randomDestinationObject;
	public Vector3 _randomPosition = new Vector3();
	public bool _goingToRandomPosition;

	NavMeshPath path;


	void Start () 
	{
		path = new NavMeshPath();
		_myAgent = GetComponent<NavMeshAgent>();
	}

	void Update () 
	{
		if (_goingToRandomDestination)
		{
		}
		else
		{
			_frameCount ++;
			if (_frameCount > 30)
			{
				// Squared distance above 1 means more than 1 unit away, with no square root taken.
				if ((_bringFromTarget.transform.position - transform.position).sqrMagnitude > 1f)
					_myAgent.SetDestination(_bringFromTarget.transform.position);
				else
				{
					_testVector = _bringFromTarget.transform.position - transform.position;
					// Zeroing y keeps the facing test horizontal, so a height difference can't
					// block the 1-degree check.
					_testVector.y = 0f;
					if (Vector3.Angle(_testVector, transform.forward) > 1f)
					{
					// Targeting its own position halts the agent while it rotates in place.
					_myAgent.SetDestination(transform.position);	
						transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * 90f);
					}
					else
					{
						_goingToRandomDestination = true;

						_bringFromTarget.transform.SetParent(_holdTransform);
						_bringFromTarget.transform.localPosition = Vector3.zero;
						_bringFromTarget.transform.GetComponent<RotateTo0>().StartRotate(1, 200f);
						RandomPositionRoll();
						_bringFromTarget = _target2;
					}
				}
			}
		}
	}

	public float _slowSpeed = 3f;

	public void RandomPositionRoll()
	{
		_myAgent.speed = _slowSpeed;

		// Each horizontal axis is offset by up to 10 times a 2 to 4 scale, for example 3 * (5, 0,
		// -2) gives an offset of (15, 0, -6).
		_randomPosition = transform.position + Random.Range(2f, 4f) * new Vector3(Random.Range(-10f, 10f), 0f, Random.Range(-10f, 10f));
		_myAgent.SetDestination(_randomPosition);

		_goingToRandomPosition = true;
	}

	public virtual bool CanGoPosition (Vector3 position)
	{
		NavMesh.CalculatePath(transform.position, position, NavMesh.AllAreas, path);
		return path.status == NavMeshPathStatus.PathComplete;
	}
} // PositionFindTester

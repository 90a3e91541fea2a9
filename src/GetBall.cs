/*
 * Steers a NavMeshAgent toward _Ball on each physics step while a downward ray hits something, and
 * tilts the first child to match the surface hit. When the ball's root comes within the avoidance
 * radius, pathing stops and the Rigidbody is launched with an impulse along the ball's forward
 * axis. A collision with the ball also stops pathing. With nothing below, the body is left to
 * physics.
 */
using UnityEngine;
using UnityEngine.AI;

public class GetBall : MonoBehaviour
{
    private NavMeshAgent _myAgent;
    public Transform _Ball;
    public LayerMask _groundMask;
    public LayerMask _creatureMask;
    public Rigidbody _myRB;
    public CapsuleCollider _myCollider;

    private float _colliderAvoidanceSize;
    private float _raycastStartingMulti;

    private bool _executePathingAI = true;

    // Start is called before the first frame update
    void Start()
    {
        _myAgent = transform.GetComponent<NavMeshAgent>();
        _myRB = transform.GetComponent<Rigidbody>();
        _myCollider = transform.GetComponent<CapsuleCollider>();

        // The overlap radius reaches 5% past the capsule radius, so bodies touching the capsule
        // are counted.
        _colliderAvoidanceSize = _myCollider.radius * 1.05f;
        _raycastStartingMulti = _myCollider.radius * 1.02f;
    }

    private void FixedUpdate()
    {
        if (_executePathingAI)
        {
            Ray newRay = new Ray(transform.position, -Vector3.up);

            NavMeshHit navHit;

            RaycastHit checkHit;
            
            if(Physics.Raycast(newRay, out checkHit))
            {
                // Kept kinematic while something is below, so the agent rather than physics moves
                // the body.
                _myRB.isKinematic = true;

                int countColliders = 0;
                bool detectTargetInArea = false;

                foreach (Collider col in Physics.OverlapSphere(transform.position, _colliderAvoidanceSize, _creatureMask))
                {
                    countColliders++;
                    // Matches only when _Ball is the root of the collider's hierarchy.
                    if (col.transform.root.GetInstanceID() == _Ball.GetInstanceID())
                    {
                        detectTargetInArea = true;
                        break;
                    }
                }

                if (detectTargetInArea)
                {
                    _executePathingAI = false;
                    _myAgent.enabled = false;
                    _myRB.isKinematic = false;
                    // The agent is disabled before the body turns dynamic so it does not fight the
                    // Rigidbody. The impulse is 10 units along the ball's forward plus 3 up.
                    _myRB.AddForce(_Ball.transform.forward * 10f + Vector3.up * 3f, ForceMode.Impulse);
                }
                else
                {
                    // More than one collider in range switches on high-quality avoidance;
                    // otherwise avoidance is off.
                    if (countColliders > 1)
                    {
                        _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
                        
                    }
                    else
                    {
                        _myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    }

                    _myAgent.SetDestination(_Ball.position);
                }

                Quaternion slopeRotation = Quaternion.FromToRotation(
                transform.GetChild(0).up, checkHit.normal) * transform.GetChild(0).rotation;

                // Eases toward the surface normal by 10 times fixedDeltaTime per step, which is
                // 0.2 of the way at a 0.02 step.
                transform.GetChild(0).rotation = Quaternion.Lerp(transform.GetChild(0).rotation, slopeRotation,
                    Time.fixedDeltaTime * 10);

                // Keeps only the x and z tilt, with the local yaw zeroed.
                transform.GetChild(0).localRotation = Quaternion.Euler(new Vector3(transform.GetChild(0).eulerAngles.x,
                    0, transform.GetChild(0).eulerAngles.z));
            }
            else
            {
                // Nothing below, so the body falls under physics.
                _myRB.isKinematic = false;
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log(collision.collider.name);
        if (collision.transform.root.GetInstanceID() == _Ball.GetInstanceID())
        {
            Debug.Log("collided target");
            _myAgent.enabled = false;
            _executePathingAI = false;
        }
    }

    private void OnColliderEnter(Collider col)
    {
        Debug.Log(col.name);
        if (col.transform.root.GetInstanceID() == _Ball.GetInstanceID())
        {
            Debug.Log("collided target");
            _myAgent.enabled = false;
            _executePathingAI = false;
        }
    }
}

// Stands in for the Unity engine: navigation. There is no navigation mesh: the whole world is
// walkable, a path is the straight line from start to end, and a NavMeshAgent moves straight
// toward its destination at its speed.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1
    }

    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        HighQualityObstacleAvoidance = 4
    }

    public struct NavMeshHit
    {
        internal Vector3 m_Position;

        public Vector3 position
        {
            get { return m_Position; }
        }
    }

    // There are no off-mesh links, so an agent is never on one.
    public struct OffMeshLinkData
    {
        public Vector3 endPos
        {
            get { return Vector3.zero; }
        }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        internal NavMeshPathStatus m_Status;

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        public NavMeshPathStatus status
        {
            get { return m_Status; }
        }

        // The straight path: its corners are the start and the end.
        internal void SetStraight(Vector3 start, Vector3 end)
        {
            m_Corners = new Vector3[] { start, end };
            m_Status = NavMeshPathStatus.PathComplete;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.SetStraight(sourcePosition, targetPosition);
            Vector3 blocked;
            if (NavMeshObstacle.Blocks(sourcePosition, targetPosition, out blocked))
            {
                path.m_Corners = new Vector3[] { sourcePosition, blocked };
                path.m_Status = NavMeshPathStatus.PathPartial;
            }
            return true;
        }

        // The line reaches the target unless an obstacle carves it.
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit();
            hit.m_Position = targetPosition;
            Vector3 blocked;
            if (NavMeshObstacle.Blocks(sourcePosition, targetPosition, out blocked))
            {
                hit.m_Position = blocked;
                return true;
            }
            return false;
        }
    }

    // An enabled obstacle carves the walkable world: the solid colliders of its object block a path.
    public sealed class NavMeshObstacle : Behaviour
    {
        private static readonly List<NavMeshObstacle> s_Obstacles = new List<NavMeshObstacle>();

        internal override void OnEngineAdded()
        {
            s_Obstacles.Add(this);
        }

        internal override void OnEngineRemoved()
        {
            s_Obstacles.Remove(this);
        }

        // Where the straight segment first enters an obstacle, if it does.
        internal static bool Blocks(Vector3 source, Vector3 target, out Vector3 entry)
        {
            entry = target;
            Vector3 delta = target - source;
            float length = delta.magnitude;
            if (length < 1E-06f)
            {
                return false;
            }
            Vector3 direction = delta / length;
            float nearest = length;
            bool found = false;
            foreach (NavMeshObstacle obstacle in s_Obstacles)
            {
                if (obstacle.m_GameObject.IsAsset || !obstacle.isActiveAndEnabled)
                {
                    continue;
                }
                foreach (Collider c in obstacle.GetComponents<Collider>())
                {
                    WorldBox box;
                    float distance;
                    Vector3 normal;
                    if (!c.isTrigger && c.IsLive && c.GetWorldBox(out box) && box.Cast(source, direction, 0f, out distance, out normal) && distance <= nearest)
                    {
                        nearest = distance;
                        found = true;
                    }
                }
            }
            if (found)
            {
                entry = source + direction * nearest;
            }
            return found;
        }
    }

    public sealed class OffMeshLink : Behaviour
    {
    }

    public sealed class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> s_Agents = new List<NavMeshAgent>();

        private int m_AgentTypeID;
        private float m_AngularSpeed = 120f;
        private int m_AreaMask = NavMesh.AllAreas;
        private bool m_AutoTraverseOffMeshLink = true;
        private int m_AvoidancePriority = 50;
        private ObstacleAvoidanceType m_ObstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        private float m_Speed = 3.5f;
        private bool m_UpdatePosition = true;
        private bool m_UpdateRotation = true;
        private bool m_IsStopped;
        private bool m_HasPath;
        private Vector3 m_Destination;
        private Vector3 m_Velocity;
        // The agent's own position while it does not drive the transform (updatePosition off).
        private Vector3 m_Position;

        internal override void OnEngineAdded()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
            s_Agents.Add(this);
        }

        internal override void OnEngineRemoved()
        {
            s_Agents.Remove(this);
        }

        public int agentTypeID
        {
            set { m_AgentTypeID = value; }
        }

        public float angularSpeed
        {
            set { m_AngularSpeed = value; }
        }

        public int areaMask
        {
            get { return m_AreaMask; }
        }

        public bool autoTraverseOffMeshLink
        {
            set { m_AutoTraverseOffMeshLink = value; }
        }

        public int avoidancePriority
        {
            set { m_AvoidancePriority = value; }
        }

        public OffMeshLinkData currentOffMeshLinkData
        {
            get { return new OffMeshLinkData(); }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_HasPath || m_IsStopped)
                {
                    return Vector3.zero;
                }
                return (m_Destination - Position).normalized * m_Speed;
            }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public bool isOnOffMeshLink
        {
            get { return false; }
        }

        public bool isStopped
        {
            set { m_IsStopped = value; }
        }

        public ObstacleAvoidanceType obstacleAvoidanceType
        {
            get { return m_ObstacleAvoidanceType; }
            set { m_ObstacleAvoidanceType = value; }
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath current = new NavMeshPath();
                if (m_HasPath)
                {
                    current.SetStraight(Position, m_Destination);
                }
                return current;
            }
        }

        public float remainingDistance
        {
            get { return m_HasPath ? Vector3.Distance(Position, m_Destination) : 0f; }
        }

        public float speed
        {
            set { m_Speed = value; }
        }

        // Turned off, the agent moves on its own and leaves the transform; turned on, the
        // transform is put where the agent is.
        public bool updatePosition
        {
            get { return m_UpdatePosition; }
            set
            {
                if (value == m_UpdatePosition)
                {
                    return;
                }
                if (value)
                {
                    transform.position = m_Position;
                }
                else
                {
                    m_Position = transform.position;
                }
                m_UpdatePosition = value;
            }
        }

        public bool updateRotation
        {
            set { m_UpdateRotation = value; }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
        }

        private Vector3 Position
        {
            get { return m_UpdatePosition ? transform.position : m_Position; }
            set
            {
                m_Position = value;
                if (m_UpdatePosition)
                {
                    transform.position = value;
                }
            }
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(Position, targetPosition, m_AreaMask, path);
        }

        public void CompleteOffMeshLink()
        {
        }

        public void Move(Vector3 offset)
        {
            Position = Position + offset;
        }

        // As in Unity, a new path sets a stopped agent going again.
        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasPath = true;
            m_IsStopped = false;
            return true;
        }

        // The agent heads straight for the path's last corner.
        public bool SetPath(NavMeshPath path)
        {
            if (path.m_Corners.Length == 0)
            {
                return false;
            }
            return SetDestination(path.m_Corners[path.m_Corners.Length - 1]);
        }

        // Puts the agent and its transform at a position; its path is dropped.
        public bool Warp(Vector3 newPosition)
        {
            m_Position = newPosition;
            transform.position = newPosition;
            m_HasPath = false;
            m_Velocity = Vector3.zero;
            return true;
        }

        // Called by the loop once a frame after Update: every enabled agent on an active object
        // that has a path and is not stopped moves toward its destination at its speed, and
        // faces the way it moves (level) when updateRotation is on.
        internal static void Internal_UpdateAll(float deltaTime)
        {
            foreach (NavMeshAgent agent in s_Agents.ToArray())
            {
                if (!agent.m_GameObject.IsAsset && agent.isActiveAndEnabled)
                {
                    agent.Step(deltaTime);
                }
            }
        }

        private void Step(float deltaTime)
        {
            m_Velocity = Vector3.zero;
            if (!m_HasPath || m_IsStopped || deltaTime <= 0f)
            {
                return;
            }
            Vector3 start = Position;
            Vector3 next = Vector3.MoveTowards(start, m_Destination, m_Speed * deltaTime);
            m_Velocity = (next - start) / deltaTime;
            Position = next;
            Vector3 level = new Vector3(m_Velocity.x, 0f, m_Velocity.z);
            if (m_UpdateRotation && level.sqrMagnitude > 1E-10f)
            {
                transform.rotation = Quaternion.LookRotation(level);
            }
        }
    }
}

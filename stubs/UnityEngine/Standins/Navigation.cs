// Part of the stand-in for Unity's navigation, written from the game's callers: there is no navmesh, the whole world
// is walkable, a path is the straight line to the destination, and an agent walks it at its speed each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> s_agents = new List<NavMeshAgent>();

        Vector3 m_destination;
        bool m_destinationSet;
        bool m_hasPath;
        bool m_stopped;

        public NavMeshAgent() { s_agents.Add(this); }

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public int walkableMask { get; set; } = -1;
        public Vector3 velocity { get; set; }

        public Vector3 destination
        {
            get { return m_destinationSet ? m_destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool hasPath { get { return m_hasPath; } }
        public bool pathPending { get { return false; } }
        public bool isPathStale { get { return false; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public Vector3 nextPosition { get { return transform.position; } set { } }
        public Vector3 steeringTarget { get { return m_hasPath ? m_destination : transform.position; } }

        public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!m_hasPath || m_stopped) return Vector3.zero;
                Vector3 d = m_destination - transform.position;
                return d.sqrMagnitude > 0f ? d.normalized * speed : Vector3.zero;
            }
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (m_hasPath) p.m_corners = new[] { transform.position, m_destination };
                return p;
            }
            set { SetPath(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_destinationSet = true;
            m_hasPath = true;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.m_corners.Length == 0) return false;
            return SetDestination(path.m_corners[path.m_corners.Length - 1]);
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(transform.position, targetPosition, walkableMask, path);
        }

        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            return NavMesh.Raycast(transform.position, targetPosition, out hit, walkableMask);
        }

        public void ResetPath()
        {
            m_hasPath = false;
            velocity = Vector3.zero;
        }

        public void Stop() { Stop(false); }

        public void Stop(bool stopUpdates)
        {
            m_stopped = true;
            velocity = Vector3.zero;
        }

        public void Resume() { m_stopped = false; }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        // Called by the engine once a frame, after Update: every active agent walks toward its destination.
        internal static void TickAll(float deltaTime)
        {
            s_agents.RemoveAll(a => !a);
            foreach (NavMeshAgent agent in s_agents.ToArray())
                if (agent && agent.gameObject.m_inScene && agent.isActiveAndEnabled) agent.Tick(deltaTime);
        }

        void Tick(float deltaTime)
        {
            if (!m_hasPath || m_stopped)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = m_destination - position;
            float distance = toTarget.magnitude;
            float left = distance - stoppingDistance;
            if (left <= 0f)
            {
                ResetPath();
                return;
            }
            Vector3 direction = toTarget / distance;
            float step = Mathf.Max(0f, speed) * deltaTime;
            bool arrives = step >= left - 1e-4f;
            if (updatePosition) transform.position = arrives ? m_destination - direction * stoppingDistance : position + direction * step;
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * deltaTime);
            if (arrives) ResetPath();
            else velocity = direction * speed;
        }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = 1, hit = true };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        // Nothing on the way: the ray reaches its target.
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.zero, distance = Vector3.Distance(sourcePosition, targetPosition), mask = 1, hit = false };
            return false;
        }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_corners = new Vector3[0];

        public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public void ClearCorners()
        {
            m_corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }
}

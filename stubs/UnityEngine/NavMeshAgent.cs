// Stand-in for the Unity engine's NavMeshAgent: keeps the destination it is given; there is no navigation mesh, so it does not move the agent.
using System;

namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		Vector3 m_destination;
		bool m_hasPath;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool hasPath { get { return m_hasPath; } }

		public Vector3 destination { get { return m_hasPath ? m_destination : transform.position; } set { SetDestination(value); } }
		public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			m_destination = target;
			m_hasPath = true;
			return true;
		}

		public void ResetPath() { m_hasPath = false; }
	}
}

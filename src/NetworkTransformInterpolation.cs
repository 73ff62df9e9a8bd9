using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the received transforms back interpolationBackTime ms late, by their network time: the
/// object is placed between the two states around that moment (position lerp, rotation slerp),
/// at the newest state once playback passes it, and at the oldest before it. While stopped it
/// neither takes states nor moves the object.
/// </summary>
public class NetworkTransformInterpolation : MonoBehaviour
{
	public double interpolationBackTime = 100.0;

	private const int MaxStates = 20;

	// Newest first.
	private List<NetworkTransform> m_States = new List<NetworkTransform>();
	private bool m_Running = true;

	public void StartReceiving()
	{
		m_Running = true;
	}

	public void StopReceiving()
	{
		m_Running = false;
	}

	public void ClearWaypoints()
	{
		m_States.Clear();
	}

	public void ReceivedTransform(NetworkTransform nt)
	{
		if (!m_Running)
		{
			return;
		}
		int i = 0;
		while (i < m_States.Count && m_States[i].TimeStamp > nt.TimeStamp)
		{
			i++;
		}
		m_States.Insert(i, nt);
		if (m_States.Count > MaxStates)
		{
			m_States.RemoveAt(m_States.Count - 1);
		}
	}

	void Update()
	{
		if (!m_Running || m_States.Count == 0)
		{
			return;
		}
		double renderTime = NetworkTransform.Now - interpolationBackTime;
		NetworkTransform newer = m_States[0];
		if (renderTime >= newer.TimeStamp)
		{
			Place(newer.Position, newer.Rotation);
			return;
		}
		for (int i = 1; i < m_States.Count; i++)
		{
			NetworkTransform older = m_States[i];
			if (older.TimeStamp <= renderTime)
			{
				double span = newer.TimeStamp - older.TimeStamp;
				float t = span > 0.0 ? (float)((renderTime - older.TimeStamp) / span) : 1f;
				Place(Vector3.Lerp(older.Position, newer.Position, t), Quaternion.Slerp(older.Rotation, newer.Rotation, t));
				return;
			}
			newer = older;
		}
		Place(newer.Position, newer.Rotation);
	}

	private void Place(Vector3 position, Quaternion rotation)
	{
		transform.position = position;
		transform.rotation = rotation;
	}
}

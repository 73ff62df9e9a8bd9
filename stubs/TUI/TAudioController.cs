// Stand-in for the in-house audio component TAudioController: keeps which named sounds play on its object (state only, no sound).
using System;
using System.Collections.Generic;
using UnityEngine;

public class TAudioController : MonoBehaviour
{
	public bool useAuidoEvent;
	List<string> m_playing = new List<string>();

	public IList<string> Playing
	{
		get { return m_playing.AsReadOnly(); }
	}

	public void PlayAudio(string audioName)
	{
		if (!m_playing.Contains(audioName))
			m_playing.Add(audioName);
	}

	public void StopAudio(string audioName)
	{
		m_playing.Remove(audioName);
	}

	public bool IsPlaying(string audioName)
	{
		return m_playing.Contains(audioName);
	}
}

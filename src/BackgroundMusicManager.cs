using UnityEngine;

/// <summary>
/// Plays the menus' background music on one object that survives scene loads; asking for the
/// track that already plays changes nothing.
/// </summary>
public class BackgroundMusicManager
{
	public enum enBackgroundMusicType
	{
		BMType_Cartoon,
		BMType_Shop,
	}

	private static BackgroundMusicManager m_instance = null;
	private AudioSource m_source = null;
	private enBackgroundMusicType m_current;

	public static BackgroundMusicManager Instance()
	{
		if (m_instance == null)
		{
			m_instance = new BackgroundMusicManager();
		}
		return m_instance;
	}

	public void PlayBackgroundMusic(enBackgroundMusicType type)
	{
		if (m_source == null)
		{
			GameObject go = new GameObject("BackgroundMusic");
			Object.DontDestroyOnLoad(go);
			m_source = go.AddComponent<AudioSource>();
			m_source.loop = true;
		}
		if (m_source.isPlaying && m_current == type)
		{
			return;
		}
		m_current = type;
		m_source.clip = Resources.Load("Audio/" + type.ToString(), typeof(AudioClip)) as AudioClip;
		m_source.Play();
	}
}

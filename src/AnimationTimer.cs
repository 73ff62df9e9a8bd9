using UnityEngine;

/// <summary>
/// Times an effect's animation: m_Time seconds after the object is enabled AnimationEndEvent runs,
/// and again every m_Time seconds while the object stays enabled.
/// </summary>
public class AnimationTimer : MonoBehaviour
{
	public float m_Time = 3.0f;
	public System.Action AnimationEndEvent;

	float m_fElapsed = 0f;

	void OnEnable()
	{
		m_fElapsed = 0f;
	}

	void Update()
	{
		m_fElapsed += Time.deltaTime;
		if (m_fElapsed >= m_Time)
		{
			m_fElapsed = 0f;
			if (AnimationEndEvent != null)
			{
				AnimationEndEvent();
			}
		}
	}
}

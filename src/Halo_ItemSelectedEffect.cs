using UnityEngine;

/// <summary>
/// Highlight on the selected shop cell: while shown, its sprite's alpha breathes between
/// m_minAlpha and 1 once per m_period seconds.
/// </summary>
public class Halo_ItemSelectedEffect : MonoBehaviour
{
	public UISprite m_sprite;
	public float m_period = 1.0f;
	public float m_minAlpha = 0.4f;

	private float m_time;

	void OnEnable()
	{
		m_time = 0.0f;
	}

	void Update()
	{
		if (m_sprite == null || m_period <= 0.0f)
		{
			return;
		}
		m_time += Time.deltaTime;
		float wave = 0.5f + 0.5f * Mathf.Cos(m_time * 2.0f * Mathf.PI / m_period);
		m_sprite.alpha = Mathf.Lerp(m_minAlpha, 1.0f, wave);
	}
}

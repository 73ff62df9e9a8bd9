using UnityEngine;

/// <summary>
/// Bomb mode guide shown over the HUD at the start of a bomb battle; a tap or the end of its
/// show time closes it.
/// </summary>
public class BombGuidePanel : CommonModule_PopPanel
{
	public float m_showTime = 5.0f;

	private float m_fCloseTime = -1.0f;

	public override void Open()
	{
		base.Open();
		m_fCloseTime = Time.time + m_showTime;
	}

	public override void Close()
	{
		m_fCloseTime = -1.0f;
		base.Close();
	}

	void Update()
	{
		if (m_fCloseTime > 0f && Time.time >= m_fCloseTime)
		{
			Close();
		}
	}

	void OnClick()
	{
		Close();
	}
}

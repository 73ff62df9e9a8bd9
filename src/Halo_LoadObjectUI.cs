using UnityEngine;

/// <summary>
/// The loading spinner of the TUI screens: ShowLoadImage shows or hides the image (this object
/// when no image is set), which turns while shown.
/// </summary>
public class Halo_LoadObjectUI : MonoBehaviour
{
	public GameObject m_loadImage;
	public float m_degreesPerSecond = 360.0f;

	public void ShowLoadImage(bool bShow)
	{
		(m_loadImage != null ? m_loadImage : gameObject).SetActive(bShow);
	}

	void Update()
	{
		if (m_loadImage != null && m_loadImage.activeSelf)
		{
			m_loadImage.transform.Rotate(0.0f, 0.0f, -m_degreesPerSecond * Time.deltaTime);
		}
	}
}

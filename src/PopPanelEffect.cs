/*
 * Animates a popup background. Every frame the inner and outer sprites spin in opposite directions
 * at 90 degrees per second. Each time the object is enabled, every star starts a looping scale
 * from 0.05 to 1 and fade from 1 to 0.05.
 */
using UnityEngine;

public class PopPanelEffect : MonoBehaviour 
{
	public UISprite	m_bgInsideImage;
	public UISprite m_bgOutsideImage;

	public GameObject[] m_starGameObject;

	void Update () 
	{
		SetRotate(m_bgInsideImage, true);
		SetRotate(m_bgOutsideImage, false);
	}

	void SetRotate(UISprite image, bool positive)
	{
		Vector3 eulerAngle = image.transform.eulerAngles;
		eulerAngle.z -= 90f * (positive ? Time.deltaTime : -Time.deltaTime);
		image.transform.transform.eulerAngles = eulerAngle;
	}

	void OnEnable()
	{
		StartStarAnim();
	}

	void StartStarAnim()
	{
		for ( int i = 0; i < m_starGameObject.Length; ++i )
		{
			// A single random duration drives both tweens of a star, so its scale and fade stay in
			// step while different stars drift apart.
			float duration = UnityEngine.Random.Range(0.7f, 1f);
			TweenAnimationManager.Scale(m_starGameObject[i], duration , 0.05f, 1f, UITweener.Style.Loop);
			TweenAnimationManager.Alpha(m_starGameObject[i], duration, 1f, 0.05f, UITweener.Style.Loop);
		}
	}

	void StopStarAnim()
	{
		for ( int i = 0; i < m_starGameObject.Length; ++i )
		{
			TweenAnimationManager.StopAll(m_starGameObject[i]);
		}
	}
}

using UnityEngine;
using BrariVex;

/// <summary>
/// Battle camera base: follows a target, keeps a "virtual player" that carries the heading the
/// local player turns to, and a red screen-blood level that damage raises and time fades.
/// </summary>
public abstract class BaseCameraScript : MonoBehaviour
{
	protected Transform m_Target;
	protected Transform m_VirtualPlayer;
	// 0 is clear, 1 is full red; it fades by half a unit per second.
	protected float m_fScreenBlood = 0f;

	public Transform Target
	{
		get { return m_Target; }
	}

	public float ScreenBlood
	{
		get { return m_fScreenBlood; }
	}

	protected virtual void Awake()
	{
		m_VirtualPlayer = new GameObject("VirtualPlayer").transform;
	}

	public virtual void Init()
	{
		m_fScreenBlood = 0f;
	}

	public virtual void SetTarget(Transform target)
	{
		m_Target = target;
	}

	public Transform GetVirtualPlayer()
	{
		return m_VirtualPlayer;
	}

	public abstract CameraType GetCameraType();

	public abstract float GetCameraPitch();

	public abstract void ZoomOut(float deltaTime);

	public void ShowScreenBlood()
	{
		m_fScreenBlood = 1f;
	}

	/// <summary>
	/// Raises the level by a hundredth per point, e.g. 25 adds a quarter.
	/// </summary>
	public void CreateScreenBlood(float damage)
	{
		m_fScreenBlood = Mathf.Clamp01(m_fScreenBlood + damage / 100f);
	}

	protected void UpdateScreenBlood(float deltaTime)
	{
		m_fScreenBlood = Mathf.Max(0f, m_fScreenBlood - 0.5f * deltaTime);
	}
}

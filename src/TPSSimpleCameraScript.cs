using UnityEngine;
using BrariVex;

/// <summary>
/// Over-the-shoulder camera on "Main Camera". Drag input (CameraRotation, degrees) turns it; it sits
/// behind and above the target at the distance and field of view of its FOV type. Shots narrow the
/// view a little and ZoomOut widens it back; hits shake it.
/// </summary>
public class TPSSimpleCameraScript : BaseCameraScript
{
	public enum enTPSCameraFOVType
	{
		NormalFOVType = 0,
		SniperFOVType,
		DeadFOVType,
	}

	public float m_fHeight = 1.8f;
	public float m_fSideOffset = 0.6f;
	public float m_fNormalDistance = 4.0f;
	public float m_fDeadDistance = 8.0f;
	public float m_fMinPitch = -40f;
	public float m_fMaxPitch = 60f;
	// Each shot narrows the view by this many degrees, down to 90% of the type's view.
	public float m_fFireZoomStep = 1.0f;
	public float m_fZoomOutSpeed = 10.0f;

	Camera m_Camera;
	float m_fAngleH = 0f;
	float m_fAngleV = 10f;
	bool m_bAngleHForced = false;
	float m_fNormalFOV = 60f;
	float m_fFOV = 60f;
	enTPSCameraFOVType m_FOVType = enTPSCameraFOVType.NormalFOVType;

	public Vector2 CameraRotation { get; set; }

	public override CameraType GetCameraType()
	{
		return CameraType.TPSCamera;
	}

	public override void Init()
	{
		base.Init();
		m_Camera = GetComponent<Camera>();
		m_fNormalFOV = m_Camera.fieldOfView;
		CameraRotation = Vector2.zero;
		SetFOVType(enTPSCameraFOVType.NormalFOVType);
	}

	/// <summary>
	/// Starts behind the target, facing where it faces.
	/// </summary>
	public override void SetTarget(Transform target)
	{
		base.SetTarget(target);
		m_fAngleH = target.rotation.eulerAngles.y;
		UpdateTransform();
	}

	public void SetFOVType(enTPSCameraFOVType type)
	{
		m_FOVType = type;
		m_fFOV = GetTypeFOV();
	}

	float GetTypeFOV()
	{
		return m_FOVType == enTPSCameraFOVType.SniperFOVType ? m_fNormalFOV / 3f : m_fNormalFOV;
	}

	public void FireZoom()
	{
		m_fFOV = Mathf.Max(m_fFOV - m_fFireZoomStep, GetTypeFOV() * 0.9f);
	}

	public override void ZoomOut(float deltaTime)
	{
		m_fFOV = Mathf.Min(m_fFOV + m_fZoomOutSpeed * deltaTime, GetTypeFOV());
	}

	/// <summary>
	/// With force the heading is set to angle and drag input is ignored for this frame; calling
	/// it every frame holds the heading. Without force nothing is set.
	/// </summary>
	public void ForceSetAngleH(bool force, float angle)
	{
		m_bAngleHForced = force;
		if (force)
		{
			m_fAngleH = angle;
		}
	}

	public override float GetCameraPitch()
	{
		return m_fAngleV;
	}

	public float GetCameraDistanceFromPlayerXZ()
	{
		if (m_Target == null)
		{
			return 0f;
		}
		Vector3 d = transform.position - m_Target.position;
		return new Vector2(d.x, d.z).magnitude;
	}

	public void HittedRotate()
	{
		m_fAngleH += Random.Range(-2f, 2f);
		m_fAngleV = Mathf.Clamp(m_fAngleV - Random.Range(1f, 3f), m_fMinPitch, m_fMaxPitch);
	}

	public void ExplodeRotate()
	{
		m_fAngleH += Random.Range(-6f, 6f);
		m_fAngleV = Mathf.Clamp(m_fAngleV - Random.Range(4f, 8f), m_fMinPitch, m_fMaxPitch);
	}

	void LateUpdate()
	{
		if (!m_bAngleHForced)
		{
			m_fAngleH += CameraRotation.x;
		}
		m_fAngleV = Mathf.Clamp(m_fAngleV - CameraRotation.y, m_fMinPitch, m_fMaxPitch);
		CameraRotation = Vector2.zero;
		m_bAngleHForced = false;

		UpdateScreenBlood(Time.deltaTime);
		UpdateTransform();
	}

	void UpdateTransform()
	{
		if (m_Target == null)
		{
			return;
		}
		m_fAngleH = Mathf.Repeat(m_fAngleH, 360f);
		m_VirtualPlayer.position = m_Target.position;
		m_VirtualPlayer.rotation = Quaternion.Euler(0f, m_fAngleH, 0f);

		float distance = m_FOVType == enTPSCameraFOVType.DeadFOVType ? m_fDeadDistance : m_fNormalDistance;
		Quaternion rot = Quaternion.Euler(m_fAngleV, m_fAngleH, 0f);
		transform.position = m_Target.position + Vector3.up * m_fHeight + rot * new Vector3(m_fSideOffset, 0f, -distance);
		transform.rotation = rot;
		if (m_Camera != null)
		{
			m_Camera.fieldOfView = m_fFOV;
		}
	}
}

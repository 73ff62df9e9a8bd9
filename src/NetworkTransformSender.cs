using UnityEngine;

/// <summary>
/// Sends its object's transform to the room through GameSetup while started, at most sendingRate
/// times a second: when it moved or turned beyond accuracy since the last send, or when
/// SetPlayerDataChanged(true) asked for one (the aim data goes with the player's transform).
/// A skill object (SetSkillObj) sends through SendTransformOfItem instead of SendTransform.
/// </summary>
public class NetworkTransformSender : MonoBehaviour
{
	public float sendingRate = 10f;
	public float accuracy = 0.02f;

	private bool m_Sending = false;
	private bool m_IsSkillObj = false;
	private bool m_DataChanged = false;
	private float m_Timer = 0f;
	private NetworkTransform m_LastState = null;

	public void StartSendTransform()
	{
		m_Sending = true;
		m_DataChanged = true;
		m_Timer = 1f / sendingRate;
	}

	public void StopSendTransform()
	{
		m_Sending = false;
	}

	public void SetPlayerDataChanged(bool changed)
	{
		m_DataChanged = changed;
	}

	public void SetSkillObj()
	{
		m_IsSkillObj = true;
	}

	void Update()
	{
		if (!m_Sending || GameSetup.Instance == null)
		{
			return;
		}
		m_Timer += Time.deltaTime;
		if (m_Timer < 1f / sendingRate)
		{
			return;
		}
		m_Timer = 0f;

		NetworkTransform nt = NetworkTransform.FromTransform(transform);
		if (m_DataChanged || m_LastState == null || nt.IsDifferent(m_LastState, accuracy))
		{
			if (m_IsSkillObj)
			{
				GameSetup.Instance.SendTransformOfItem(nt, -1);
			}
			else
			{
				GameSetup.Instance.SendTransform(nt, -1);
			}
			m_LastState = nt;
			m_DataChanged = false;
		}
	}
}

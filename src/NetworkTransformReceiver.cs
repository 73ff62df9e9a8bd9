using UnityEngine;

/// <summary>
/// Takes the transforms that GameSetup receives for its object while receiving is on: they go to
/// the object's NetworkTransformInterpolation, or straight onto the transform without one.
/// </summary>
public class NetworkTransformReceiver : MonoBehaviour
{
	private bool m_Receive = true;
	private NetworkTransformInterpolation m_Interpolation = null;

	public void SetReceive(bool receive)
	{
		m_Receive = receive;
	}

	public void ReceiveTransform(NetworkTransform nt)
	{
		if (!m_Receive)
		{
			return;
		}
		if (m_Interpolation == null)
		{
			m_Interpolation = GetComponent<NetworkTransformInterpolation>();
		}
		if (m_Interpolation != null)
		{
			m_Interpolation.ReceivedTransform(nt);
		}
		else
		{
			transform.position = nt.Position;
			transform.rotation = nt.Rotation;
		}
	}
}

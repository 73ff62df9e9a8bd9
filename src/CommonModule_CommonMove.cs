/*
 * Rotates a registered avatar object around the world Y axis in response to control drag events,
 * scaled by a configured speed, unless rotation is switched off.
 */
using UnityEngine;

public class CommonModule_CommonMove : MonoBehaviour
{
	
	private GameObject m_avatarObj;
	
	private float m_rotateSpeed;
	
	private bool m_allowRotate = true;
	
	public void Initialize(GameObject go, float speed)
	{
		this.m_avatarObj = go;
		this.m_rotateSpeed = speed;
	}
	
	public void SetRotateState(bool rotate)
	{
		this.m_allowRotate = rotate;
	}
	
	private void RotateAvatar(TUIControl control, int eventType, float wparam, float lparam, object data)
	{
		// Only event type 2 rotates, and wparam sets the angle (speed times wparam degrees).
		// Inactive or missing avatars are ignored.
		if (eventType == 2 && this.m_avatarObj != null && this.m_allowRotate && this.m_avatarObj.gameObject.activeInHierarchy)
		{
			this.m_avatarObj.transform.Rotate(0f, this.m_rotateSpeed * wparam, 0f, Space.World);
		}
	}
}

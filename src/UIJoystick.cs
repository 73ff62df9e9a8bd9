using UnityEngine;

/// <summary>
/// The HUD's move stick on an NGUI widget: a press and its release, and each drag as the stick's
/// offset from where it was pressed, clamped to the stick's radius.
/// </summary>
public class UIJoystick : MonoBehaviour
{
	public delegate void BoolDelegate(bool isPressed);
	public delegate void VectorDelegate(Vector2 position);

	public BoolDelegate onPress;
	public VectorDelegate onDrag;
	public float radius = 60f;

	private Vector2 m_pressPosition;

	void OnPress(bool isPressed)
	{
		m_pressPosition = Input.mousePosition;
		if (onPress != null)
		{
			onPress(isPressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		Vector2 offset = Vector2.ClampMagnitude((Vector2)Input.mousePosition - m_pressPosition, radius);
		if (onDrag != null)
		{
			onDrag(offset);
		}
	}
}

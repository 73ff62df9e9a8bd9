/*
 * Implements a floating virtual joystick that follows one finger at a time: a Down inside the
 * control captures that finger and moves the background to the touch point. Move and Stationary
 * inputs from the captured finger then recompute an angle and a distance from the background
 * centre, or from the control's own position when there is no background. The distance is clamped
 * to the maximum, turned into a range value and posted together with the angle. Up releases the
 * finger and puts the background back where Awake found it. Show places the knob from the stored
 * angle and distance.
 */
using UnityEngine;

/// <summary>
/// 摇杆, 虚拟摇杆
/// </summary>
public class Halo_TUIButtonJoystick : TUIButton
{
    /// <summary>
    /// Command codes passed to PostEvent; listeners tell the phases apart by these values.
    /// </summary>
    public const int CommandDown    = 1;
    public const int CommandMove    = 2;
    public const int CommandUp      = 3;
	public const int CommandStationary      = 4;

    /// <summary>
    /// The knob is positioned by Show, while the background is moved to the touch point by
    /// ShowBGImage.
    /// </summary>
    public GameObject m_JoyStickObj;
    public GameObject m_JoyStickBGObj;
    /// <summary>
    /// Posted range is (distance - min) / (max - min) after clamping to max, e.g. min 10, max 60,
    /// distance 35 gives 0.5.
    /// </summary>
    public float m_MinDistance;
    public float m_MaxDistance;
	public float m_moveSpeedFac = 1.0f;

    /// <summary>
    /// Position units per second between the two most recent Move or Stationary samples.
    /// </summary>
    public Vector2 m_curMoveSpeed = Vector2.zero;

    /// <summary>
    /// Angle in radians, kept in [0, 2π).
    /// </summary>
    private float   m_Direction;
    private float   m_Distance;
    /// <summary>
    /// World position of the background recorded in Awake; Reset and Up restore the background to
    /// it.
    /// </summary>
    private Vector3 m_initialPosition;

	private Vector2 m_deltaMove = Vector2.zero;
    private Vector2 m_lastPosition = Vector2.zero;
	private float m_lastPosTime = 0f;

    void Awake()
    {
        if (m_JoyStickBGObj != null)
        {
            // Without a background object m_initialPosition stays zero, but ShowBGImage then does
            // nothing with it.
            m_initialPosition = m_JoyStickBGObj.transform.position;
        }
    }

    /// <summary>
    /// Releases any captured finger and re-centres both the knob and the background.
    /// </summary>
    public override void Reset()
    {
        m_bPressed = false;
        m_iFingerId = -1;
        m_Direction = 0;
        m_Distance = 0;
        ShowBGImage(m_initialPosition);
        Show();
    }

    /// <summary>
    /// Returns true only when this control consumed the input; inputs from other fingers fall
    /// through to false.
    /// </summary>
    public override bool HandleInput(TUIInput input)
    {
         if (m_bDisable)
            return false;

         switch (input.inputType)
         {
         case TUIInputType.Down:
             {
                 if (PtInControl(input.position))
                 {
                     // A second finger pressing while one is captured is ignored.
                     if (-1 == m_iFingerId)
                     {       
                         m_bPressed = true;
                         m_iFingerId = input.fingerId;

                         float fu = input.position.x - transform.position.x;
                         float fv = input.position.y - transform.position.y;

                         // Atan2 returns values in (-π, π], so 2π is added for negative y, e.g. fu
                         // 0, fv -1 gives -π/2 and becomes 3π/2.
                         m_Direction = (fv < 0? (Mathf.Atan2(fv, fu) + 2 * Mathf.PI) : Mathf.Atan2(fv, fu));
                         // With a background, the background jumps to the touch point, so the knob
                         // starts centred at distance 0.
                         if (m_JoyStickBGObj != null)
                         {
                             m_Distance = 0.0f;
                         }
                         else
                         {
                             m_Distance = Mathf.Sqrt(fu * fu + fv * fv);
                         }
                         if (m_Distance > m_MaxDistance)
                         {
                             m_Distance = m_MaxDistance;
                         }
						 
						 // Seeds the speed sampling used by later Move inputs.
						 m_lastPosition = input.position;
						 m_lastPosTime = Time.time;
	                 float fRangeX = (m_Distance - m_MinDistance) / (m_MaxDistance - m_MinDistance);

	                 // Moves the background before Show, because Show reads the background's
	                 // position to place the knob.
	                 ShowBGImage(input.position);
	                 Show();
	                 PostEvent(this, CommandDown, fRangeX, m_Direction, null);
                         return true;
                     }
                 }
                 break;
             }
         case TUIInputType.Move:
         case TUIInputType.Stationary:
             {
                 if (input.fingerId == m_iFingerId)
                {	                
                     float fDeltaX, fDeltaY;
                     // Offsets are taken from the background centre, which sits at the touch-down
                     // point, so the stick is relative to where the finger first landed.
                     if (m_JoyStickBGObj != null)
                     {
                         fDeltaX = input.position.x - m_JoyStickBGObj.transform.position.x;
                         fDeltaY = input.position.y - m_JoyStickBGObj.transform.position.y;						
                     }
                     else
                     {
                         fDeltaX = input.position.x - transform.position.x;
                         fDeltaY = input.position.y - transform.position.y;
                    }
                     m_deltaMove = new Vector2(input.position.x - m_lastPosition.x, input.position.y - m_lastPosition.y);
                     m_lastPosition = input.position;
                     
					 // compute move speed.
					 float deltaT = Time.time - m_lastPosTime;
					 // Speed is the step divided by elapsed time, e.g. 12 units over 0.02 s gives
					 // 600.
					 m_curMoveSpeed = new Vector2(m_deltaMove.x / deltaT, m_deltaMove.y / deltaT);
					 m_lastPosTime = Time.time;
					 m_Direction = (fDeltaY < 0? (Mathf.Atan2(fDeltaY, fDeltaX) + 2 * Mathf.PI) : Mathf.Atan2(fDeltaY, fDeltaX));
                     m_Distance = Mathf.Sqrt(fDeltaX * fDeltaX + fDeltaY * fDeltaY);
                     if (m_Distance > m_MaxDistance)
                     {
                         m_Distance = m_MaxDistance;
                     }
                     // Same normalisation as on Down, using the clamped distance.
                     float fRange = (m_Distance - m_MinDistance) / (m_MaxDistance - m_MinDistance);     

                     Show();

                     // Only Move carries the speed vector; Stationary posts null data.
                     if (input.inputType == TUIInputType.Move)
                         PostEvent(this, CommandMove, fRange, m_Direction, m_curMoveSpeed);
                     else if (input.inputType == TUIInputType.Stationary)
                            PostEvent(this, CommandStationary, fRange, m_Direction, null);
                     return true;
                 }
                 break;
             }
         case TUIInputType.Up:
             {
                 if (input.fingerId == m_iFingerId)
                {
                    m_bPressed = false;
                    m_iFingerId = -1;
                    m_Direction = 0;
                    m_Distance = 0;
                    ShowBGImage(m_initialPosition);
                    Show();
                    // Release is posted with zero range and zero angle.
                    PostEvent(this, CommandUp, 0, 0, null);
					
                    return true;
                 }
                 break;
             }
         }
         return false;
     }

    /// <summary>
    /// Places the knob at the polar offset (distance·cos, distance·sin) from the background's local
    /// position, or from the origin without a background, keeping its z.
    /// </summary>
    public override void Show()
    {
        base.Show();
        if (null != m_JoyStickObj)
        {
            Vector3 localPosition = m_JoyStickObj.transform.localPosition;
            if (m_JoyStickBGObj != null)
            {
                localPosition = new Vector3(m_Distance * Mathf.Cos(m_Direction) + m_JoyStickBGObj.transform.localPosition.x,
                    m_Distance * Mathf.Sin(m_Direction) + m_JoyStickBGObj.transform.localPosition.y,
                            localPosition.z);
            }
            else
            {
                localPosition = new Vector3(m_Distance * Mathf.Cos(m_Direction),
                            m_Distance * Mathf.Sin(m_Direction),
                            localPosition.z);
            }
            m_JoyStickObj.transform.localPosition = localPosition;
        }
    }

    /// <summary>
    /// Sets the background's world x and y to the given point while keeping its z.
    /// </summary>
    public void ShowBGImage(Vector2 position)
    {
        if (null != m_JoyStickBGObj)
        {
            Vector3 targetPos = new Vector3(position.x, position.y, m_JoyStickBGObj.transform.position.z);
            m_JoyStickBGObj.transform.position = targetPos;
        }
    }
}

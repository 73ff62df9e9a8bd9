/*
 * Turns one finger's touches into a drag gesture. Down inside the control records the finger and
 * start point and returns false, so other controls can still handle it. If a drag was already
 * running, it ends that drag first. Later Move and Stationary inputs from that finger are
 * swallowed silently until the offset exceeds minX or minY. CommandBegin is then posted, followed
 * by Move or Stationary events carrying the deltas and a MoveData. Up posts CommandEnd only if the
 * drag had begun.
 */
using UnityEngine;

/// <summary>
/// 挪动
/// </summary>
public class Halo_TUIMove : TUIControlImpl
{
	public const int CommandBegin	= 1;
	public const int CommandMove	= 2;
	public const int CommandEnd		= 3;
	public const int CommandStationary      = 4;
    /// <summary>
    /// Width fraction of the control, centred on its local x, outside which positions count as
    /// border, e.g. size.x 200 and borderX 1 mean beyond ±100.
    /// </summary>
    public float borderX = 1.0f;
    protected int fingerId = -1;
    protected Vector2 position = Vector2.zero;
    protected bool move = false;

	public float m_moveSpeedFac = 1.0f;
    public Vector2 m_curMoveSpeed = Vector2.zero;
	private float m_lastPosTime = 0f;
	
    /// <summary>
    /// Per-axis thresholds the absolute offset from the touch-down point must exceed before a drag
    /// begins.
    /// </summary>
    public float minX, minY;

	public struct MoveData
	{
		public bool isBorder;
        public Vector2 position;
        public Vector2 speed;
	}
	
    public override bool HandleInput(TUIInput input)
    {
		if (input.inputType == TUIInputType.Down)
		{
			if (PtInControl(input.position))
			{
				// A new press while dragging closes the old drag so listeners always see End
				// before the next Begin.
				if (move)
				{
					fingerId = -1;
					position = Vector2.zero;
					move = false;
					
					PostEvent(this, CommandEnd, 0, 0, null);
				}
				
				
				fingerId = input.fingerId;
		        position = input.position;
		        move = false;
				m_lastPosTime = Time.time;
				m_curMoveSpeed = Vector2.zero;
			}
			
			return false;
		}
		
        // Also rejects everything when no finger is recorded, since fingerId is then -1.
        if (input.fingerId != fingerId)
            return false;
		
		
		if (input.inputType == TUIInputType.Move  || input.inputType == TUIInputType.Stationary)
		{
		    // Points outside the control are rejected without updating position or speed.
		    if (!PtInControl(input.position))            
		        return false;	
			
			// Computed before position is updated, so while dragging these are per-step deltas; on
			// the first step they are measured from the touch-down point.
			float diffX = input.position.x - position.x;
			float diffY = input.position.y - position.y;
			bool isBorder = false;
			
			if (move)
			{					
			
				position = input.position;

				if (position.x > this.transform.localPosition.x + borderX * size.x / 2
				    || position.x < this.transform.localPosition.x - borderX * size.x / 2)
					isBorder = true;
				
				float deltaT = Time.time - m_lastPosTime;
				// Two samples in the same frame would divide by zero, so speed is zeroed instead.
				if (deltaT != 0f)
				{
					m_curMoveSpeed = new Vector2(diffX/deltaT, diffY/deltaT);
				}
				else
				{
					m_curMoveSpeed = Vector2.zero;
				}
				m_lastPosTime = Time.time;
			}
			else
			{		
			    float diffx = diffX >= 0 ? diffX : -diffX ;
			    float diffy = diffY >= 0 ? diffY : -diffY ;
			    if (diffx > minX || diffy > minY)
			    {
					m_lastPosTime = Time.time;
					m_curMoveSpeed = Vector2.zero;
			        position = input.position;
			        move = true;
				    PostEvent(this, CommandBegin, 0, 0, null);
				    
					if (position.x > this.transform.localPosition.x + borderX * size.x / 2
				        || position.x < this.transform.localPosition.x - borderX * size.x / 2)
					    isBorder = true;
			    }
				else
				{
					return true;
				}
			}

			{
				MoveData data = new MoveData();
	            data.isBorder = isBorder;
	 			data.position = position;
				data.speed = m_curMoveSpeed;
	            if (input.inputType == TUIInputType.Move)
	                PostEvent(this, CommandMove, diffX, diffY, data);
	            else if (input.inputType == TUIInputType.Stationary)
	                PostEvent(this, CommandStationary, diffX, diffY, data);
			}
		    return true;
		}
		else if (input.inputType == TUIInputType.Up)
		{
			// Captured before the reset so End is posted only for drags that actually began.
			bool sendEvent = move;
			
	        fingerId = -1;
	        position = Vector2.zero;
	        move = false;
		    if (sendEvent)
            {
                PostEvent(this, CommandEnd, 0, 0, null);
                return true;
            }
		    else
		        return false;
		}
		
		return false;
    }
}

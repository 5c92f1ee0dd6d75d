/*
 * Turns pointer input inside a touch rectangle into a scroll offset along one axis, with dragging,
 * fling inertia, overscroll limits, spring-back and optional snapping to cells. A caller runs
 * Update once per frame and draws its content shifted by the returned position: 0 is the start,
 * and more negative values show content further along. Dragging and release speed come from the
 * mouse state. SlideTo and SlideDistance start a braked glide that stops exactly on a target.
 * MaxLength must be set, directly or through the overloads, before the far limit, the bottom moves
 * and the bar drawing take effect.
 */
using UnityEngine;
using System;

public class Slide
{
	private Rect m_rcTouchRect	= new Rect();
	private float m_fSlideSpeed	= 0f;
	/// <summary>
	/// NaN means there is no glide target. Update snaps to a set target once a frame step passes
	/// it, then sets this back to NaN.
	/// </summary>
	private float m_fTargetPos	= float.NaN;

	private InputManager m_InputManager	= null;

	private Vector2 m_vLastMousePos	= new Vector2();
	/// <summary>
	/// Total absolute travel since the press, used to tell a tap from a drag.
	/// </summary>
	private float m_fMoveDistance	= 0f;
	private float m_fSlidePos		= 0f;
	private float m_fAttenuation	= 1000f;	// 减速度

	private bool m_bIsDraging			= false;

	private SlideType m_eSlideType	= SlideType.UpDown;

	private Vector2 m_vMouseScreenPos = new Vector2();

	/// <summary>
	/// Overscroll allowance past either end. It is fixed from the constructor's rect, and
	/// ResizeTouchRect leaves it unchanged.
	/// </summary>
	private float m_fBufferLength	= 0;					// 缓冲位置
	private float m_fMaxLength		= 0;					// 最大滑动位置

	/// <summary>
	/// True from a press inside the rect until the drag travels past the tap threshold.
	/// </summary>
	private bool m_bIsClick			= false;			// 保存点击状态值

	private bool m_bIsEnable		= true;

	/// <summary>
	/// A value above 0 turns on snapping to multiples of this length when the list comes to rest;
	/// -1 leaves snapping off.
	/// </summary>
	private float m_fCellSize       = -1;
	// 重设触摸区
	public void ResizeTouchRect(Rect touchRect)
	{
		m_rcTouchRect = touchRect;
	}

	/// <summary>
	/// 滑动方式
	/// </summary>
	/// <param name="touchRect">滑动区域</param>
	/// <param name="inputManager">输入管理</param>
	/// <param name="cellSize">每帧的滚动步长。控制滚动条有惯性还是没有惯性。默认为 -1，也即是有惯性。</param>
	/// <param name="slideType">滚动方式（默认为[上-下]滚动）</param>
	/// <param name="attenuation">衰减力（上限）</param>
	public Slide(Rect touchRect, InputManager inputManager, float cellSize = -1, SlideType slideType = SlideType.UpDown, float attenuation = 1000f)
	{
		m_rcTouchRect	= touchRect;
		m_InputManager	= inputManager;
		m_eSlideType	= slideType;
		m_fAttenuation	= attenuation;
		m_fCellSize     = cellSize;

		if(m_eSlideType == SlideType.UpDown)
		{
			// With SlideType.UpDown the height is the scroll axis, otherwise the width.
			m_fBufferLength		= m_rcTouchRect.height;
		}
		else
		{
			m_fBufferLength		= m_rcTouchRect.width;
		}
	}

	public float MaxLength
	{
		get { return m_fMaxLength; }
		set { m_fMaxLength = value; }
	}

	/// <summary>
	/// 计算滑动数值
	/// </summary>
	public float Update()
	{
		m_vMouseScreenPos = Control.inputManager.ScaledScreenMousePosition;

		if(m_bIsEnable)
		{
			// A press only starts a drag when it lands inside the touch rectangle; presses
			// elsewhere leave the slide idle.
			if(!m_bIsDraging && m_InputManager.GetMouseButtonDown(0))
			{
				if(m_rcTouchRect.Contains(m_vMouseScreenPos))
				{
					m_vLastMousePos = m_vMouseScreenPos;
					m_fMoveDistance = 0;
					m_bIsClick = true;

					m_bIsDraging = true;
				}
			}
			
			// Release is handled before the drag step, so the fling speed is the movement since
			// the previous frame divided by that frame's time: 6 units over 0.02 s gives 300 per
			// second.
			if(m_bIsDraging && m_InputManager.GetMouseButtonUp(0))
			{
				if(m_eSlideType == SlideType.UpDown)
				{
					m_fSlideSpeed = (m_vMouseScreenPos.y - m_vLastMousePos.y) / Time.deltaTime;
				}
				else
				{
					m_fSlideSpeed = (m_vMouseScreenPos.x - m_vLastMousePos.x) / Time.deltaTime;
				}
				
				m_bIsDraging = false;
			}
			
			// 拖动操作
			if(m_bIsDraging)
			{
				float fDelta	= 0;
				float fSacle	= Utils.scaleY;
				if(m_eSlideType == SlideType.UpDown)
				{
					fDelta = m_vMouseScreenPos.y - m_vLastMousePos.y;
				}
				else
				{
					fDelta = m_vMouseScreenPos.x - m_vLastMousePos.x;
					fSacle = Utils.scaleX;
				}
				
				m_fMoveDistance	+= Mathf.Abs(fDelta);
				// A tap becomes a drag once total travel exceeds 5 units times the axis scale, for
				// example 10 when the scale is 2.
				if(m_bIsClick && m_fMoveDistance > 5f * fSacle)
					m_bIsClick = false;
				
				m_fSlidePos		+= fDelta;
				// Speed is held at 0 while dragging, so no inertia builds until release sets it.
				m_fSlideSpeed = 0f;
				
				m_vLastMousePos = m_vMouseScreenPos;
			}
		}

		// 滑动操作
		if(m_fSlideSpeed != 0)
		{
			float fCurrPosTemp = m_fSlidePos;
			
			// Each frame moves by speed*dt, then brakes by attenuation*dt. At 500 per second with
			// attenuation 1000 and dt 0.02, the step is 10 and the next speed is 480.
			m_fSlidePos += m_fSlideSpeed * Time.deltaTime;
			float fSlideSpeedTemp = m_fSlideSpeed;
			if(fSlideSpeedTemp > 0)
			{
				fSlideSpeedTemp -= m_fAttenuation * Time.deltaTime;
			}
			else
			{
				fSlideSpeedTemp += m_fAttenuation * Time.deltaTime;
			}
			
			// If braking would flip the sign, the glide stops instead of reversing.
			if((m_fSlideSpeed < 0 && fSlideSpeedTemp > 0) || (m_fSlideSpeed > 0 && fSlideSpeedTemp < 0))
			{
				m_fSlideSpeed = 0;
			}
			else
			{
				m_fSlideSpeed = fSlideSpeedTemp;
			}

			if(!float.IsNaN(m_fTargetPos))
			{
				// The target counts as reached when it lies between the positions before and after
				// this step, so a glide never overshoots it.
				if((m_fTargetPos < fCurrPosTemp && m_fTargetPos >= m_fSlidePos) || (m_fTargetPos > fCurrPosTemp && m_fTargetPos <= m_fSlidePos))
				{
					m_fSlideSpeed = 0;
					m_fSlidePos = m_fTargetPos;
					m_fTargetPos = float.NaN;
				}
			}
		}
		
		// 滑动边界条件
		float fLength	= (m_eSlideType == SlideType.UpDown) ? m_rcTouchRect.height : m_rcTouchRect.width;
		// Example: a view of 400, MaxLength 1000 and a buffer of 400 give a range of -1000 to 400,
		// one view length past each end.
		float fMinLimit	= fLength - Mathf.Max(m_fMaxLength, fLength) - m_fBufferLength;
		float fMaxLimit	= m_fBufferLength;
		
		// With MaxLength 0 or less, only the start side is limited.
		if(m_fMaxLength > 0)
		{
			if(m_fSlidePos < fMinLimit)
			{
				m_fSlideSpeed = 0;
				m_fSlidePos = fMinLimit;
			}
		}

		if(m_fSlidePos > fMaxLimit)
		{
			m_fSlideSpeed = 0;
			m_fSlidePos = fMaxLimit;
		}

		// 回弹操作
		if(!m_bIsDraging && m_fSlideSpeed == 0)
		{
			float fDeltaMin = fLength - Mathf.Max(m_fMaxLength, fLength) - m_fSlidePos;
			if(m_fSlidePos > 1)
			{
				// Pulls back by 5*pos*dt per frame, but at least 1 unit: pos 100 with dt 0.02
				// moves 10. Dividing by the absolute value restores the sign.
				float fDelta = m_fSlidePos * 5 * Time.deltaTime;
				float fDeltaAbs = Mathf.Abs(fDelta);
				fDelta = Mathf.Clamp(fDeltaAbs, 1, fDeltaAbs) * (fDelta / fDeltaAbs);
				m_fSlidePos -= fDelta;
			}
			else if(fDeltaMin > 1)
			{
				// fDeltaMin is how far the position lies past the far end (view length minus
				// content length). The position is pulled forward in the same way.
				float fDelta = fDeltaMin * 5 * Time.deltaTime;
				float fDeltaAbs = Mathf.Abs(fDelta);
				fDelta = Mathf.Clamp(fDeltaAbs, 1, fDeltaAbs) * (fDelta / fDeltaAbs);
				m_fSlidePos += fDelta;
			}
            else if (m_fCellSize > 0)
            {
                // When neither end is overshot, the remainder against the cell size decides the
                // snap. At half a cell or more the position moves back, below that it moves
                // forward, by 3*remainder*dt, at least 1 and at most the remainder.
                float deltaMod =  Modf(m_fSlidePos, m_fCellSize);
                // Remainders within 1.5 units count as aligned.
                if (deltaMod > 1.5f || deltaMod<-1.5f)
                {
                    float slidePos = Mathf.Clamp(deltaMod * Time.deltaTime * 3, 1, deltaMod);
                    if (deltaMod >= m_fCellSize * 0.5f)
                    {

                        m_fSlidePos -= slidePos;
                    }
                    else
                    {
                        m_fSlidePos += slidePos;
                    }
                }
            }
		}
		
		// Both flags are written every frame: other code sees an active drag as a GUI touch, and
		// sees isInLimitArea as false while the press is still a tap.
		SceneManager.isTouchGUIButton = m_bIsDraging;
		
		InputManager.isInLimitArea = !m_bIsClick;
		
		return m_fSlidePos;
	}
	
	/// <summary>
	/// 绘制滑动条
	/// </summary>
	public void DrawSlideBar(Rect pos, Texture2D sliderIcon = null)
	{
		// Nothing is drawn when the content fits in the view. This also keeps the division below
		// away from a zero length. The check uses the view length along the scroll axis.
		if(((m_eSlideType == SlideType.UpDown) ? m_rcTouchRect.height : m_rcTouchRect.width) >= m_fMaxLength)
		{
			return;
		}
		
		// The thumb's size and place scale the view length and the offset by the content length. A
		// view of 400, MaxLength 1600 and a bar of 400 give a thumb 100 long, and an offset of
		// -800 puts it at 200.
		float fScale		= -m_fSlidePos / m_fMaxLength;
		Rect drawPosition	= new Rect();
		if(m_eSlideType == SlideType.UpDown)
		{
			float height	= Mathf.Abs(m_rcTouchRect.height) / m_fMaxLength * pos.height;
			float width		= pos.width;
			float y			= fScale * pos.height;
			
			drawPosition	= new Rect(pos.x, y, width, height);
		}
		else
		{
			float height	= pos.height;
			float width		= Mathf.Abs(m_rcTouchRect.width) / m_fMaxLength * pos.width;
			float x			= fScale * pos.width;
			
			drawPosition	= new Rect(x, pos.y, width, height);
		}
		
		if(sliderIcon)
		{
			GUI.DrawTexture(drawPosition, sliderIcon);
		}
		else
		{
			GUI.Label(drawPosition, string.Empty, CommonStyle.sliderBarStyle);
		}
	}

    /// <summary>
    /// Builds a bar of the given width, scaled by Utils.scaleX, along the right edge of pos
    /// starting at 0, and draws it with the other overload.
    /// </summary>
    public void DrawSlideBar(Rect pos,float width, Texture2D sliderIcon = null)
    {
        this.DrawSlideBar(new Rect(pos.width - width * Utils.scaleX, 0, width * Utils.scaleX, pos.height));
    }

	/// <summary>
	/// 重设最大滑动区域
	/// </summary>
	public float Update(float maxLength)
	{
		// Sets the content length before this frame's update so the new limits apply at once.
		m_fMaxLength = maxLength;
		
		return Update();
	}
	
	public void SlideTo(float targetPos)
	{
		// The start speed is sqrt(2*a*|d|), so braking at m_fAttenuation covers exactly the
		// distance: d 500 with attenuation 1000 gives 1000 per second. The target snap in Update
		// absorbs error from frame steps.
		float fDelta = targetPos - m_fSlidePos;
		
		// v^2 = 2*a*x v:目标速度 a:减速度 x:距离
		float sqrtDelta = Mathf.Sqrt(Mathf.Abs(fDelta) / (0.5f * m_fAttenuation));
		// 判断方向
		if(fDelta > 0)
		{
			m_fSlideSpeed = m_fAttenuation * sqrtDelta;
		}
		else
		{
			m_fSlideSpeed = -m_fAttenuation * sqrtDelta;
		}
		
		m_fTargetPos = targetPos;
	}

	/// <summary>
	/// The same glide as SlideTo, but by a length relative to the current position.
	/// </summary>
	public void SlideDistance(float length)
	{
		float sqrtDelta = Mathf.Sqrt(Mathf.Abs(length) / (0.5f * m_fAttenuation));
		// 判断方向
		if(length > 0)
		{
			m_fSlideSpeed = m_fAttenuation * sqrtDelta;
		}
		else
		{
			m_fSlideSpeed = -m_fAttenuation * sqrtDelta;
		}
		
		m_fTargetPos = m_fSlidePos + length;
	}

	public void SlideToBottom(float maxLength)
	{
		m_fMaxLength = maxLength;
		SlideToBottom();
	}

	public void SlideToBottom()
	{
		// Does nothing when the content fits in the view.
		if(m_fMaxLength <= ((m_eSlideType == SlideType.UpDown) ? m_rcTouchRect.height : m_rcTouchRect.width))
			return;
		
		float lenth = (m_eSlideType == SlideType.UpDown) ? m_rcTouchRect.height : m_rcTouchRect.width;
		// View length minus content length is the lowest position without overscroll, for example
		// 400 - 1000 = -600.
		SlideTo(lenth - m_fMaxLength);
	}
	
	public void SlideToTop(float maxLength)
	{
		m_fMaxLength = maxLength;
		SlideTo(0);
	}
	
	public void SlideToTop()
	{
		SlideTo(0);
	}

	public float CurrSlidePos
	{
		get	{ return m_fSlidePos; }
	}

	/// <summary>
	/// Jumps without animation; any running glide keeps its speed.
	/// </summary>
	public void MoveToTop()
	{
		m_fSlidePos = 0;
	}
	
	public void MoveToBottom()
	{
		if(m_fMaxLength <= ((m_eSlideType == SlideType.UpDown) ? m_rcTouchRect.height : m_rcTouchRect.width))
			return;
		
		float lenth = (m_eSlideType == SlideType.UpDown) ? m_rcTouchRect.height : m_rcTouchRect.width;
		// Jumps straight to the far end, the same position that SlideToBottom glides to.
		m_fSlidePos = lenth - m_fMaxLength;
	}
	
	public void MoveToBottom(float maxLength)
	{
		m_fMaxLength = maxLength;
		MoveToBottom();
	}

	public bool IsDraging { get { return m_bIsDraging; } }

	public Vector2 MouseScreenPos()
	{
		return m_vMouseScreenPos;
	}

	// 重启/开启
	public bool Enable
	{
		get { return m_bIsEnable; }
		set 
		{
			m_bIsEnable = value;
			
			// Disabling ends any drag and tap. Enabling sets the tap flag, so Update reports
			// isInLimitArea as false until a drag clears it.
			if(!m_bIsEnable)
			{
				m_bIsDraging = false;
				m_bIsClick = false;
			}
			else
			{
				m_bIsClick = true;
			}
		}
	}
	
	public bool IsClick { get { return m_bIsClick; } }

	#region Help Functions:
	
	// double mod  for signed numbers
	public static float Modf(float value, float mod)
	{
		// can modify 'value' because it is passed by value
		value = Mathf.Abs(value);
		// Returns |value| modulo |mod| by repeated subtraction: Modf(-250, 100) gives 50.
		mod	= Mathf.Abs(mod);
		while(true)
		{
			if(value < mod)
				return value;
			value	-= mod;
		}
	}
	
	// 重载一个矩形相对偏移矩形
	public static Rect OffsetRect(Rect rect,Vector2 pos,float extra_x = 0,float extra_y = 0)
	{
		// Moves rect by pos plus the extras and keeps its size.
		return new Rect(rect.x + pos.x + extra_x,rect.y + pos.y + extra_y,rect.width,rect.height);
	}

	#endregion
}

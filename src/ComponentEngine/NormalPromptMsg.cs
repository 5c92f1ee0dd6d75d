/*
 * Shows a line of text that rises 88 px over one second above a name rect and then ends,
 * optionally after a start delay. CalculatePos sizes and centres the text and records fStartY.
 * Action moves rPos.y up from there, and Draw positions the text view at rPos.
 */
using UnityEngine;

namespace ComponentEngine
{
public class NormalPromptMsg : PromptMsg{
	MyTextView textView;
	
	public NormalPromptMsg()
	{
		
	}
	public NormalPromptMsg(string info, float delay = 0)
	{
		textView = new MyTextView(info,UnityEngine.Color.white,-1,-1,-1);
		fStartTime = Time.time;
		fDelay = delay;
		// With a positive delay, Action counts the delay down first. STATE_DELAY_END then restarts
		// the clock, so the rise begins only after the wait.
		if(delay > 0)
		{
			state = STATE_DELAY;
		}
		else
		{
			state = STATE_DRAW;
		}
		fDuration = 1f;
		
		msgType = EMsgType.ENormal;
	}
	
	public NormalPromptMsg(string info, UnityEngine.Color color, float delay = 0)
	{
		textView = new MyTextView(info,color,-1,-1,-1);
		fStartTime = Time.time;
		fDelay = delay;
		if(delay > 0)
		{
			state = STATE_DELAY;
		}
		else
		{
			state = STATE_DRAW;
		}
		fDuration = 1f;
		
		msgType = EMsgType.ENormal;
	}
	
	public override int Action()
	{
		switch(state)
		{
		case STATE_DELAY:
			fDelay -= Time.deltaTime;
			if(fDelay <= Time.deltaTime)
			{
				state = STATE_DELAY_END;
			}
			break;
		case STATE_DELAY_END:
			fStartTime = Time.time;
			state = STATE_DRAW;
			break;
		case STATE_DRAW:
			float tweeTime = Time.time - fStartTime;
			if(tweeTime <= fDuration)
			{
				// Half a second in, the text sits 44 px above fStartY. Reaching the top of the
				// screen ends it early.
				float height = Mathf.Lerp(0,ALL_UP_DIS,tweeTime/fDuration);
				rPos.y = fStartY - height;
				if(rPos.y <= 0)
				{
					state = STATE_OVER;
				}
			}
			else
			{
				state = STATE_OVER;
			}
			break;
		}
		
		return state;
	}
	
	public override void Draw()
	{
		if(state != STATE_DRAW)
			return;
		
		if(textView != null)
		{
			textView.SetStartPos(rPos.x,rPos.y);
			textView.Draw();
		}
	}
	
	public override Rect CalculatePos( Rect nameRect, float height = 0)
	{
		nameRect.y -= height;
		
		rPos.width = textView.Width;
		rPos.height = textView.Height;
		
		rPos.x = nameRect.x + (nameRect.width - rPos.width) * 0.5f;
		rPos.y = nameRect.y - rPos.height;
		
		fStartY = rPos.y;
		
		// Text that is off-screen or has zero size ends the message at once.
		if(rPos.y <= 0 || rPos.x <= 0 || rPos.width == 0 || rPos.height == 0)
		{
			state = STATE_OVER;
		}

		return rPos;
	}
}
}

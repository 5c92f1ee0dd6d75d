/*
 * Shows a word-wrapped text bubble, at most 300 px wide, over a translucent background above a
 * name rect. InitAttr sets the text, colour and lifetime and measures the bubble. Action counts
 * the lifetime down. Draw recomputes the position from the name rect on every call.
 */
using System;

using UnityEngine;

public class MsgBubble
{
	const float BUBBLE_WIDTH = 300.0f;
	private Rect rect;
	private GUIStyle style;
	private float duration;
	private string content;
	private bool isDraw;
	
	public MsgBubble()
	{
		rect = new Rect();
		rect.width = BUBBLE_WIDTH;
		style = new GUIStyle();
		style.alignment = TextAnchor.MiddleCenter;
		style.font = CommonFont.commonFont;
		style.fontSize = CommonFont.Size24;
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
		style.wordWrap = true;
	}
	
	public void Draw(Rect _nameRect)
	{
		if(!isDraw)
			return;
		
		ComputeDisPos(_nameRect);
		
		Color backup = GUI.color;		
		GUI.color = new Color(1.0f,1.0f,1.0f,0.3f);
		GUI.DrawTexture(new Rect(rect.x,rect.y,rect.width,rect.height),FadeInOut.fadeOutTexture);
		GUI.color = backup;
		
		int backup_depth = GUI.depth;
		GUI.depth = 9000;
		GUI.Label(rect, content, style);
		GUI.depth = backup_depth;
	}
	
	public void Action()
	{
		// Only a positive lifetime counts down. A lifetime of -1, zero or a negative value keeps
		// the bubble shown indefinitely.
		if(duration != -1 && duration > 0)
		{
			duration -= Time.deltaTime;
			if(duration <= 0)
			{
				isDraw = false;
			}
		}
	}
	
	
	public void InitAttr(string _content,Color _color,float _remainTime)
	{
		// Null or empty text is ignored, and the previous bubble stays as it was.
		if(_content == null || _content == string.Empty)
		{
			return;
		}
		
		rect.x = 0;
		rect.y = 0;
		rect.width = BUBBLE_WIDTH;
		
		content = _content;
		style.normal.textColor = _color;
		duration = _remainTime;
		
		rect.height = style.CalcHeight(new GUIContent(_content),rect.width);
		Vector2 v2 = style.CalcSize(new GUIContent(_content));
		// Height is measured with wrapping at 300 px. Short text shrinks the bubble to its
		// one-line width, for example 120 px.
		if(v2.x < rect.width)
		{
			rect.width = v2.x;
		}
		
		
		isDraw = true;
	}
	
	private void ComputeDisPos(Rect _nameRect)
	{
		// Centres the bubble 10 px above the name rect, then keeps it within the left and right
		// edges of the screen.
		rect.x = _nameRect.x + _nameRect.width/2 - rect.width/2;
		rect.y = _nameRect.y - rect.height - 10;
		
		if(rect.x + rect.width > Screen.width)
		{
			rect.x = Screen.width - rect.width;
		}
		if(rect.x < 0)
		{
			rect.x = 0;
		}
		
		if(rect.y + rect.height > Screen.width)
		{
			rect.y = Screen.width - rect.width;
		}
		if(rect.y < 0)
		{
			rect.y = 0;
		}
	}
}

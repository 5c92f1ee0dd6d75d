/*
 * Shows a combat number over a background texture above a name rect, with an optional critical
 * overlay that grows from scale 1 to 2. CalculatePos places it, then Action advances the state
 * each frame and Draw renders it. ModifyValue replays the short pop when the number changes.
 * Action writes iScaleSize and currScale, and Draw reads them.
 */
using UnityEngine;

namespace ComponentEngine
{
public class BattleNumberMsg : PromptMsg{
	
	const float END_SCALE = 2.0f;
	const float BEGIN_SCALE = 1.0f;
	const float SPEED = 2.5f;
	private int iValue;
	private Rect numberRect;
	private Rect bgRect;
	private Texture2D tex;
	private Texture2D tex2;
	private Texture2D tex3;
	
	private Rect critBgRect;
	private Texture2D critTex;
	
	private bool isDrawCrit = false;
	private Vector2 currScale;
	
	public BattleNumberMsg(Rect _numberRect, Rect _bgRect,Texture2D bgTex)
	{
		fStartTime = Time.time;
		state = STATE_DRAW;
		// The pop lasts 0.25 s. After that Action moves to STATE_WAIT and stays there, because
		// STATE_WAIT has no case, until ModifyValue restarts it.
		fDuration = 0.25f;
		msgType = EMsgType.ECombat;
		numberRect = _numberRect;
		bgRect = _bgRect;
		tex = bgTex;

	}
	
	public static Material flashTextureMaterial = new Material(Shader.Find("TalraLia/UI Effect/Alpha Blended"));
	
	// 修改
	public void ModifyValue( int value )
	{
		if ( iValue != value )
		{
			iValue = value;
			
			// STATE_DELAY_END makes the next Action reset fStartTime and re-enter STATE_DRAW, so
			// only a changed value replays the pop.
			state = STATE_DELAY_END;
		}
	}
	
	public void DrawCritHit()
	{
		isDrawCrit = true;
		
		currScale = new Vector2(BEGIN_SCALE, BEGIN_SCALE);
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
			float tweenTime = Time.time - fStartTime;
			if(tweenTime <= fDuration)
			{
				if(tweenTime < fDuration * 0.5f)
				{
					// t only reaches 0.125 at half duration, so the scale tops out near 1.06. For
					// example, tweenTime 0.1 gives t 0.1 and scale 1.05.
					iScaleSize = Mathf.Lerp(1.0f,1.5f, tweenTime / fDuration * 0.25f);
				}
			}
			else
			{
				state = STATE_WAIT;
			}
			break;
		}
		
		//更新中心店放大效果
		if (isDrawCrit)
		{
			// fixedDeltaTime makes each call add the same step. At 0.02 that step is 0.05, so the
			// overlay ends after about 20 calls.
			currScale.x += Time.fixedDeltaTime * SPEED;
			currScale.y += Time.fixedDeltaTime * SPEED;
			
			if (currScale.x > END_SCALE)
			{
				isDrawCrit = false;
			}
		}
		return state;
	}
	
	public override void Draw()
	{
		if (iValue > 0)
		{
			if( state != STATE_DRAW && state != STATE_WAIT)
			return;
			
			GUI.DrawTexture(bgRect,tex);

			// numberRect.x acts as the right edge, because DrawBattleNumber lays the digits out
			// leftwards from it.
			DrawBattleNumber(iValue,iScaleSize,numberRect.x,numberRect.y,numberRect.width,numberRect.height,CommonTexture2.NumberStyle5);
		}
		
		if (isDrawCrit)
		{
			Graphics.DrawScaleTexture(critBgRect,currScale,critTex);
		}
	}
	
	protected void DrawFlashTexture(Rect rect,Texture texture)
	{
		if(texture == null || Event.current.type != EventType.Repaint)
			return;
		
		float v = 0.6f + ( Mathf.Sin(Time.time * 7) + 1.0f  ) * 0.4f;
		
		flashTextureMaterial.SetColor("_TintColor",new UnityEngine.Color(1.0f,1.0f,1.0f,v));
		
		UnityEngine.Graphics.DrawTexture(rect,texture,flashTextureMaterial);
	}
	
	
	public override Rect CalculatePos( Rect nameRect , float height = 0)
	{
		nameRect.y -= height;
		string strValue = string.Empty + Mathf.Abs(iValue);
		// Each digit is numberRect.width wide. For example, 125 with width 20 gives 60, and a
		// nameRect at x 100 with width 80 centres it at x 110.
		float numberWidth = strValue.Length*numberRect.width;
		rPos.width = numberWidth;
		rPos.height = numberRect.height;
		
		rPos.x = nameRect.x + (nameRect.width - rPos.width) * 0.5f;
		rPos.y = nameRect.y - rPos.height;
		
		fStartY = rPos.y;
		
		if(rPos.y <= 0 || rPos.x <= 0 || rPos.width == 0 || rPos.height == 0)
		{
			state = STATE_OVER;
		}

		return rPos;
	}
	
	public void Free()
	{
		if (tex != null)
			Resources.UnloadAsset(tex);
		
		if (tex2 != null)
			Resources.UnloadAsset(tex2);
		
		if (tex3 != null)
			Resources.UnloadAsset(tex3);
	}
}
}

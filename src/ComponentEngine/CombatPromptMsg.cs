/*
 * Builds a floating damage, heal or dodge number from per-digit glyph textures and animates it
 * above a unit. The constructor picks a glyph set through Utils.GetCombatPromptColor, and Init
 * fills battleNumber and sizes rPos. CalculatePos then centres rPos over a name rect and lays out
 * the glyphs. Crits shrink in and then fade; other hits shrink, rise and fade. Draw scales
 * everything around pivot at the current alpha.
 */
using UnityEngine;

namespace ComponentEngine
{
public class CombatPromptMsg : PromptMsg
{
	ECombatColor msgColor;
	Vector2 size_scale;
	Vector2 pivot;
	bool isCrit = false;
	bool isBackAttack = false;
	float fAlpha;
	int iValue;
	int DRAW_STATE;
	BattleNumber[] battleNumber;
	
	//伤害
	public CombatPromptMsg(DomeUnitCore unit,int value,bool hurt = true,bool crit = false,bool dodge = false,bool back_attack = false)
	{
		fStartTime = Time.time;
		isCrit = crit;
		isBackAttack = back_attack;
		iValue = Mathf.Abs(value);
		
		bool bSelf = unit.iRealId == DomeSceneCore.Instance.LocalPlayerId;
		bool bFriend = unit.bCamp == DomeSceneCore.Instance.LocalPlayerUnit.bCamp;
		// isCrit is passed by ref, so the colour helper can change it. Init and the DRAW_STATE
		// choice below both read the updated value.
		int color = Utils.GetCombatPromptColor(bSelf,bFriend,dodge,hurt,ref isCrit);
		
		Init(color,dodge);
		
		state = STATE_DRAW;
		fAlpha = 1.0f;
		DRAW_STATE = isCrit ?STATE_DRAW_SCALE :STATE_DRAW_DIS;
		fDuration = 0.5f;
		msgType = EMsgType.ECombat;
		
		size_scale = new Vector2(1f,1f);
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
			//STATE_DRAW_SCALE 放大效果
			if (DRAW_STATE == STATE_DRAW_SCALE)
			{
				fAlpha = 1.0f;
		
				float tweenTime = Time.time - fStartTime;
				if(tweenTime <= fDuration)
				{
					// Crits shrink from 1.5 to 1.0 over 0.5 s with an expo ease-out. They then
					// switch to the fade with a fresh start time.
					iScaleSize = Mathf.Lerp(1.5f,1.0f,Utils.TweenExpoEaseOut(tweenTime / fDuration));
				}
				else
				{
					DRAW_STATE = STATE_DRAW_DIS;
					
					fStartTime = Time.time;
				}
			}
			else
			{
				// Alpha falls by one per second and the message ends at 0.1, so the fade lasts
				// about 0.9 s.
				fAlpha -= Time.deltaTime;
	
				if(fAlpha <= 0.1f)
				{
					state = STATE_OVER;
				}
				
				float tweenTime = Time.time - fStartTime;
				if (!isCrit)
				{
					if(tweenTime <= fDuration)
					{
						iScaleSize = Mathf.Lerp(1.8f,1.0f,Utils.TweenExpoEaseOut(tweenTime / fDuration));
					}
					// Only non-crit numbers rise, at 50 px per second, so the pivot and each glyph
					// position are recomputed every frame. Crits fade in place.
					rPos.y -= Time.deltaTime * 50;
					
					pivot = new Vector2(rPos.x+rPos.width*0.5f,rPos.y+rPos.height*0.5f);
					
					float numberX = rPos.x;
					for(int i = 0; i < battleNumber.Length; ++i)
					{
						battleNumber[i].Action(numberX,rPos.y,rPos.height);
						numberX += battleNumber[i].Width;
					}
				}
			}
			break;
		default:
			break;
		}
		
		size_scale.x = size_scale.y = iScaleSize;
		
		return state;
	}
	 
	public override void Draw()
	{
		if(state != STATE_DRAW)
			return;
		try
		{
		var color = GUI.color;
		var color2 = color;
		color2.a = fAlpha;
		GUI.color = color2;
		
		var matrix = GUI.matrix;
		
		// Scales around the pivot set by CalculatePos or Action. The saved matrix and colour are
		// put back after the glyphs are drawn.
		GUIUtility.ScaleAroundPivot(size_scale,pivot);
			for(int i = 0; i < battleNumber.Length; ++i)
			{
				battleNumber[i].Draw();
			}
		GUI.matrix = matrix;
		
		GUI.color = color;
		}
		catch(System.Exception)
		{
			Debuger.Log(size_scale + " " + pivot);
		}
	}
	
	public override Rect CalculatePos( Rect nameRect, float height = 0)
	{
		nameRect.y -= height;
		
		// rPos width and height come from Init, so Init must run before this. Glyphs are placed
		// left to right and centred vertically within rPos.
		rPos.x = nameRect.x + nameRect.width*0.5f - rPos.width*0.5f;
		rPos.y = nameRect.y - rPos.height;
		
		float numberX = rPos.x;
		for(int i = 0; i < battleNumber.Length; ++i)
		{
			battleNumber[i].Action(numberX,rPos.y,rPos.height);
			numberX += battleNumber[i].Width;
		}
		
		if(rPos.y <= 0 || rPos.x <= 0)
		{
			state = STATE_OVER;
		}
		
		fStartY = rPos.y;
		
		pivot = new Vector2(rPos.x + rPos.width *0.5f, rPos.y + rPos.height *0.5f);

		return rPos;
	}
	
	private void Init(int color,bool dodge)
	{
		msgColor = (ECombatColor)color;

		Texture2D [] tex = null;
		switch(msgColor)
		{
		case ECombatColor.ERed:
			tex = CommonTexture2.NumberStyleDamage;
			break;
		case ECombatColor.ECritRed:
			tex = CommonTexture2.NumberStyleCritDamage;
			break;
		case ECombatColor.EYellow:
			tex = CommonTexture2.NumberStyleSHit;
			break;
		case ECombatColor.ECritYellow:
			tex = CommonTexture2.NumberStyleSCritHit;
			break;
		case ECombatColor.EWhite:
			tex = CommonTexture2.NumberStyleFHit;
			break;
		case ECombatColor.ECritWhite:
			tex = CommonTexture2.NumberStyleFCritHit;
			break;
		case ECombatColor.EGreen:
			tex = CommonTexture2.NumberStyleCure;
			break;
		// Dodge uses the heal glyph set and shows only its glyph at index 10.
		case ECombatColor.EDodge:
			tex = CommonTexture2.NumberStyleCure;
			break;
		}
		if(tex == null)
			return;
		if(dodge)
		{
			battleNumber = new BattleNumber[1];
			
			if(dodge)
			{
				battleNumber[0] = new BattleNumber(tex[10]);
			}
		}
		else
		{
			//没有闪避才有数字
			int number = iValue.ToString().Length;
			if(isCrit || isBackAttack)
			{
				number += 1;
			}
			
			battleNumber = new BattleNumber[number];
			
			int n = iValue;
			int m = number - 1;
			
			if(iValue >= 10)//添加循环
			{
				while(iValue != 0)
				{
					// Digits come off least significant first and fill the slots from the end
					// backwards. For 305 this puts 5, 0 and 3 in slots 3, 2 and 1, leaving slot 0
					// for the crit glyph. The loop divides the iValue field itself down to 0.
					n = iValue %10;
					iValue /= 10;
					battleNumber[m] = new BattleNumber(tex[n]);
					m--;
				}
				
			}
			else
			{
				battleNumber[m] = new BattleNumber(tex[iValue]);
			}
			
			if(isCrit)
			{
				battleNumber[0] = new BattleNumber(tex[10]);
			}
			else if(isBackAttack)
			{
				// The back-attack glyph always comes from the heal set, whatever glyph set was
				// chosen above.
				battleNumber[0] = new BattleNumber(CommonTexture2.NumberStyleCure[11]);
			}
		}
		
		//计算rect
		rPos.width = 0;
		rPos.height = 0;
		
		for(int i = 0; i < battleNumber.Length; ++i)
		{
			rPos.width += battleNumber[i].Width;
			
			if(rPos.height < battleNumber[i].Height)
			{
				rPos.height = battleNumber[i].Height;
			}
			
		}
	}
}

public class BattleNumber
{
	private Texture2D tex;
		
	private Rect rect;
	
	public BattleNumber(Texture2D tex)
	{
		this.tex = tex;
		// The glyph size is the texture size times Utils.imageScaleX and imageScaleY. Only its
		// position changes later.
		rect = new Rect(0f, 0f, tex.width * Utils.imageScaleX,tex.height * Utils.imageScaleY);
	}
	
	public void Action(float x,float y,float height)
	{
		rect.x = x;
		// Centres the glyph vertically in a band. For example, y 100 with height 40 and a glyph 30
		// high gives rect.y 105.
		rect.y = y + height * 0.5f - rect.height*0.5f;
	}
	
	public void Draw()
	{
		GUI.DrawTexture(rect,tex);
	}
	
	public float Width
	{
		get{
			return rect.width;
		}
	}
	
	public float Height
	{
		get{
			return rect.height;
		}
	}
	
}
}

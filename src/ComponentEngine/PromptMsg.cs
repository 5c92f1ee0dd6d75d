/*
 * Base for floating prompt messages. Action advances a state code and returns it, Draw renders the
 * message, and CalculatePos places rPos above a name rect. Subclasses share the timing, position
 * and scale fields.
 */
using UnityEngine;

namespace ComponentEngine
{
public class PromptMsg {
	
	public const int STATE_DELAY = 0;
	public const int STATE_DRAW = 1;
	public const int STATE_OVER = 2;
	public const int STATE_DELAY_END = 3; //延迟结束等待下一次位移计算.
	
	public const int STATE_WAIT = 4;
	
	//StateDraw的状态
	public const int STATE_DRAW_SCALE = 1;// 缩放大小
	public const int STATE_DRAW_DIS = 2;//向上位移
	
	public int state;
	public EMsgType msgType;
	
	protected Rect rPos;
	protected float fStartY;
	protected float fStartX;
	protected float fStartTime;
	
	protected float fDelay;
	protected float fDuration;
	protected float iScaleSize = 1f;
	
	protected const float ALL_UP_DIS = 88f;//上升距离
	protected const float ALL_UP_TIME = 1f;//上升时间
	
	public PromptMsg()
	{
		
	}
	
	public virtual int Action()
	{
		return -1;
	}
	
	public virtual void Draw()
	{
		
	}
	
	//位移.
	public virtual Rect CalculatePos( Rect nameRect , float height = 0)
	{
		return new Rect();
	}
	
	public float PosY
	{
		// Write-only: assigning a value shifts the start height up by that value.
		set{fStartY -= value;}
	}
	
	public float Bottom
	{
		get{return rPos.y + rPos.height;}
	}
	
	/// <summary>
	/// One static buffer shared by every instance; its ten slots hold all digits of any int.
	/// </summary>
	private static int[] number = new int[10];
	public void DrawBattleNumber(int value, float size,float x,float y,float width,float height, Texture2D[] tex)
	{
		if(tex == null )
			return;
		int val = Mathf.Abs(value);
		int i = 0;
		int tmp_value = val;
		if(val >= 10)
		{  
			while(val != 0)
			{
				tmp_value = val %10;
				val /= 10;
				number[i] = tmp_value;
				tmp_value = val;
				i++;
			}
		}
		else
		{
			number[0] = val;
			i++;
		}
		if(value >= 0)
		{
			float numberW = width * size;
			float numberH = height * size;
			
			// Digits are right-aligned to end at x. For example, 42 with width 10 and size 1.5
			// starts at x − 30. Negative values draw nothing.
			float numberX = x - i*numberW;
			
			for(int j = i-1; j >= 0; j--)
			{
				GUI.DrawTexture(new Rect(numberX,y,numberW,numberH),tex[number[j]]);
				numberX += numberW;
			}
		}
	}
	
}
}

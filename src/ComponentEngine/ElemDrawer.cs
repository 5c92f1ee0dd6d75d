/*
 * Draws an element icon whose remaining time counts down in Update. The icon stays opaque until 6
 * s remain. It then blinks by fading alpha from 1 to 0, one cycle per second until 3 s remain and
 * one per 0.5 s after that. Draw applies the alpha through a shared tinted material.
 */
using UnityEngine;

namespace ComponentEngine
{
public class ElemDrawer
{
	const float STATE_END = 6;
	const float STATE_OVER = 3;
	const float STATE_END_SPEED = 1;
	const float STATE_OVER_SPEED = 0.5f;
	public ElemImplement elem_data;
	string str_con;
	
	private Texture2D tex;
	
	float  time;
	
	float alpha = 1;
	float start_time;
	
	float t = -1;
	
	public ElemDrawer (ElemImplement elem,float time,int tex_id)
	{
		str_con = Resource.GetResourceName(tex_id);
		elem_data = elem;
		this.time = time;
		tex = Resource.GetIcon(str_con, 60, 60);
		alpha = 1;
		start_time = Time.time;
	}
	
	private static Material flashTextureMaterial = new Material(Shader.Find("TalraLia/UI Effect/Alpha Blended"));
	
	public void FreeIcon()
	{
		if (tex != null)
		{
			Resource.FreeIcon(str_con);
		}
	}
	
	public void Update()
	{
		time -= Time.deltaTime;
		
		if(time < STATE_OVER)
		{
			if(t == -1)
				start_time = Time.time;
				
			if( t >= 1)
			{
				start_time = Time.time;
			}
			
			// The fade restarts each time t reaches 1. For example, 0.25 s into a cycle gives t
			// 0.5 and alpha 0.5.
			t = (Time.time - start_time) / STATE_OVER_SPEED;
			alpha = Mathf.Lerp(1.0f,0.0f,t);
			
		}
		else if(time < STATE_END)
		{
			if( t >= STATE_END_SPEED)
			{
				start_time = Time.time;
			}
			t = (Time.time - start_time) / STATE_END_SPEED;
			alpha = Mathf.Lerp(1.0f,0.0f,t);	
		}
	}
	
	public void Draw(Rect rect)
	{
		
		if(tex == null || Event.current.type != EventType.Repaint)
			return;
			
		flashTextureMaterial.SetColor("_TintColor",new UnityEngine.Color(1.0f,1.0f,1.0f,alpha));
		
		UnityEngine.Graphics.DrawTexture(rect,tex,flashTextureMaterial);
	}
}
}

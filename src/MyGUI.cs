/*
 * Draws outlined text in Unity's immediate-mode GUI, and builds buttons and selection grids whose
 * captions use that outline. Button and SelectionGrid let Unity handle clicks with empty captions.
 * They then copy font settings from the caller's style into the shared NameStyle and pass it to
 * Label, which draws the outline and the caption. NameStyle and FrameStyle are static and reused
 * on every call, so their settings reflect the most recent call.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class MyGUI  {

	private const float fcolor=1f/255f;
	
	
	public static string[] textsNuLL;
	public static GUIStyle NameStyle=new GUIStyle();//名称 
	public static GUIStyle FrameStyle=new GUIStyle();//边框   
	public static Color FrameColor=new Color(0.337254902f, 0.219607843f, 0.117647059f);
	public static float fFramePix=1.5f;
	
	/// <summary>
	/// Returns true in the frame of the click and draws no caption then; otherwise it draws the
	/// caption with an outline fFramePix wide.
	/// </summary>
	public static bool Button(Rect rect, string strName, GUIStyle btnStyle){
		if(UnityEngine.GUI.Button(rect,string.Empty,btnStyle))
		{
			return (true);
			
		}
		
		NameStyle.font=btnStyle.font;
		NameStyle.fontSize=btnStyle.fontSize;		
		NameStyle.alignment=btnStyle.alignment;
		NameStyle.wordWrap=btnStyle.wordWrap;
		NameStyle.normal.textColor=btnStyle.normal.textColor;
		Label(rect,strName,NameStyle,fFramePix);
		return (false);
	}
	
	public static void Label(Rect rect,string strContent,GUIStyle style, float fFramePix=1)
	{	
		// The outline takes five label draws, so they run only in the Repaint event, and layout
		// and input events return at once.
		if(Event.current.type !=EventType.Repaint)
		{
			return;	
		}
			
		FrameStyle.font=style.font;
		FrameStyle.fontSize=style.fontSize;		
		FrameStyle.alignment=style.alignment;
		FrameStyle.wordWrap=style.wordWrap;
		
		FrameStyle.normal.textColor=MyGUI.FrameColor;
		
		// Strips everything between angle brackets so the outline copies ignore rich-text tags,
		// e.g. "<b>Hi</b>" becomes "Hi".
		string htmlstr=Regex.Replace(strContent,"<[^>]+>",string.Empty);
		
		UnityEngine.GUI.Label(rect,string.Empty,style);
		// Four copies shifted right, left, down and up by fFramePix form the outline; with 1.5
		// they sit at x±1.5 and y±1.5.
		UnityEngine.GUI.Label(new Rect(rect.x+fFramePix, rect.y, rect.width, rect.height),htmlstr,FrameStyle);
		UnityEngine.GUI.Label(new Rect(rect.x-fFramePix, rect.y, rect.width, rect.height),htmlstr,FrameStyle);
		UnityEngine.GUI.Label(new Rect(rect.x, rect.y+fFramePix, rect.width, rect.height),htmlstr,FrameStyle);
		UnityEngine.GUI.Label(new Rect(rect.x, rect.y-fFramePix, rect.width, rect.height),htmlstr,FrameStyle);
		
		FrameStyle.normal.textColor=style.normal.textColor;
		// The original text, tags kept, is drawn last on top in the style's own color.
		UnityEngine.GUI.Label(rect,strContent,FrameStyle);

	}		
    
    public static int SelectionGrid(Rect rect, int selected, string[] texts, int xCount,GUIStyle btnStyle)
    {		
    	if(xCount>texts.Length)
    	{
    		xCount=texts.Length;
    	}
    	// Unity gets an all-null caption array of the same length, so it draws only the cells and
    	// handles selection.
    	textsNuLL=new string[texts.Length];
    	selected= UnityEngine.GUI.SelectionGrid(rect,selected, textsNuLL, xCount,btnStyle);
    	
    	Rect[] rects=new Rect[texts.Length];
    	float xcut=rect.width/xCount;
    	// Cells fill row by row: with 5 texts, xCount 3 and a 300x100 rect, xcut is 100, ysize is
    	// 2 and ycut is 50, so item 4 lands at x+100, y+50.
    	int ysize=(int)Mathf.Ceil(rects.Length/((float)xCount));
    	float ycut=rect.height/ysize;
    	for(int i=0;i<rects.Length;i++)
    	{
    		float xpos=(i%xCount)*xcut;
    		float ypos=((i-i%xCount)/xCount)*ycut;
    		rects[i]=new Rect(rect.x+xpos,rect.y+ypos,xcut,ycut);
    	}
    	NameStyle.font=btnStyle.font;
    	NameStyle.fontSize=btnStyle.fontSize;		
		NameStyle.alignment=btnStyle.alignment;
		NameStyle.wordWrap=btnStyle.wordWrap;
		
		for(int j=0;j<rects.Length;j++)
    	{			
			// Only the selected cell's caption takes the onNormal text color.
			if(selected==j)
			{
				NameStyle.normal.textColor=btnStyle.onNormal.textColor;
			}
			else
			{
				NameStyle.normal.textColor=btnStyle.normal.textColor;	
			}			
			Label(rects[j],texts[j],NameStyle,1);
    	}
    
    	return selected;
    }
	
	
}

/*
 * Plain data record that Props.InitOrigon fills with a GUI id, a description and string
 * parameters.
 */
using UnityEngine;
public class Origion
{
	public int iGUI;
	public string strName;
	public string strDes;
	
	public Texture2D icon;
	public string[] parms;
	
	public Origion()
	{
	}
}

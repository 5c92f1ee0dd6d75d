/*
 * Describes an item template and the ways to obtain it. InitOrigon parses a source string into
 * Origion entries, Clone copies a template, and LoadIcon fetches or frees the icon.
 * HandleToGetProps opens the store, a single source GUI, or a list of sources.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Props
{
	public int iTempleteId;
	public string strName;
	public string strIcon;
	public string strModel;
	public string strDes;
	
	public int iBigType;
	public int iMaxStack;
	protected int iGold;
	
	public Texture2D icon;
	
	public short iQuality;
	public short iLevel;
	
	public string strEvent;

	public int iCurrStack;
	
	public Origion[] origions;
	public bool isOrigionSystemOpen;

	public Props ()
	{
	}

	public void InitOrigon ( string str_origion )
	{
		if ( str_origion == null )
			return;

		// For example, "12,desc,3,5|~" yields one entry with iGUI 12, strDes "desc" and parms
		// ["3","5"]; the "~" entry is skipped.
		string[] ogons = str_origion.Split ( new char[] { '|' } );
		if ( ogons == null || ogons.Length < 1 )
			return;
		
		List<Origion> temp = new List<Origion> ();
		// Templates 4 to 999 start closed and open only if one parsed entry names a GUI that
		// GUIDef reports open; other ids are always open.
		if(iTempleteId > 3 && iTempleteId < 1000){
			isOrigionSystemOpen = false;
		}else{
			isOrigionSystemOpen = true;
		}
		for ( int i = 0; i < ogons.Length; i ++ ) {
			string[] infos = ogons [i].Split ( new char[] { ',' } );
			if ( infos == null || infos.Length < 1 )
				continue;
			
			// A malformed entry is skipped silently: a non-numeric id makes int.Parse throw, and
			// an entry with no description makes infos[1] throw.
			try {
				
				if ( infos [0] == "~" || infos [0] == "-1" )
					continue;
				
				Origion origion = new Origion ();
				origion.iGUI = int.Parse ( infos [0] );
				origion.strDes = infos [1];
				origion.parms = new string[infos.Length-2];
				CommonTexture2.GetGUIBaseInfo ( ref origion );
				
				for ( int j = 2; j < infos.Length; j ++ ) {
					origion.parms [j-2] = infos [j];
				}
				if(GUIDef.IsSystemOpen(origion.iGUI) && iTempleteId > 3 && iTempleteId < 1000){
					isOrigionSystemOpen = true;
				}
				temp.Add ( origion );
				
			} catch ( System.Exception ) {
			}
		}
		origions = temp.ToArray ();
		temp.Clear ();
	}

	public static Props Clone ( Props propTemplete )
	{
		if ( propTemplete == null ) {
			return null;
		}
		
		Props prop = new Props ();
		prop.iTempleteId = propTemplete.iTempleteId;
		prop.strName = propTemplete.strName;
		prop.strIcon = propTemplete.strIcon;
		prop.strModel = propTemplete.strModel;
		prop.strDes = propTemplete.strDes;
		prop.iBigType = propTemplete.iBigType;
		prop.iMaxStack = propTemplete.iMaxStack;
		prop.iGold = propTemplete.iGold;
		prop.iQuality = propTemplete.iQuality;
		prop.iLevel = propTemplete.iLevel;
		prop.strEvent = propTemplete.strEvent;
		// origions is shared by reference; icon, iCurrStack and isOrigionSystemOpen keep their
		// defaults.
		prop.origions = propTemplete.origions;
		
		return prop;
	}

	public void LoadIcon ( bool free = false )
	{
		// Freeing goes by icon name, only when an icon was loaded, and leaves the icon field set.
		if ( free ) {
			if ( iTempleteId < 0 )
				return;
				
			if ( icon != null ) {
				Resource.FreeIcon ( strIcon );
			}
		} else {
			if ( iTempleteId < 10 && iTempleteId > 0 ) {
				int index = Mathf.Abs(iTempleteId);
				// For example, id 5 with four icons clamps to index 3.
				index = Mathf.Clamp(index , 0 ,CommonTexture2.EconomicIcon.Length - 1);
				icon = CommonTexture2.EconomicIcon [index];
			} else {
				icon = Resource.GetIcon ( strIcon, 60, 60, false, false );
			}
		}
	}
	
	public void HandleToGetProps(int gui_id)
	{
		switch ( iTempleteId ) {
		case 1:
			Control.guiManager.OpenGUI ( new FocusTipsInfoGUI ( 0.5f, string.Format(S._("需求元宝不足,自动前往购买!")), false, OpenGUI) );
			break;
		case 2:
			Control.guiManager.OpenGUI ( new FocusTipsInfoGUI ( 0.5f, string.Format(S._("需求铜钱不足,自动前往购买!")), false, OpenGUI) );
			break;
		default:
			if ( origions != null ) 
			{
				// A lone source opens its GUI directly with the caller's GUI name, unless that GUI
				// is 57; in that case, as with several sources, the list GUI opens.
				if(origions.Length == 1 && origions[0].iGUI != 57)
				{
					Control.guiManager.OpenGUIById(origions[0].iGUI, origions[0].parms, GUIDef.GetGuiNameById(gui_id));
				}else
				{
					Control.guiManager.OpenGUI(new OrigionGUI(origions));
				}
			} else {
				Control.guiManager.OpenGUI ( new TipsInfoGUI(2.0f, S._("获取途径不明!")) );
			}
			break;
		}
	}
	
	private void OpenGUI ()
	{
		// The tip's callback for ids 1 and 2 reuses an open store (GUI 57) and switches its tab,
		// or opens a new one.
		StoreGUI shop = (StoreGUI)Control.guiManager.FindGUI(57);
		switch ( iTempleteId ) {
			case 1:
				if(shop == null)
				{
					Control.guiManager.OpenGUI ( new StoreGUI ( EStoreType.EIngot ) );
				}else{
					shop.SetFoucs(true);
					shop.SetShowTab( EStoreType.EIngot );
				}
				break;
			case 2:
				if(shop == null)
				{
					Control.guiManager.OpenGUI ( new StoreGUI ( EStoreType.ECoins) );
				}else{
					shop.SetFoucs(true);
					shop.SetShowTab(EStoreType.ECoins);
				}
				break;
			case 5:
			case 4:
				break;
		}
	}
}

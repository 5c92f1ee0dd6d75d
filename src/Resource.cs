/*
 * Resolves resource directories, loads the startup config into Config, reads an id-to-name table,
 * and loads textures and prefabs through a string-keyed cache of GameResource entries. ReadConfig
 * sets Config values, among them the language and the external-resource flag. The directory, UI
 * and image methods then read those values. GetIcon and GetPrefab call Process(true) on a cached
 * entry and add a new entry on a miss. FreeIcon and FreePrefab remove an entry only when its
 * Process(false) returns true.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class Resource : MonoBehaviour {

	public static string R_DIR = "AllRes/";		//资源目录，不能随意更改
	/// <summary>
	/// Until CheckDir runs, this is the folder where ReadConfig looks for config.txt.
	/// </summary>
	public static string S_DIR = Application.dataPath + "/pc_data/";
	public static string I_DIR;
	
	public static string IMAGE_DIR = "i/";
	public static string AUDIO_DIR = "au/";
	public static string DAT_DIR = "d/";
	public static string ACTOR_DIR = "a/";
	public static string SCENE_DIR = "sc/";
	public static string SKILL_DIR = "sk/";
	public static string EFFECT_DIR = "ef/sk/";
	public static string AI_DIR = "bt/";
	public static string GUIDE_DIR = "st/";

	//界面名称
	public static GUIResource loginRes;

	//资源ID与资源名映射
	private static Dictionary<string,GameResource> allResource=new Dictionary<string,GameResource>();
	private static Dictionary<int, string> allResName=new Dictionary<int, string>();

	// 特殊API资源
	public static Material logoEffectMat;
	
	//页面
	public static GUIResource tipsRes;
	public static Texture2D guiFullScreenBGTexture = null;
	public static string curLoadingTips;
	
	/// <summary>
	/// These fields are static, so ImageFile_ExtraRes shares them across calls.
	/// </summary>
	private static FileStream fs;
	private static byte[] data;

	/// <summary>
	/// With external resources, R_DIR gets a file: scheme prefix while S_DIR stays a plain path.
	/// Every subdirectory field is rebuilt from S_DIR, so repeated calls do not stack prefixes.
	/// </summary>
	public static void CheckDir()
	{
		if(Config.EXTERNAL_RES)
		{
			string sddir=DeviceInterface.GetSDDir();//pc return "";
			Debuger.Log("sddir="+sddir);
			R_DIR = "file:"+sddir+"/zhuiyaoji2/";
			S_DIR = sddir + "/zhuiyaoji2/";
			I_DIR = sddir + "/zhuiyaoji2/PrintScreen/";
		}
		else
		{
			R_DIR = "AllRes/";
			S_DIR = "AllRes/";
		}
		
		IMAGE_DIR=S_DIR+"i/";
		AUDIO_DIR = S_DIR+"au/";
		DAT_DIR = S_DIR+"d/";
		ACTOR_DIR = S_DIR+"a/";
		SCENE_DIR = S_DIR+"sc/";
		SKILL_DIR = S_DIR+"sk/";
		EFFECT_DIR = S_DIR+"ef/sk/";
		AI_DIR = S_DIR+"bt/";
		GUIDE_DIR = S_DIR+"st/";
	}

	public static void LoadLoginRes(bool load = true)
	{
		// Passing false frees the existing loginRes, so an earlier call with true must have
		// created it.
		if(load)
		{
			loginRes = new GUIResource("LoginGUI",true);
		}else{
			loginRes.Free();
		}
	}

	public static void LoadAllResNameFromDat()
	{
		FileIO fileIo = new FileIO("ti_sucai.dat",true);	
		if(fileIo.CheckFile())
		{
			// Format: a short entry count, then for each entry an int id, an int that is skipped
			// and a string name. An exception stops the loop, keeps the entries already added and
			// is only logged.
			try{
		  	int size = fileIo.GetShort();
			Debuger.Log("ti_sucai = "+size);
			for(int i=0;i<size;i++)
			{
				int resId = fileIo.GetInt(); 
				fileIo.GetInt();//path+popedom
				string resName = fileIo.GetString();
				// A repeated id keeps its first name.
				if(!allResName.ContainsKey(resId))
				{
					allResName.Add(resId,resName);	
				}
			} 
			}catch(Exception e){ Debuger.Log(e.ToString()); }
			data=null;
			fileIo.Close();
		}
	}	
	

	public static Texture2D LoadUI(string strName,Type systemTypeInstance)
	{
		Texture2D tex=null;
		
		// Tries the language folder first: strName "btn" with language "en" gives "UI/en/btn",
		// then falls back to "UI/btn".
		string iconPath = "UI/"+Config.language+"/"+strName;
		tex = (Texture2D)UnityEngine.Resources.Load(iconPath, typeof(Texture2D));
		if(tex==null)
		{
			string noneLanguageIconPath = "UI/"+strName;
			tex = (Texture2D)UnityEngine.Resources.Load(noneLanguageIconPath, typeof(Texture2D));
		}
	    
		return tex;
	}
	
	public static Texture2D LoadUI(string dir,string strName,Type systemTypeInstance)
	{
		Texture2D tex=null;
		
		// dir is joined without a separator, so it must end in "/": dir "shop/" gives
		// "UI/shop/en/btn", then "UI/shop/btn".
		string iconPath = "UI/"+dir+Config.language+"/"+strName;
		tex = (Texture2D)UnityEngine.Resources.Load(iconPath, typeof(Texture2D));
		if(tex==null)
		{
			string noneLanguageIconPath = "UI/"+dir+strName;
			tex = (Texture2D)UnityEngine.Resources.Load(noneLanguageIconPath, typeof(Texture2D));
		}
	    
		return tex;
	}
	
	public static Texture2D GetIcon(string id,int w = 1,int h = 1,bool minmip=false,bool istexture=false)
	{
		if(id==null || id==string.Empty){return null;}

		if(allResource.ContainsKey(id))
		{
			GameResource gameResource = allResource[id];
			gameResource.Process(true);
			return gameResource.tex;
		}
		Texture2D tex=null;

		if(Config.EXTERNAL_RES)
		{		
			tex=ImageFile_ExtraRes(id, w, h,minmip,istexture);
		}else{
			tex=ImageFile(id, w, h,minmip,istexture);
		}
		
		// When no image is found, id is replaced by "_icon". The fallback is then cached under
		// "_icon", and a later request for the same id reads from storage again.
		if(tex==null)
		{			
			id="_icon";
			if(allResource.ContainsKey(id))
			{
				GameResource gameResource = allResource[id];
				gameResource.Process(true);
				return gameResource.tex;
			}
			
			if(Config.EXTERNAL_RES)
			{
				tex=ImageFile_ExtraRes(id, w, h,minmip,istexture);
			}else{
				tex=ImageFile(id, w, h,minmip,istexture);	
			}
			// If "_icon" is also missing, a null texture is cached under that key.
			GameResource newGameResource = new GameResource(tex,10);
			allResource.Add(id,newGameResource);
		}
		else
		{			
			GameResource newGameResource = new GameResource(tex,10);
			allResource.Add(id,newGameResource);
		}		
		
		return tex;	
	}
	
	public static Texture2D ImageFile_ExtraRes(string name,int w,int h,bool minmip=false,bool istexture=false)
	{
		// Looks for name.i directly under IMAGE_DIR, then under the current language subfolder.
		string filename=IMAGE_DIR+name+".i";

		if(!File.Exists(filename))
		{
			filename = IMAGE_DIR +Config.language+"/"+name+".i";
			if(!File.Exists(filename))
			{
				Debug.Log("Resource:ImageFile:图标文件不存在！！！");
				return null;
			}
		}
		 fs = File.OpenRead(filename);
 	     data = new byte[fs.Length];
         fs.Read(data,0,(int)fs.Length);
		 // The first eight bytes are overwritten with a fixed header before decoding, so the file
		 // must be at least eight bytes long.
		 data[0] = 0x89;
		 data[1] = 0x50;
		 data[2] = 0x4E;
		 data[3] = 0x47;
		 data[4] = 0x0D;
		 data[5] = 0x0A;
		 data[6] = 0x1A;
		 data[7] = 0x0A;
		 // LoadImage replaces the texture's size with the decoded image's, so w and h only set the
		 // starting size.
		 Texture2D texture = new Texture2D(w,h,TextureFormat.ARGB32,minmip,istexture);
		 texture.LoadImage(data);
		 data=null;
		if(fs!=null)
        {
			fs.Flush();   
			fs.Dispose();   
			fs.Close();
			fs=null;
       	}
		return texture; 	
	}
	
	public static Texture2D ImageFile(string name,int w,int h,bool minmip=false,bool istexture=false)
	{
		// Loads from a Resources folder; in internal mode, CheckDir makes IMAGE_DIR the relative
		// path "AllRes/i/".
		TextAsset t = (TextAsset)UnityEngine.Resources.Load(IMAGE_DIR + name+".i",typeof(TextAsset));//i+path+.i
		if(t==null)
		{
			t = (TextAsset)UnityEngine.Resources.Load(IMAGE_DIR +Config.language+"/"+name+".i",typeof(TextAsset));  //i+path + name
			if(t==null)
			{
				return null;
			}
		}
		     
		byte[] bytes = t.bytes;
		bytes[0] = 0x89;
		bytes[1] = 0x50;
		bytes[2] = 0x4E;
		bytes[3] = 0x47;
		bytes[4] = 0x0D;
		bytes[5] = 0x0A;
		bytes[6] = 0x1A;
		bytes[7] = 0x0A;
		Texture2D tex = new Texture2D(w,h,TextureFormat.ARGB32,minmip,istexture);
		tex.LoadImage(bytes);
		bytes = null;
		// The TextAsset is unloaded once it is decoded.
		UnityEngine.Resources.UnloadAsset(t);//清除资源
		t = null;
		return (tex);
	}

	public static GameObject GetPrefab(string name)
	{
		if(name== null || name==string.Empty) return null;
		if(allResource.ContainsKey(name))
		{
			allResource[name].Process(true);
			return allResource[name].go;
		}
		// A prefab that fails to load is still cached, as a null entry under its name.
		GameObject go = (GameObject)UnityEngine.Resources.Load("Prefab/"+ name, typeof(GameObject));
		GameResource info = new GameResource(go,20);
		allResource.Add(name,info);	
		return go;
	}
	
	public static string GetResourceName(int resID)
	{
		if(allResName.ContainsKey(resID))
		{
			return allResName[resID];
		}
		// For an unknown id this returns the text "null", not a null reference.
		return "null";
	}
	
	public static void FreeIcon(string name)
	{
		FreeResouce(name);
	}
	
	public static void FreePrefab(string name)
	{
		FreeResouce(name);
	}

	public static void ReadConfig()
	{
		bool internalconfig=false;
		
		// Opening config.txt here only tests that it can be read; any exception switches to the
		// "config" TextAsset in Resources.
		try{
			StreamReader sr = null; 
			sr = new StreamReader(S_DIR+"config.txt"); 
		}catch(Exception){internalconfig=true;}
		
		
		string json_str=null;
		if(internalconfig)
		{			
			TextAsset txtasset = (TextAsset)UnityEngine.Resources.Load("config", typeof(TextAsset)); 
			json_str = txtasset.text; 
			UnityEngine.Resources.UnloadAsset(txtasset);

			txtasset = null;
		}else{
			string path = S_DIR+"config.txt";
            StreamReader sr = new StreamReader(path);
			if(sr!=null)
			{
				json_str=sr.ReadToEnd();
				sr.Close();
				sr=null;
			}
		}		
		
		// Each value is read as a string. Flags go through int.Parse, and only 1 counts as true. A
		// missing key throws from the dictionary indexer.
		Dictionary<string, object> json=MicroJSON.Deserialize(json_str) as Dictionary<string, object>;
		
		Config.isDebugLog = (int.Parse((string)json["debug_log"]) == 1 ? true : false);
		Debuger.EnableLog=Config.isDebugLog;
		Config.ver =(string)json["client_ver"];				//版本号
		Config.resourceVer=(string)json["res_ver"]; 			//资源版本号
		Config.buildTime=(string)json["build_time"];			//编包时间
		Config.CHANNEL_ID=(string)json["channel_id"];			//渠道编号
		Config.CHANNEL_NAME=(string)json["channel_name"];		//渠道名
		Config.EXTERNAL_RES = (int.Parse((string)json["extra_res"]) == 1 ? true : false);		//外加文件
		
		Config.CHANNEL_NO=DeviceInterface.GetChannelNo();		//渠道编号
		Config.DEVICE_ID=DeviceInterface.GetDeviceID();			//机器ID
		
		UpdateManager.DOWNLOAD_URL=(string)json["download_url"];//下载url
		
		string aURL = (string)json["award_url"];//奖励界面
		string pvpURL = (string)json["pvp_url"];//pvp界面
		
		Control.netManager.InitUrl(aURL);
		
		Config.enableUpdate=(int.Parse((string)json["enable_update"]) == 1 ? true : false);//是否启动更新
		Config.enableInstall=(int.Parse((string)json["enable_install"]) == 1 ? true : false);//是否启动安装

		Config.enablePay=(int.Parse((string)json["enable_pay"]) == 1 ? true : false);			//是否启动支付
		Config.language = (string)json["lang"];
		json=null;
		
		// The channel id read from the file is replaced here by the one the device reports.
		Config.CHANNEL_ID=DeviceInterface.GetChannelID();
		
		// With extra_res set to 1, this method does not call CheckDir, so the directory fields
		// stay as they were.
		if(!Config.EXTERNAL_RES)
		{
			CheckDir();
		}	
	}
	
	public static void FreeAllResouces()
	{
		// Entries are dropped without calling Process(false) on them.
		allResource.Clear() ; //释放进程内的所有静态物体
	}
	
	private static void FreeResouce(string name)
	{
		if(name == null || name == string.Empty) return;
		if(allResource.ContainsKey(name))
		{
			// The result of Process(false) decides removal; otherwise the entry stays cached.
			if(allResource[name].Process(false))
			{
				allResource.Remove(name);
			}
		}
	}
}

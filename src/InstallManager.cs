/*
 * Copies the resource files bundled as text assets under AllRes into the folder at Resource.R_DIR,
 * one step per frame while Control is in its install status. Install parses the AllRes/file_list
 * listing, creates the folders and sets status to reading. Update then cycles read, write and next
 * for each entry until Finish saves the listing to client/fl.dat and the build time to
 * client/build.dat. Once build.dat matches the current build time, Install returns true and copies
 * nothing.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class InstallManager : MonoBehaviour
{
	public class FileInfo
	{
		public string name;
		public string md5;
		public string size;
		public FileInfo()
		{
		}
	}
	
	/// <summary>
	/// Never assigned, so it holds 0; it means both not yet started and halted after a write error.
	/// </summary>
	private int STATUS_INIT;
	public static int STATUS_FINISH = 4;
	
	// 拷贝文件
	private int STATUS_READ	= 1;	// 读取文件
	private int STATUS_WRITE= 2; 	// 写文件
	private int STATUS_NEXT	= 3;	// 读取下一个文件

	private int status;
	private int currentFileIndex;
	private int currentInstallSize;
	private int maxInstallSize;
	private string lengthStr;
	private string sizeStr;	
	private byte[] fileData;
	private InstallManager.FileInfo[] fileInfo;
	private TextAsset asset;

	void Start () {
		status	= STATUS_INIT;
	}
	
	void Update () {
		if (Control.gameStatus != Control.STATUS_INSTALL) {
			return;
		}
		
		if(status == STATUS_INIT) {
			return;
		} else
		if(status == STATUS_READ) {
			HandlerReadFile();
		} else
		if(status == STATUS_WRITE) {
			HandlerWriteFile();
		} else
		if(status == STATUS_NEXT) {
			HandlerNextFile();
		} else
		if(status == STATUS_FINISH) {
			return;
		}
	}
	
	// Creates the client folder and the folder of every listed file.
	private void SetupDir() {
		Directory.CreateDirectory(Resource.R_DIR + "client/");
		foreach (InstallManager.FileInfo info in fileInfo) {
			Directory.CreateDirectory(Path.GetDirectoryName(Resource.R_DIR + info.name));
		}
	}

	// 使用Asset方式安装
	public bool Install() {
		if(IsInstalled()) {
			return true;
		}

		TextAsset finalAsset = (TextAsset)Resources.Load("AllRes/file_list",typeof(TextAsset));
		string[] finalLines = finalAsset.text.Split('\n');
		lengthStr = finalLines[0].Trim ();
		Debuger.Log ("lengthStr=" + lengthStr);
		sizeStr = finalLines[1].Trim ();
		Debuger.Log ("sizeStr=" + sizeStr);
        maxInstallSize = int.Parse ( sizeStr );
		Debuger.Log ("maxInstallSize=" + maxInstallSize);
		
		fileInfo = new InstallManager.FileInfo[int.Parse ( lengthStr )];
		int index = 0;
		for (int i = 2; i < finalLines.Length; i+=3 ) {
			fileInfo[index] = new InstallManager.FileInfo ();
			fileInfo[index].name = finalLines[i    ].Trim ();
			fileInfo[index].md5  = finalLines[i + 1].Trim ();
			fileInfo[index].size = finalLines[i + 2].Trim ();
			index ++;
		}
		finalLines =null;
		SetupDir();
		Resources.UnloadAsset(finalAsset);
		finalAsset =null;

		currentFileIndex	= 0;
		currentInstallSize	= 0;
		status = STATUS_READ;
		
		// False means copying has only started; Update carries it out over later frames.
		return false;
	}

	// 读取文件
	private void HandlerReadFile() {
		string path = "AllRes/";
		path += fileInfo[currentFileIndex].name;
		asset = (TextAsset)Resources.Load(path,typeof(TextAsset));
		if(asset != null) {
			fileData = asset.bytes;	
			path = null;
			status = STATUS_WRITE;	
		} else {
			// A missing asset is skipped without writing, yet its entry is still saved to fl.dat.
			HandlerNextFile();
		}
	}
	
	// 写文件
	private void HandlerWriteFile() {
		string filePath = Resource.R_DIR + fileInfo[currentFileIndex].name;
		try {
			if(File.Exists (filePath)) {
				// OpenWrite does not truncate an existing file, so deleting it first keeps a
				// shorter new file from keeping old trailing bytes.
				File.Delete (filePath);
			}
			FileStream fs = File.OpenWrite (filePath);
			fs.Write(fileData, 0, fileData.Length);
			fs.Flush();
			fs.Close();
			currentInstallSize += fileData.Length;
			fileData = null;
			Resources.UnloadAsset(asset);
			asset = null;
			status	= STATUS_NEXT;
		}
		catch(Exception e) {
			Debuger.Log ("InstallManager------------Error " + filePath);
			Debuger.Log (e.StackTrace);
			// Returning to STATUS_INIT stops Update from driving the copy, and nothing retries it.
			status	= STATUS_INIT;
			
			InstallErrorQuestion quest = new InstallErrorQuestion();
			ShowInfoGUI info = new ShowInfoGUI(false, S._("安装失败！手机容量不足或者储存卡错误！"), string.Empty);	
			info.SetGUIEvent(quest);
			Control.guiManager.OpenGUI(info);
		}
	}
	
	// 读取下一个文件
	private void HandlerNextFile() {
		currentFileIndex ++;
		// With 3 entries, the index reaches 3 after the last file and Finish runs.
		if(currentFileIndex >= fileInfo.Length) {
			Finish();
		} else {
			status = STATUS_READ;
		}
	}
	
	public int GetStatus() {
		return status;
	}

	public string GetCurrentInstallSizeString () {
		// Bytes to megabytes with two decimals, for example 5242880 gives "5.00".
		return (currentInstallSize/1024f/1024f).ToString ("f2");
	}
	public double GetCurrentInstallSize () {
		return currentInstallSize;
	}
	public string GetMaxInstallSizeString () {
		return (maxInstallSize/1024f/1024f).ToString ("f2");
	}
	public double GetMaxInstallSize (){
		return maxInstallSize;
	}
	
	private bool IsInstalled() {
		return CheckBuildTime();
	}
	
	// 结束安装
	private void Finish () {
		Debuger.Log ("InstallManager---Finish");
		List<string> lines = new List<string>();
		lines.Add (lengthStr);
		lines.Add (sizeStr);
		for (int i = 0; i < fileInfo.Length; i ++) {
			lines.Add (fileInfo[i].name);
			lines.Add (fileInfo[i].md5);
			lines.Add (fileInfo[i].size);
		}
		
		string path = Resource.R_DIR + "client/fl.dat";
		if (File.Exists (path)){
			File.Delete (path);
		}
		// fl.dat repeats the file_list layout: count, total size, then name, md5 and size for each
		// entry.
		File.WriteAllLines (path, lines.ToArray ());
		lines.Clear ();
		lines = null;
		
		// build.dat is written last, so an install cut short is not taken as complete on the next
		// run.
		SaveBuildTime();
		fileInfo = null;
		fileData = null;
		status	 = STATUS_FINISH;	
	}
	
	// 保存安装完成标识
	private void SaveBuildTime() {
		string filePath = Resource.R_DIR + "client/build.dat";
		if(File.Exists (filePath)) {
			File.Delete (filePath);
		}
		// The resource version is also stored in PlayerPrefs alongside the build marker.
		PlayerPrefs.SetString("resourceVer",Config.resourceVer);
		File.WriteAllLines (filePath, new string[] { Config.buildTime });
	}
	
	// 检测是否安装过
	private bool CheckBuildTime() {
		string filePath = Resource.R_DIR + "client/build.dat";
		if(!File.Exists(filePath)) {
			return false;	
		} else {
			StreamReader reader = new StreamReader(filePath);
			if(reader != null) {
				string time = reader.ReadLine().Trim();
				reader.Close ();
				reader = null;
				// Installed only when the stored first line equals the current Config.buildTime,
				// so a different build copies everything again.
				return time.Equals(Config.buildTime);
			}
		}
		return false;
	}
	
	
}

/*
 * Checks the server for a newer client package or resource set and downloads the needed files over
 * HTTP into Resource.R_DIR, with progress saved so an interrupted download can resume.
 * ConnectServer starts a worker thread (CheckVer) that reads a JSON version file, compares
 * versions and builds serverFileInfoList, the download queue. Unity's Update then advances
 * `status` each frame: REQ_FILE opens an HTTP stream and a local file, SEND_FILE writes one chunk
 * of at most 64 KB, and SEND_FINISH moves to the next file or calls Finish. `statusCode` is a
 * read-once signal that Update turns into dialogs or a switch to login. DoUpdate, once the user
 * has confirmed, sets REQ_FILE to start the transfer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using LitJson;
/// <summary>
/// 资源管理器.
/// </summary>
public class UpdateManager : MonoBehaviour
{
    /// <summary>
    /// One entry of a file list: a path relative to Resource.R_DIR, its md5 text and its size in
    /// bytes. The single client-package entry is created with md5 "0"; that package is checked
    /// against filemd5 instead.
    /// </summary>
    public class FileListInfo
    {
        public string name;
        public string md5;
        public int size;
    }
	
	/// <summary>
	/// Size of fileBuffer and the most bytes one HandlerSendFileData call reads: 64 * 1024 = 65536.
	/// </summary>
	static int MAX_BYTE = 64 * 1024;
	/// <summary>
	/// Prefix for every path that RequestFile fetches. CheckVer replaces it with the version file's
	/// download_url, so only the version-file request itself uses the initial value.
	/// </summary>
	public static string DOWNLOAD_URL = "http://res.gamehost.example/dj_downloads/downloads/clients/";

    /// <summary>
    /// Values of `status`, the state Update dispatches on each frame. Normal order: CHECKUPDATE,
    /// START, COMPLETE (waiting for the user), then REQ_FILE, SEND_FILE and WAIT_DATA alternating
    /// per chunk, SEND_FINISH, and back to REQ_FILE for the next file.
    /// </summary>
    public static int STATUS_CHECKUPDATE = 1;
    public static int STATUS_START = 2;
    public static int STATUS_REQ_FILE = 3;
    public static int STATUS_SEND_FILE = 4;
    public static int STATUS_WAIT_DATA = 5;
    public static int STATUS_SEND_FINISH = 6;
    public static int STATUS_COMPLETE = 7;

    /// <summary>
    /// Values of `statusCode`. The negative ones are failures, and in the CHECKVER screen Update
    /// treats any value &lt;= STATUSCODE_ERROR, that is -1 to -5, as a reason to go straight to
    /// login.
    /// </summary>
    public static int STATUSCODE_NULL = 0;
    public static int STATUSCODE_REQUIRE_ERROR = -5;
    public static int STATUSCODE_DELAY_ERROR = -4;
    public static int STATUSCODE_NETWORK_ERROR = -3;
    public static int STATUSCODE_FILE_ERROR = -2;
    public static int STATUSCODE_ERROR = -1;
    public static int STATUSCODE_OK = 1;
    public static int STATUSCODE_SEND = 2;
    public static int STATUSCODE_FINISH = 4;
    public static int STATUSCODE_TIPSGUI1 = 5;
    public static int STATUSCODE_TIPSGUI2 = 6;
    public static int STATUSCODE_TIPS_UPDATE_CLIENT = 7;
    public static int STATUSCODE_TIPS_UPDATE_RESOURCE = 8;

    /// <summary>
    /// Values of updateType. CheckVer and the list builders set these, and Update at STATUS_START
    /// reads them to choose which prompt to show.
    /// </summary>
    private static int TYPE_NO = 0;
    private static int TYPE_CLIENT = 1;
    private static int TYPE_RESOURCE = 2;

 


    /// <summary>
    /// Values of clientUpdateType. The only one compared in this class is UPDATE_SDK, which makes
    /// CheckVer skip queuing the client package.
    /// </summary>
    public static int UPDATE_DOWNLOAD = 1;//下载地址
    public static int UPDATE_TIPS = 2;//提示版本
    public static int UPDATE_URL = 3;//打开页面
    public static int UPDATE_SDK = 4;

    /// <summary>
    /// serverFileInfoList is the download queue indexed by currectFileIndex.
    /// BuildUpdateFileListInfo narrows it to changed files, while serverFileInfoCopyList keeps the
    /// full server list so SaveFileInfoList can write it to fl.dat.
    /// </summary>
    FileListInfo[] serverFileInfoList;
    FileListInfo[] serverFileInfoCopyList;
    FileListInfo[] localFileInfoList;
    public string clientVer;
    public string resourceVer;
    public bool isLocalFileLost = false;
    /// <summary>
    /// Entries from the local fl.dat keyed by name. BuildUpdateFileListInfo compares their md5 with
    /// the server's.
    /// </summary>
    Dictionary<string, FileListInfo> localFileListDict = new Dictionary<string, FileListInfo>();
    private Dictionary<string, FileListInfo> serverFileListDict = new Dictionary<string, FileListInfo>();
    /// <summary>
    /// Reused for every chunk read. Free sets it to null.
    /// </summary>
    byte[] fileBuffer = new byte[MAX_BYTE];
    private string clientFileName;
    private int clientFileSize = 0;
    private string serverClientVer;
    private string serverResourceVer;
	
    /// <summary>
    /// First path segment of remote resource files. CheckVer overwrites it with the version file's
    /// res_dir.
    /// </summary>
    private string resourceRootDir = "data";
    private List<string> allDirsList = new List<string>();
    private Dictionary<string, string> allFilesDict = new Dictionary<string, string>();

    private bool isSendError = false;
    private bool isUpdateClient = false;
    private bool isResourceFullUpdate = false;
    /// <summary>
    /// Both fields are written by the CheckVer worker thread and by RequestFile, and also by Update
    /// on the main thread. Update polls them every frame.
    /// </summary>
    private int status = 0;
    private int statusCode = 0;
    //当前 正在软件的文件名
    string currentSendFileName;
    /// <summary>
    /// lastSendFileName is the file name stored in PlayerPrefs by the previous session.
    /// RestoreReveiceFileInfo uses it to find where to resume.
    /// </summary>
    string lastSendFileName;
    /// <summary>
    /// Byte offset to resume from inside the current file. It becomes the HTTP Range start in
    /// HandlerReqSendFile and the seek position in UpdateFile, then goes back to 0.
    /// </summary>
    private int lastSendSeek = 0;
    private double sendMaxSize = 0;//最大发送文件大小
    /// <summary>
    /// The Copy fields keep the header values of the server file list. sendMaxSize and
    /// maxFileNumber are later reduced to the files actually downloaded, but fl.dat must describe
    /// the whole set.
    /// </summary>
    private double sendMaxSizeCopy = 0;//最大发送文件大小
    private double currentSendSize = 0;//当前已经发送文件大小
    private int maxFileNumber = 0;//最大发送总文件个数
    private int maxFileNumberCopy = 0;//最大发送总文件个数

    /// <summary>
    /// Files that have finished and passed the size check, shown beside maxFileNumber.
    /// </summary>
    private int currentFileNumber = 0;//当前发送文件个数

    /// <summary>
    /// currectFileIndex points into serverFileInfoList. currentFileSeek counts the bytes of the
    /// current file on disk, including bytes already there on resume. UpdateFile compares it with
    /// the listed size once the file ends.
    /// </summary>
    private int currectFileIndex = 0;
    private int currentFileSeek = 0;
    private int updateType = TYPE_NO;
    /// <summary>
    /// Static, so values set from outside this instance are seen by CheckVer and DoUpdate.
    /// </summary>
    public static int clientUpdateType = UPDATE_DOWNLOAD;//默认下载地址
    public static string clientUpdateTips = null;
    public static string clientUpdateURL = null;

    /// <summary>
    /// Timeout for requests made while status is CHECKUPDATE. RequestFile sets isReq and
    /// toModifyStartTime. Update resets startTime on the next frame and fails after 8 seconds if
    /// isReq is still set.
    /// </summary>
    private float startTime = 0;
    private bool isReq = false;
    private bool toModifyStartTime = false;
    private Stream httpStream;

    private FileStream fileStream;


    int clientFlag = 0;
    int resFlag = 0;
    /// <summary>
    /// Set when a file must be fetched again. HandlerEndSendFile then requests the same index
    /// instead of moving on.
    /// </summary>
    bool isNeedRestartSendFile = false;
    /// <summary>
    /// Expected checksum of the client package, from the version file's md5 field.
    /// </summary>
    private string filemd5;
    private Control control;
    private Thread processThread;

    void Start()
    {
        Init();
    }
    /// <summary>
    /// The resource version comes from PlayerPrefs and falls back to Config.resourceVer when the
    /// stored value is missing or empty. Status starts at CHECKUPDATE so that Update applies the
    /// request timeout.
    /// </summary>
    private void Init()
    {
        resourceVer = ReadVer("resourceVer");
        clientVer = Config.ver;
        if (resourceVer == null || resourceVer == string.Empty)
        {
            resourceVer = Config.resourceVer;
        }
        Debuger.Log(string.Format("resourceVer={0},clientVer={1} ",resourceVer,clientVer));
        clientUpdateTips = S._("发现新的版本,是否下载升级?");
        status = UpdateManager.STATUS_CHECKUPDATE;
        statusCode = STATUSCODE_NULL;
        updateType = TYPE_NO;
    }
    /// <summary>
    /// Stores control before the thread starts. Update needs it to enter login and to build the
    /// prompts.
    /// </summary>
    public void ConnectServer(Control control)
    {
        Debuger.Log("ConnectServer");
        this.control = control;
        DoCheckVer();
    }
    public void SetupDir()
    {
    }

    private bool CheckDir()
    {
        return false;
    }
    /// <summary>
    /// PlayerPrefs.GetString returns an empty string for an absent key, which Init treats as "no
    /// saved version".
    /// </summary>
    private string ReadVer(string name)
    {
        return PlayerPrefs.GetString(name);
    }
    /// <summary>
    /// Persists the version and mirrors it in the field, so comparisons in this session see the new
    /// value.
    /// </summary>
    private void SaveClientVer(string v)
    {
        PlayerPrefs.SetString("clientVer", v);
        this.clientVer = v;
    }
    private void SaveResourceVer(string v)
    {
        PlayerPrefs.SetString("resourceVer", v);
        this.resourceVer = v;
    }
    private string GetRestartFile()
    {
        return PlayerPrefs.GetString("SendFile");
    }
    /// <summary>
    /// GetFileSeek, GetLastSendSize and GetLastFileNumber read the resume point written by
    /// SaveReveiceFileInfo. They return 0 when nothing is stored.
    /// </summary>
    private int GetFileSeek()
    {
        return PlayerPrefs.GetInt("SendFileSeek");
    }
    private double GetLastSendSize()
    {
        return PlayerPrefs.GetInt("SendSize");
    }
    private int GetLastFileNumber()
    {
        return PlayerPrefs.GetInt("FileNumber");
    }
    /// <summary>
    /// Progress percentage, clamped to 100. Example: 3,145,728 of 12,582,912 bytes gives 25. With
    /// sendMaxSize 0 the division is 0/0, and the resulting NaN is not caught by the clamp.
    /// </summary>
    public float GetCurrentSend100()
    {
        float temp = (float)(this.GetCurrentSendSize() / this.GetMaxSendSize() * 100);
        if (temp > 100)
        {
            temp = 100;
        }
        return temp;
    }
    /// <summary>
    /// Clamps currentSendSize itself before formatting, so a byte count over the total is cut down
    /// for later readers too. 5,242,880 bytes shows as "5.00".
    /// </summary>
    public string GetCurrentSendSizeString()
    {
        if (this.currentSendSize > this.sendMaxSize)
        {
            this.currentSendSize = this.sendMaxSize;
        }
        return (this.currentSendSize / (1024 * 1024)).ToString("f2");
    }
    public double GetCurrentSendSize()
    {
        return this.currentSendSize;
    }
    /// <summary>
    /// Same megabyte conversion as GetCurrentSendSizeString, without clamping.
    /// </summary>
    public string GetMaxSendSizeString()
    {
        return (this.sendMaxSize / (1024 * 1024)).ToString("f2");
    }
    public double GetMaxSendSize()
    {
        return this.sendMaxSize;
    }
    public int GetCurrentFileNum()
    {
        return this.currentFileNumber;
    }
    public int GetMaxFileNum()
    {
        return this.maxFileNumber;
    }
    public string GetCurrentSendFile()
    {
        return this.currentSendFileName;
    }
    /// <summary>
    /// Writes the resume point. size is cast to int. Calling it with empty, 0, 0, 0 clears the
    /// point, and RestoreReveiceFileInfo then sees nothing to resume.
    /// </summary>
    private void SaveReveiceFileInfo(string file, int seek, double size, int number)
    {
        PlayerPrefs.SetString("SendFile", file);
        PlayerPrefs.SetInt("SendFileSeek", seek);
        PlayerPrefs.SetInt("SendSize", (int)size);
        PlayerPrefs.SetInt("FileNumber", number);
    }
    /// <summary>
    /// Turns the saved resume point into download state. Update calls it at STATUS_START, after
    /// CheckVer has built serverFileInfoList.
    /// </summary>
    private void RestoreReveiceFileInfo()
    {
        Debuger.Log("RestoreReveiceFileInfo---------------");
        this.lastSendFileName = GetRestartFile();
        this.lastSendSeek = this.GetFileSeek();
        this.currentSendSize = this.GetLastSendSize();
        this.currentFileNumber = this.GetLastFileNumber();
        Debuger.Log("lastSendSeek=" + this.lastSendSeek);
        Debuger.Log("currentSendSize=" + this.currentSendSize);
        Debuger.Log("currentFileNumber=" + this.currentFileNumber);
       
        // All three zero means the last download finished or never started, so the state stays
        // fresh and NewFile will truncate files.
        if (this.lastSendSeek == 0 && this.currentSendSize == 0 && this.currentFileNumber == 0)
        {
            return;
        }
        // isSendError makes NewFile keep the existing file and makes the first UpdateFile call
        // seek to lastSendSeek.
        this.isSendError = true;
        if (!this.isUpdateClient) 
            {
                // Resource files restart from byte 0. The partial bytes are taken off the progress
                // total, but files finished earlier still count. Example: saved size 50000 and
                // seek 1000 give 49000 and seek 0.
                this.currentSendSize -= this.lastSendSeek;
                this.lastSendSeek = 0;
                this.currectFileIndex = -1;
                if (this.serverFileInfoList != null)
                {
                    for (int i = 0; i < this.serverFileInfoList.Length; i++)
                    {
                        if (this.serverFileInfoList[i].name.Equals(this.lastSendFileName))
                        {
                            this.currectFileIndex = i;
                            break;
                        }
                    }
                }
            
                if (this.currectFileIndex < 0)
                {
                    this.currectFileIndex = 0;
                    this.lastSendSeek = 0;
                    this.currentSendSize = 0;
                }
            } 
            else 
            {
                // The client queue holds only the package, and lastSendSeek is kept, so the
                // package resumes with a Range request at the saved offset.
                this.currectFileIndex = 0;
            }
        // Counts the bytes already on disk, so the size check at the end of the file covers the
        // whole file.
        this.currentFileSeek = this.lastSendSeek;
        Debuger.Log("lastSendSeek2=" + this.lastSendSeek);
        Debuger.Log("currentSendSize2=" + this.currentSendSize);
        Debuger.Log("currentFileNumber2=" + this.currentFileNumber);
 
    }
    /// <summary>
    /// Calls an InstallClient method on the Android current activity with the downloaded package's
    /// path, then quits the game.
    /// </summary>
    public void InstallClient()
    {
        Debuger.Log("InstallClient-------------");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("InstallClient", Resource.R_DIR + "client/" + clientFileName);
        Control.QuitGame();
        Control.QuitGame();
    }
    /// <summary>
    /// Same as InstallClient, but uses the package name Finish saved in PlayerPrefs, so it also
    /// works in a later session.
    /// </summary>
    public void InstallAPK()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("InstallClient", Resource.R_DIR + "client/" + PlayerPrefs.GetString("clientFileName"));
        Control.QuitGame();
        Control.QuitGame();
    }
    /// <summary>
    /// Drops the lists, dictionaries and buffer and closes any open HTTP stream. Afterwards these
    /// fields are null.
    /// </summary>
    private void Free()
    {
        this.serverFileListDict.Clear();
        this.serverFileListDict = null;
        this.localFileListDict.Clear();
        this.localFileListDict = null;
        this.serverFileInfoList = null;
        this.serverFileInfoCopyList = null;
        this.localFileInfoList = null;
        fileBuffer = null;
        if (this.httpStream != null)
        {
            this.httpStream.Close();
            this.httpStream = null;
        }
        processThread = null;
    }
    /// <summary>
    /// Runs after the last queued file. It clears the resume point so the next launch starts fresh,
    /// then either saves the client version and installs the package, or saves the resource
    /// version.
    /// </summary>
    private void Finish()
    {
        Debuger.Log("Finish-----------------");
        this.statusCode = UpdateManager.STATUSCODE_FINISH;
        Free();
        SaveReveiceFileInfo(string.Empty, 0, 0, 0);
        if (this.isUpdateClient)
        {

            this.SaveClientVer(this.serverClientVer);
            PlayerPrefs.SetString("updateClientVer", this.serverClientVer);
            PlayerPrefs.SetString("clientFileName", this.clientFileName);
            this.InstallClient();
        }
        else
        {
            this.SaveResourceVer(this.serverResourceVer);
        }
    }
    /// <summary>
    /// Read-and-clear, so each code is acted on once. A second call before a new code is set
    /// returns STATUSCODE_NULL.
    /// </summary>
    public int GetStatusCode()
    {
        int t = this.statusCode;
        this.statusCode = STATUSCODE_NULL;
        return t;
    }
    public int GetStatus()
    {
        return this.status;
    }
    public void SetStatus(int s)
    {
        this.status = s;
    }
    /// <summary>
    /// Draws only on the check or update screens. The bar and labels use rects 8 to 10 of
    /// Resource.tipsRes, and the percent label is hidden once status reaches COMPLETE.
    /// </summary>
    public void Draw()
    {

        if (Control.gameStatus != Control.STATUS_CHECKVER && Control.gameStatus != Control.STATUS_UPDATEVER)
        {
            return;
        }
        Graphics.DrawBGImage();
        Graphics.DrawLogoImage();
        if (Control.gameStatus == Control.STATUS_CHECKVER)
        {
            Graphics.DrawBlackSideString(Resource.tipsRes.rects[8].y, Resource.tipsRes.rects[8].height, S._("正在检测新版本资源，请稍候..."));
        }
        else if (Control.gameStatus == Control.STATUS_UPDATEVER)
        {
            Graphics.DrawBlackSideString(Resource.tipsRes.rects[8].y, Resource.tipsRes.rects[8].height, S._("正在下载资源文件..."));
            GUI.Label(Resource.tipsRes.rects[9], string.Format(S._("下载：{0}M / {1}M"), GetCurrentSendSizeString(), GetMaxSendSizeString()), CommonText.str22leftStyles[2]);
            float cf = this.GetCurrentSend100();
            Graphics.DrawLoadingResBar(cf, 100);
            if (this.GetStatus() != UpdateManager.STATUS_COMPLETE)
            {
				GUI.Label(Resource.tipsRes.rects[10], ((int)cf)+"%", CommonText.str22rightStyles[2]);
            }
        }
    }
    /// <summary>
    /// The first block reacts to statusCode according to Control.gameStatus. The block at 452 then
    /// advances the download state machine. Both run only on the two update screens.
    /// </summary>
    void Update()
    {

        if (Control.gameStatus != Control.STATUS_CHECKVER && Control.gameStatus != Control.STATUS_UPDATEVER)
        {
            return;
        }
        if (Control.gameStatus == Control.STATUS_CHECKVER)
        {
            // The worker thread sets START after a successful check. This test runs before the
            // state machine below changes START to COMPLETE in the same frame, so the screen
            // switch is not missed.
            if (this.GetStatus() == UpdateManager.STATUS_START)
            {
                Control.gameStatus = Control.STATUS_UPDATEVER;
            }
            else
            {
                int s = this.GetStatusCode();
                if (s <= UpdateManager.STATUSCODE_ERROR)
                {
                    this.control.IntoLoginStatus();
                }
            }

        }
        else if (Control.gameStatus == Control.STATUS_UPDATEVER)
        {

            // Each code is consumed here once. REQUIRE_ERROR and NETWORK_ERROR show the same
            // message.
            int s = this.GetStatusCode();
            string str = null;
            bool isUpdateError = false;
            if (s == UpdateManager.STATUSCODE_FILE_ERROR)
            {
                str = S._("更新失败！手机容量不足或者储存卡错误！");
                isUpdateError = true;
            }
            else if (s == UpdateManager.STATUSCODE_DELAY_ERROR)
            {
                str = S._("更新失败！网络连接超时！");
                isUpdateError = true;
            }
            else if (s == UpdateManager.STATUSCODE_NETWORK_ERROR)
            {
                str = S._("更新失败，请检测网络连接是否正常！");
                isUpdateError = true;
            }
            else if (s == UpdateManager.STATUSCODE_REQUIRE_ERROR)
            {
                str = S._("更新失败，请检测网络连接是否正常！");
                isUpdateError = true;
            }
            else if (s == UpdateManager.STATUSCODE_TIPS_UPDATE_CLIENT)
            {
               
                // The answer handler is built with true for the client prompt and with false for
                // the resource prompt below.
                UpdateClientResourceQuestion updateCR = new UpdateClientResourceQuestion(control, true);
                QuestionGUI gui = new QuestionGUI(UpdateManager.clientUpdateTips, updateCR);
                Control.guiManager.OpenGUI(gui);
            }
            else if (s == UpdateManager.STATUSCODE_TIPS_UPDATE_RESOURCE)
            {
                    
                UpdateClientResourceQuestion updateCR = new UpdateClientResourceQuestion(control, false);
                string updateStr = null;
                // isLocalFileLost is set by CheckLocalFileLost when there was no fl.dat, and it
                // selects the "resources missing" wording.
                if (isLocalFileLost)
                {
                    updateStr = S._("游戏资源文件不存在，请重新下载！");
                }
                else
                {
                    updateStr = S._("发现新资源文件，是否进行更新?");
                }
                QuestionGUI gui = new QuestionGUI(updateStr, updateCR);
                Control.guiManager.OpenGUI(gui);
            }
            else if (s == UpdateManager.STATUSCODE_FINISH)
            {
                // FINISH also arrives from CheckVer when the version request failed, and from
                // STATUS_START when nothing needs updating. In both cases the game goes on to
                // login.
                this.SaveResourceVer(this.serverResourceVer);
                this.control.IntoLoginStatus();
            }
            if (isUpdateError)
            {
                InstallUpdateErrorQuestion errorQuestion = new InstallUpdateErrorQuestion(control, s);
                ShowInfoGUI gui = new ShowInfoGUI(false, str, S._("提示"));
                gui.SetGUIEvent(errorQuestion);
                Control.guiManager.OpenGUI(gui);
            }
        }
        // Only requests made while status is CHECKUPDATE are timed. Example: a request starting at
        // 10.0 s fails on the first frame after 18.0 s with DELAY_ERROR. isReq clears when the
        // response arrives, so reading the body is not timed.
        if (status == UpdateManager.STATUS_CHECKUPDATE)
        {
            if (this.isReq == true)
            {
                if (this.toModifyStartTime)
                {
                    startTime = Time.realtimeSinceStartup;
                    this.toModifyStartTime = false;
                    Debuger.LogError("modify start time");
                }
                if (Time.realtimeSinceStartup - startTime > 8)
                {
                    statusCode = STATUSCODE_DELAY_ERROR;
                    status = STATUS_COMPLETE;
                }
            }
        }
        else if (this.status == UpdateManager.STATUS_START)
        {
            // Status parks at COMPLETE until DoUpdate sets REQ_FILE. Resume state is restored
            // before the prompt so the transfer continues from the saved point.
            status = UpdateManager.STATUS_COMPLETE;
            if (this.updateType != TYPE_NO)
            {
                RestoreReveiceFileInfo();
                if (this.updateType == TYPE_CLIENT)
                {
                    statusCode = UpdateManager.STATUSCODE_TIPS_UPDATE_CLIENT;
                }
                else if (this.updateType == TYPE_RESOURCE)
                {
                    statusCode = UpdateManager.STATUSCODE_TIPS_UPDATE_RESOURCE;
                }
            }
            else
            {
                statusCode = UpdateManager.STATUSCODE_FINISH;

                Free();
            }
        }
        else if (status == UpdateManager.STATUS_REQ_FILE)
        {
            HandlerReqSendFile(); 
        }
        else if (status == UpdateManager.STATUS_SEND_FILE)
        {
            HandlerSendFileData();
        }
        else if (status == UpdateManager.STATUS_WAIT_DATA)
        {
            // This makes each chunk take two frames: SEND_FILE reads and writes, WAIT_DATA passes
            // one frame, then SEND_FILE reads again.
            status = UpdateManager.STATUS_SEND_FILE;
        }
        else if (status == UpdateManager.STATUS_SEND_FINISH)
        {
            HandlerEndSendFile();
        }
        else if (status == UpdateManager.STATUS_COMPLETE)
        {
        }
    }
    /// <summary>
    /// Opens the local file and the HTTP stream for the current queue entry. When resuming, start
    /// is the saved offset. end is passed along, but RequestFile uses only start.
    /// </summary>
    private void HandlerReqSendFile()
    {
        Debuger.Log("HandlerReqSendFile");
        string resname=null;
        int start = 0;
        int end = 0;
        currentSendFileName = this.serverFileInfoList[currectFileIndex].name;
        
        if (this.lastSendSeek > 0)
        {  
            start = this.lastSendSeek;
            end = this.serverFileInfoList[currectFileIndex].size;
        }
        string localName = this.isUpdateClient ? "client/" + this.clientFileName : currentSendFileName;
        // Names that resolve outside Resource.R_DIR, such as ones containing "../", stop the
        // update with REQUIRE_ERROR before any file is created.
        if (!IsInsideResourceDir(localName))
        {
            Debuger.Log("invalid file name=" + localName);
            ErrorSendFile(currentSendFileName);
            return;
        }
        if (this.isUpdateClient)
        {
            this.NewFile("client/" + this.clientFileName);
            // The package's local path is client/<clientFileName>, and its remote path is
            // client/android/<CHANNEL_ID>/<name>.
            resname = "client/android/" + Config.CHANNEL_ID + "/" + this.currentSendFileName;
            this.httpStream=RequestFile(resname,start,end);
        }
        else
        {
            NewFile(currentSendFileName);
            string plat = "/android/";
            resname = resourceRootDir + plat + this.currentSendFileName;
            this.httpStream = RequestFile(resname,start,end);
        }
        // If RequestFile failed, httpStream is null. The next Read then throws, and
        // HandlerSendFileData's catch reports it through ErrorSendFile.
        this.status = UpdateManager.STATUS_SEND_FILE;

    }
    /// <summary>
    /// Reads one chunk and hands it to UpdateFile. A read of 0 bytes marks the end of the stream
    /// and still calls UpdateFile, so the file gets closed and checked.
    /// </summary>
    private void HandlerSendFileData()
    {
        
        int len=0;
        try{
            len=this.httpStream.Read(fileBuffer, 0,MAX_BYTE);
        }catch(Exception e){//网络发生异常
            Debuger.Log("http read error-----"+e.StackTrace);
            ErrorSendFile(currentSendFileName);
            return;
        }
        bool over=len>0?false:true;
        UpdateFile(fileBuffer, len, over);
        // UpdateFile sets COMPLETE on a write failure, and that state must not be overwritten
        // here.
        if (this.status == UpdateManager.STATUS_COMPLETE)
        {
            return;
        }
        if (!over)
        {
            this.status = UpdateManager.STATUS_WAIT_DATA;
        }
        else
        {

            this.status = UpdateManager.STATUS_SEND_FINISH;
            
        }

    }
    /// <summary>
    /// Moves to the next queue entry, or re-requests the same one when UpdateFile flagged it. After
    /// the last entry it writes fl.dat and then calls Finish.
    /// </summary>
    private void HandlerEndSendFile()
    {
        Debuger.Log("HandlerEndSendFile---------------");
        if (this.isNeedRestartSendFile)
        {
            this.isNeedRestartSendFile = false;
            this.status = UpdateManager.STATUS_REQ_FILE;
        }
        else
        {
            this.currectFileIndex++;
            this.status = UpdateManager.STATUS_REQ_FILE;
            if (this.currectFileIndex >= this.serverFileInfoList.Length)
            {
                this.status = UpdateManager.STATUS_COMPLETE;
                SaveFileInfoList();
                Finish();
            }
        }
    }
    /// <summary>
    /// Deletes local files listed in fl.dat that are absent from serverFileListDict, skipping names
    /// outside Resource.R_DIR. A failed delete is only logged.
    /// </summary>
    private void HandlerDelFile()
    {
        Debuger.Log("HandlerDelFile----------");
        if (this.localFileInfoList == null)
        {
            return;
        }
        for (int i = 0; i < this.localFileInfoList.Length; i++)
        {
            string fileName = this.localFileInfoList[i].name;
            if (!this.serverFileListDict.ContainsKey(fileName))
            {
                if (!IsInsideResourceDir(fileName))
                {
                    Debuger.Log("skip del file=" + fileName);
                    continue;
                }
			
                string path = Resource.R_DIR + fileName;
                try
                {
                   
                    File.Delete(path);
                    Debuger.Log("del file=" + path);
                }
                catch (Exception e)
                {
                    Debuger.Log(e.StackTrace);
                    Debuger.Log("del no file=" + path);
                }

            }
        }
    }
    /// <summary>
    /// Creates the file, or truncates it unless a resume is in progress. File.OpenWrite does not
    /// truncate and starts at position 0, so UpdateFile seeks to the resume offset.
    /// </summary>
    private void NewFile(string name)
    {
        string path = Resource.R_DIR + name;
        Debuger.Log("NewFile----------" + path);
        if (!File.Exists(path))
        {
            File.Create(path).Close();
        }
        else
        {
            if (!this.isSendError)
            {
                File.Delete(path);
                File.Create(path).Close();
            }
        }
        this.fileStream = File.OpenWrite(path);
    }
    /// <summary>
    /// Writes one chunk and updates the counters. When isend is true it closes the file and checks
    /// its size, plus the md5 for the client package.
    /// </summary>
    private void UpdateFile(byte[] data, int len, bool isend)
    {
        // Runs once after a resume, so writing continues at the saved offset.
        if (this.isSendError)
        {
            this.isSendError = false;
            this.fileStream.Seek(this.lastSendSeek, SeekOrigin.Begin);
            this.lastSendSeek = 0;
        }
        // The resume point is saved before the chunk is written, so it lags by at most one chunk.
        // Example: the seek is saved as 65536, then the write moves it to 131072, and a crash
        // makes only that chunk download again.
        this.SaveReveiceFileInfo(this.currentSendFileName, this.currentFileSeek, this.currentSendSize, this.currentFileNumber);
        if (len > 0)
        {
            try
            {
                this.fileStream.Write(data, 0, len);
                this.currentFileSeek += len;
                this.currentSendSize += len;
            }
            catch (Exception e)
            {
                Debuger.Log(e.StackTrace);
                try { this.fileStream.Flush(); } catch (Exception) { }
                try { this.fileStream.Close(); } catch (Exception) { }
                this.fileStream = null;
                this.statusCode = UpdateManager.STATUSCODE_FILE_ERROR;
                this.status = UpdateManager.STATUS_COMPLETE;
                return;
            }
        }
        // More bytes than the package's listed size means the data is corrupt. Progress and the
        // resume point are cleared and the file is marked to be fetched again.
        if (this.isUpdateClient && this.currentSendSize > this.sendMaxSize)//下载大小大于文件文件直接判断异常
        {
            this.SaveReveiceFileInfo(string.Empty, 0, 0, 0);
            this.currentFileSeek = 0;
            this.currentSendSize = 0;
            this.currentFileNumber = 0;
            this.isNeedRestartSendFile = true;
            Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("网络不稳定导致下载文件损坏，需要重新下载！")));
            return;
        }
        if (isend)
        {
            this.fileStream.Flush();
            this.fileStream.Close();
            this.fileStream = null;
            bool isMd5Wrong = false;
            if (this.isUpdateClient)
            {
                try
                {
                    string md5 = Utils.GetFileMD5(Resource.R_DIR + "client/" + this.clientFileName);
                    Debuger.Log("md5=" + md5);
                    if (md5 != null)
                    {
                        // If GetFileMD5 throws or returns null, isMd5Wrong stays false and only
                        // the size decides.
                        isMd5Wrong = filemd5.Equals(md5)?false:true;
                    }
                }
                catch (System.Exception)
                {
                }
            }

            // Resource files are checked only by size. On a mismatch the file's bytes are taken
            // off the progress total. Example: listed 100000 but 98304 received, so the file is
            // fetched again from byte 0.
            if (this.serverFileInfoList[currectFileIndex].size != this.currentFileSeek || isMd5Wrong)//数据不对接
            {
                this.isNeedRestartSendFile = true;
                this.currentSendSize -= this.currentFileSeek;
                if (this.isUpdateClient)
                {
                    // A failed client package also clears the saved resume point, so the retry
                    // starts from scratch.
                    this.currentSendSize = 0;
                    this.SaveReveiceFileInfo(string.Empty, 0, 0, 0);
                    Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("网络不稳定导致下载文件损坏，需要重新下载！")));
                }
            }
            else
            {
                this.currentFileNumber += 1;
            }
            this.currentFileSeek = 0;
        }
    }
    /// <summary>
    /// Closes any partly written file and stops the update with REQUIRE_ERROR, which Update shows
    /// as a network error.
    /// </summary>
    private void ErrorSendFile(string name)
    {
        Debuger.Log("ErrorSendFile---------"+ name+":"+ currentFileSeek);
        if (this.fileStream != null)
        {
            this.fileStream.Flush();
            this.fileStream.Close();
            this.fileStream = null;
        }
        statusCode = UpdateManager.STATUSCODE_REQUIRE_ERROR;
        status = UpdateManager.STATUS_COMPLETE;

    }

    /// <summary>
    /// Runs CheckVer on a separate thread, so the blocking HTTP calls do not stall frames.
    /// startTime is set here, and RequestFile makes Update reset it again.
    /// </summary>
    private void DoCheckVer()
    {

        Debuger.Log("DoCheckVer()");

        startTime = Time.realtimeSinceStartup;
        processThread = new Thread(new ThreadStart(CheckVer));
        processThread.Start();

    }
    /// <summary>
    /// Reads the whole response into memory in 4096-byte reads with a 20 ms pause between them,
    /// then decodes it as UTF-8. A decoding failure returns an empty string. Read exceptions go to
    /// the caller.
    /// </summary>
    private string GetRemoteFileInfo(Stream sr)
    {
        Debuger.Log("GetRemoteFileInfo");
        MemoryStream memoryStream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(memoryStream);
        byte[] byteData = new byte[4096];
        int readbyte = sr.Read(byteData, 0, byteData.Length);
        Debuger.Log(readbyte);
        while (readbyte > 0)
        {
            Thread.Sleep(20);
            writer.Write(byteData, 0, readbyte);
            readbyte = sr.Read(byteData, 0, byteData.Length);
        }
        try
        {
            string tempStr = System.Text.Encoding.GetEncoding("utf-8").GetString(memoryStream.ToArray());
            writer.Close();
            memoryStream.Close();
            byteData = null;
            return tempStr;
        }
        catch (Exception ex)
        {
            Debuger.Log(ex.ToString());
            return string.Empty;
        }
     
    }
    /// <summary>
    /// Runs on the worker thread. It fetches version(&lt;Config.ver&gt;).txt for this channel and
    /// reads its client_ver, res_ver, file_name, file_size, md5, download_url and res_dir fields.
    /// Any exception inside the try ends with REQUIRE_ERROR.
    /// </summary>
    private void CheckVer()
    {
        Debuger.Log("CheckVer()");
        string name = "version(" + Config.ver + ").txt";
        Stream ioStream = null;
        string resname=null;
        string plat = "android/";
        resname="client/"+plat+Config.CHANNEL_ID+"/"+name;
        ioStream = RequestFile(resname,0,0);
        if (ioStream != null)
        {
            try
            {
            JsonData jsonData = JsonMapper.ToObject(GetRemoteFileInfo(ioStream));
            Debuger.Log("clientVer= " + clientVer);
            this.serverClientVer = (string)jsonData["client_ver"];
            Debuger.Log("clientVer= " + clientVer); 
            this.serverResourceVer = (string)jsonData["res_ver"]; 
            Debuger.Log("serverResourceVer= " + serverResourceVer);
            this.clientFileName = (string)jsonData["file_name"]; 
            Debuger.Log("file_name= " + clientFileName);
            this.clientFileSize = int.Parse((string)jsonData["file_size"]); 
            Debuger.Log("file_size= " + clientFileSize);
            filemd5=(string)jsonData["md5"];
            Debuger.Log("filemd5= " + filemd5);
            DOWNLOAD_URL = (string)jsonData["download_url"];
            Debuger.Log ("DOWNLOAD_URL= " + DOWNLOAD_URL); 
            resourceRootDir = (string)jsonData["res_dir"]; 
            Debuger.Log("resourceRootDir= " + resourceRootDir);
            // A client version change takes priority over resources. On iPhone only updateType is
            // set, with no queue, and DoUpdate opens clientUpdateURL instead. With UPDATE_SDK
            // nothing is queued here.
            if (!this.clientVer.Equals(this.serverClientVer))//version update
            {
                Debuger.Log("client have update!");
                if (UpdateManager.clientUpdateType != UPDATE_SDK)
                {
                    if (Application.platform != RuntimePlatform.IPhonePlayer)
                    {
                        this.isUpdateClient = true;
                        this.sendMaxSize = this.clientFileSize;
                        this.maxFileNumber = 1;
                        this.serverFileInfoList = new FileListInfo[1];
                        this.serverFileInfoList[0] = this.NewFileListInfo(this.clientFileName, "0", this.clientFileSize);
                    }
                    updateType = TYPE_CLIENT;
         	    }
                
            }
            else  if(!this.resourceVer.Equals(this.serverResourceVer))//resource update
            {
                Debuger.Log("resource have update!");
                this.ReadLocalFilelist();
                this.ReadRemoteFilelist();
            }
            // Also runs when both versions match, so files missing from disk are detected on every
            // check and queued.
            if (!this.isUpdateClient && !this.isResourceFullUpdate)
            {
                this.CheckLocalFileLost();
            }
            this.status = STATUS_START;
            Debuger.Log("updateType=" + updateType);
            ioStream.Close();
            ioStream = null;
            }
            catch (Exception e)
            {
                Debuger.Log("check ver error-----" + e.StackTrace);
                if (ioStream != null)
                {
                    ioStream.Close();
                    ioStream = null;
                }
                statusCode = STATUSCODE_REQUIRE_ERROR;
                status = STATUS_COMPLETE;
            }
        }
        else
        {
        
            //没有网络继续正常登陆
            statusCode = STATUSCODE_FINISH;
            // With no response, RequestFile has already set NETWORK_ERROR. This overwrites it with
            // FINISH and switches to the update screen, which Update then turns into a normal
            // login.
            status = STATUS_CHECKUPDATE;
            Control.gameStatus = Control.STATUS_UPDATEVER;
        }
    }
    /// <summary>
    /// Copies the full list for fl.dat and then narrows the queue. Example: server a(x), b(y), c(z)
    /// and local a(x), b(w) give a queue of b and c. It returns false when nothing needs
    /// downloading.
    /// </summary>
    private bool BuildUpdateFileListInfo()
    {
        Debuger.Log("BuildUpdateFileListInfo");
        this.serverFileInfoCopyList=new FileListInfo[this.serverFileInfoList.Length];
        for (int i = 0; i < this.serverFileInfoList.Length; i++)
        {
            this.serverFileInfoCopyList[i] = new FileListInfo();
            this.serverFileInfoCopyList[i].name=this.serverFileInfoList[i].name;
            this.serverFileInfoCopyList[i].md5=this.serverFileInfoList[i].md5;
            this.serverFileInfoCopyList[i].size=this.serverFileInfoList[i].size;
            
        }

        // On a full update every server file is kept, and sendMaxSize keeps the header total from
        // ReadRemoteFilelist.
        if (this.isResourceFullUpdate)
        {
            return true;
        }
        List<FileListInfo> newFileInfoList = new List<FileListInfo>();
        for (int i = 0; i < this.serverFileInfoList.Length; i++)
        {
            string name = this.serverFileInfoList[i].name;
            if (this.localFileListDict.ContainsKey(name))
            {
				string localMd5 = localFileListDict[name].md5;
				if(!this.serverFileInfoList[i].md5.Equals(localMd5))
                {
                    newFileInfoList.Add(this.serverFileInfoList[i]);
                }
            }
            else
            {
                newFileInfoList.Add(this.serverFileInfoList[i]);
            }
        }
        this.serverFileListDict.Clear();
        this.serverFileInfoList = newFileInfoList.ToArray();
        newFileInfoList = null;
        // Progress totals are recomputed from the narrowed queue. serverFileListDict now holds
        // only these files.
        this.sendMaxSize = 0;
        for (int i = 0; i < this.serverFileInfoList.Length; i++)
        {
            this.serverFileListDict.Add(this.serverFileInfoList[i].name, this.serverFileInfoList[i]);
            this.sendMaxSize += this.serverFileInfoList[i].size;
        }
        this.maxFileNumber = this.serverFileInfoList.Length;
        Debuger.Log("FileNumber=" + this.maxFileNumber);
       
        if (this.maxFileNumber < 1)
        {
            return false;
        }
        return true;
    }
    private void ReadRemoteFilelist()
    {
        string resname=null;
			string plat="android";
        	resname=resourceRootDir+"/"+plat+"/file_list"+this.serverResourceVer+".txt";
        Stream ioStream = RequestFile(resname,0,0);
        if (ioStream != null)
        {
            StringReader readRemote = new StringReader(GetRemoteFileInfo(ioStream));
            this.maxFileNumber = int.Parse(readRemote.ReadLine());
            this.sendMaxSize = int.Parse(readRemote.ReadLine());
            this.maxFileNumberCopy = this.maxFileNumber;
            this.sendMaxSizeCopy = this.sendMaxSize;
            this.serverFileInfoList = new FileListInfo[this.maxFileNumber];
            string name;
            string md5;
            int size;
            Debuger.Log("Server maxFileNumber" + maxFileNumber);
            for (int i = 0; i < this.maxFileNumber; i++)
            {
                name=readRemote.ReadLine();
                md5=readRemote.ReadLine();
                size=int.Parse(readRemote.ReadLine());
                this.serverFileInfoList[i] = this.NewFileListInfo(name,md5,size);
                this.serverFileListDict.Add(name, this.serverFileInfoList[i]);
            }
            

            readRemote.Close();
			readRemote=null;
            ioStream.Close();
			ioStream=null;
        }
        // Runs even if the request returned null. Then serverFileInfoList is still null, and the
        // Length access in BuildUpdateFileListInfo throws into CheckVer's catch.
        if (this.BuildUpdateFileListInfo())
        {
            updateType = TYPE_RESOURCE;
        }
    }
    private void ReadLocalFilelist()
    {
        string path = Resource.R_DIR + "client/fl.dat";
        if (File.Exists(path))
        {
            Debuger.Log("have local fl.dat");
            string[] lines = File.ReadAllLines(path);
            Debuger.Log("all="+lines.Length);
            int startpos = 2;
            int num = int.Parse(lines[0]);
            Debuger.Log("num="+num);
            this.localFileInfoList = new FileListInfo[num];
            string name;
            string md5;
            int size;
            for(int i=startpos;i<lines.Length;i+=3)
            {
                name=lines[i];
                md5=lines[i+1];
                size=int.Parse(lines[i+2]);
                int index=(i-startpos)/3;
                this.localFileInfoList[index] =this.NewFileListInfo(name, md5, size);
                this.localFileListDict.Add(name, this.localFileInfoList[index]);
            }
            Debuger.Log("build localFileInfoList complete!");
        }
        else
        {
            Debuger.Log("no local fl.dat");
            this.isResourceFullUpdate = true;
        }

    }
    /// <summary>
    /// Compares fl.dat against the files on disk and queues any that are missing. Directory names
    /// come from GetAllDir, and paths are made relative to R_DIR with forward slashes so they match
    /// list names.
    /// </summary>
    private void CheckLocalFileLost()
    {
        this.GetAllDir(Resource.R_DIR);
        isLocalFileLost = false;
        bool isReaded = (this.localFileInfoList != null);
        if(!isReaded)
        {
            this.ReadLocalFilelist();
        }
        // Without fl.dat the whole remote list is downloaded, and the prompt says resources are
        // missing.
        if (this.isResourceFullUpdate)
        {
            this.ReadRemoteFilelist();
            isLocalFileLost = true;
        }
        else
        {
            if (this.allDirsList.Count > 0)
            {
                for (int i = 0; i < this.allDirsList.Count; i++)
                {
                    string[] files = Directory.GetFiles(this.allDirsList[i]);
                    for (int j = 0; j < files.Length; j++)
                    {
                        string file = files[j].Replace(Resource.R_DIR, string.Empty);
                        file = file.Replace("\\", "/");
                        allFilesDict[file] = file;
                    }
                }
            }
            List<int> loseFileInfoList = new List<int>();
            for (int i = 0; i < this.localFileInfoList.Length; i++)
            {
                if (!this.allFilesDict.ContainsKey(this.localFileInfoList[i].name))
                {
                    Debuger.Log("no resource file=" + this.localFileInfoList[i].name);
                    // Missing files add to the totals: with isReaded false the totals start from
                    // 0, and otherwise they add to the totals of the changed-file queue.
                    this.sendMaxSize += this.localFileInfoList[i].size;
                    this.maxFileNumber++;
                    loseFileInfoList.Add(i);
                }
            }
            this.allDirsList.Clear();
            this.allDirsList = null;
            this.allFilesDict.Clear();
            this.allFilesDict = null;
            if (loseFileInfoList.Count < 1)
            {
                loseFileInfoList.Clear();
                loseFileInfoList = null;
                return;
            }
            int number = 0;
            // When fl.dat was read only here (versions equal), the queue is just the missing
            // files. serverFileInfoCopyList stays null, so SaveFileInfoList later leaves fl.dat
            // unchanged.
            if (!isReaded)
            {
                Debuger.LogError("build false");
                this.serverFileInfoList = new FileListInfo[loseFileInfoList.Count];
                foreach (int index in loseFileInfoList)
                {
                    string name = localFileInfoList[index].name;
                    string md5 = localFileInfoList[index].md5;
                    int size = localFileInfoList[index].size;
                    this.serverFileInfoList[number++] = this.NewFileListInfo(name, md5, size);
                }
                
            }
            else
            {
                // After a resource-version check, the missing files are appended after the changed
                // files.
                Debuger.LogError("build true");
                List<FileListInfo> list = new List<FileListInfo>();
                for (int i = 0; i < this.serverFileInfoList.Length; i++)
                {
                    list.Add(this.serverFileInfoList[i]);
                }
                this.serverFileInfoList = new FileListInfo[list.Count + loseFileInfoList.Count];
                foreach (FileListInfo finfo in list)
                {
                    this.serverFileInfoList[number++] = this.NewFileListInfo(finfo.name, finfo.md5, finfo.size);
                }
                foreach (int index in loseFileInfoList)
                {
                    string name = localFileInfoList[index].name;
                    string md5 = localFileInfoList[index].md5;
                    int size = localFileInfoList[index].size;
                    this.serverFileInfoList[number++] = this.NewFileListInfo(name, md5, size);
                }
                list.Clear();
                list = null;
            }
            Debuger.LogError("serverFileInfoList.Length : " + serverFileInfoList.Length);
            loseFileInfoList.Clear();
            loseFileInfoList = null;
            updateType = TYPE_RESOURCE;

        }
    }

    /// <summary>
    /// Adds every directory below dir, depth first, without adding dir itself.
    /// </summary>
    private void GetAllDir(string dir)
    {
        string[] dirs = Directory.GetDirectories(dir);
        if (dirs != null)
        {
            for (int i = 0; i < dirs.Length; i++)
            {
                this.allDirsList.Add(dirs[i]);
                this.GetAllDir(dirs[i]);
            }
        }
    }
    /// <summary>
    /// Resolves name against Resource.R_DIR and requires the result to start with the root plus a
    /// separator. That rejects "../" escapes and sibling folders such as "data2" beside "data".
    /// Empty names and path errors return false.
    /// </summary>
    private static bool IsInsideResourceDir(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        try
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(Resource.R_DIR) ? "." : Resource.R_DIR);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(Resource.R_DIR + name);
            return full.StartsWith(root, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }
    private FileListInfo NewFileListInfo(string name,string md5,int size)
    {
        return new FileListInfo() { name = name, md5 = md5, size = size };
    }
    /**
     * 保存存储文件信息
     */
    private void SaveFileInfoList()
    {
		// Writes the complete server list with its original header, so fl.dat describes every file
		// of the new resource version. Nothing is written for a client update or when no copy was
		// built.
		Debuger.Log("SaveFileInfoList---------------");    
        if (this.isUpdateClient)
        {
            return;
        }

        if (this.serverFileInfoCopyList == null)
        {
            return;
        }
        List<string> lines = new List<string>();
        lines.Add(this.maxFileNumberCopy.ToString());
        lines.Add((this.sendMaxSizeCopy).ToString());
        for (int i = 0; i < this.serverFileInfoCopyList.Length; i++)
        {
            lines.Add(this.serverFileInfoCopyList[i].name);
            lines.Add(this.serverFileInfoCopyList[i].md5);
            lines.Add(this.serverFileInfoCopyList[i].size.ToString());
        }
        string path = Resource.R_DIR + "client/fl.dat";
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        File.WriteAllLines(path,lines.ToArray());
        lines.Clear();
        lines = null;
    }
    /// <summary>
    /// Makes a blocking GET. When start &gt; 0 it sends a Range header for the bytes from start to
    /// the end. Any exception, including error statuses that GetResponse throws, sets NETWORK_ERROR
    /// and COMPLETE and returns null.
    /// </summary>
    private Stream RequestFile(string filename,int start,int end)
   {
        Debuger.Log("RequestFile---"+filename);
       
        Stream sr=null;
       string url=DOWNLOAD_URL + filename;
        Debuger.Log("url=" + url);
        // These two flags drive the 8-second timeout in Update. isReq clears once the response
        // headers arrive or the request fails.
        this.isReq = true;
        this.toModifyStartTime = true;
        try
        {
			        sr = null;
			        HttpWebRequest req;
			        HttpWebResponse res;
			        req =(HttpWebRequest)HttpWebRequest.Create(url);
			        req.Method = "GET";
			        if (start > 0)
			        {
			            req.AddRange(start);
			        }
			        res = (HttpWebResponse)req.GetResponse();
			        sr = res.GetResponseStream();
        }
        catch (Exception e)
        {
            Debuger.Log("http connect error-----" + e.StackTrace);
            statusCode = UpdateManager.STATUSCODE_NETWORK_ERROR;
            status = UpdateManager.STATUS_COMPLETE;
            if (sr != null)
            {
                sr.Close();
                sr = null;
            }
        }
        isReq = false;
        return sr;
   }
   
    /// <summary>
    /// 是否要update
    /// </summary>
    /// <param name="isclient"></param>
    public void DoUpdate(bool isclient,bool checkWifi = true)
    {
        // Without Wi-Fi the user is asked first, and the method returns without changing status.
        if (checkWifi && !DeviceInterface.GetWifiConnect())
        {
            QuestionGUI gui = new QuestionGUI(S._("检测到设备当前没有WIFI连接，推荐使用WIFI下载，是否继续更新？"), new UseWifiDownloadQuestion());
            Control.guiManager.OpenGUI(gui);
            return;
        }
        if (!isclient)
        {
            // REQ_FILE makes the next Update call HandlerReqSendFile for currectFileIndex, which
            // may be a resumed position.
            this.SetStatus(UpdateManager.STATUS_REQ_FILE);
        }
        else
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL(UpdateManager.clientUpdateURL);
            }
            else
            {
                this.SetStatus(UpdateManager.STATUS_REQ_FILE);
            }
        }
    }
}

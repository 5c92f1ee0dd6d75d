using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the assets the game names (models, effects, sounds, skills, scene parts) from the asset
/// bundle at dir + name: a Resources text asset in internal mode, a file read with WWW when
/// Config.EXTERNAL_RES is set. The bundle's main asset is the asset. Loaded assets are kept by
/// name and counted; UnLoadAsset releases them. Callbacks run in Update, and only while the base
/// scene is loaded, so nothing is instantiated into a scene that is being replaced. It also spawns
/// the units queued by the managers: the local player, the first born (monsters and pets of the
/// stage, model preloads), then the other actors.
/// </summary>
public class AssetManager : MonoBehaviour
{
	private static AssetManager instance;
	public static AssetManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("AssetManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AssetManager>();
			}
			return instance;
		}
	}

	private class Loaded
	{
		public Object obj;
		public int iRefCount;
		public EAssetType type;
	}

	private class Request
	{
		public IAssetEvent ev;
		public string strPath;
		public Object obj;
		public WWW www;
	}

	/// <summary>
	/// Spawns one queued unit once its model is loaded. A request from before ClearBornQueue is
	/// dropped.
	/// </summary>
	private class BornEvent : IAssetEvent
	{
		private BornSync sync;
		private bool isFirst;
		private int iGeneration;

		public BornEvent(BornSync sync, bool isFirst) : base(sync.strModelName)
		{
			this.sync = sync;
			this.isFirst = isFirst;
			iGeneration = Instance.iBornGeneration;
		}

		public override bool OnAssetLoad(Asset asset)
		{
			if (iGeneration != Instance.iBornGeneration)
			{
				return false;
			}
			if (isFirst)
			{
				Instance.iFirstBornLoading--;
			}
			GameObject character = asset.main_asset as GameObject;
			if (sync.isPreLoadAsset || character == null)
			{
				return character != null;
			}
			character = (GameObject)Instantiate(character, sync.bornPos, Quaternion.identity);
			if (sync.elements != null)
			{
				CharacterDownloader.Generate(character, sync.elements);
				foreach (CharacterElement elem in sync.elements.Values)
				{
					if (!elem.isSkinElement)
					{
						CharacterDownloader.GenerateModel(null, character, elem);
					}
				}
			}
			sync.OnCharacterLoad(character);
			return true;
		}

		public override void OnAssetLoadFailed(string error)
		{
			Debuger.LogError("born asset " + AssetName + " : " + error);
			if (isFirst && iGeneration == Instance.iBornGeneration)
			{
				Instance.iFirstBornLoading--;
			}
		}
	}

	/// <summary>
	/// Keeps an asset loaded without doing anything with it.
	/// </summary>
	private class KeepEvent : IAssetEvent
	{
		public KeepEvent(string name) : base(name) { }
		public override bool OnAssetLoad(Asset asset) { return true; }
		public override void OnAssetLoadFailed(string error) { }
	}

	public bool isFinishLoadFirstBorn;
	private bool isFinishLoadLocalPlayer;
	private Dictionary<string, Loaded> loaded = new Dictionary<string, Loaded>();
	private List<Request> requests = new List<Request>();
	private Queue<BornSync> firstBorn = new Queue<BornSync>();
	private Queue<BornSync> actorBorn = new Queue<BornSync>();
	private MilitaryBornSync localPlayer;
	private int iFirstBornLoading;
	private int iBornGeneration;

	/// <summary>
	/// Returns false, with no callback, when there is no such asset; a caller may then try another
	/// name.
	/// </summary>
	public bool LoadAsset(IAssetEvent request, string dir)
	{
		string name = request.AssetName;
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		Request req = new Request();
		req.ev = request;
		req.strPath = dir + name;
		if (loaded.ContainsKey(name))
		{
			req.obj = loaded[name].obj;
		}
		else if (Config.EXTERNAL_RES)
		{
			if (!File.Exists(req.strPath))
			{
				return false;
			}
			req.www = new WWW("file://" + req.strPath);
		}
		else
		{
			// As the audio manager does: an asset bundle stored as a Resources text asset.
			TextAsset data = (TextAsset)Resources.Load(req.strPath, typeof(TextAsset));
			if (data == null)
			{
				return false;
			}
			AssetBundle ab = AssetBundle.CreateFromMemory(data.bytes).assetBundle;
			req.obj = ab != null ? ab.mainAsset : null;
		}
		requests.Add(req);
		return true;
	}

	/// <summary>
	/// Releases one use of the asset; it is dropped when no use is left, or at once when all is set.
	/// </summary>
	public void UnLoadAsset(string asset_name, bool all = false)
	{
		if (asset_name == null || !loaded.ContainsKey(asset_name))
		{
			return;
		}
		Loaded item = loaded[asset_name];
		item.iRefCount--;
		if (all || item.iRefCount <= 0)
		{
			loaded.Remove(asset_name);
		}
	}

	/// <summary>
	/// The loaded object of that name, or null while it is still loading (the load is then asked
	/// for from the effect folder).
	/// </summary>
	public Object GetObjectFromAssetBundle(string name)
	{
		if (loaded.ContainsKey(name))
		{
			return loaded[name].obj;
		}
		if (!requests.Exists(r => r.ev.AssetName == name))
		{
			LoadAsset(new KeepEvent(name), Resource.EFFECT_DIR);
		}
		return null;
	}

	public void SetFirstBornAsset(BornSync sync)
	{
		firstBorn.Enqueue(sync);
	}

	public void SetActorBornAsset(BornSync sync)
	{
		actorBorn.Enqueue(sync);
	}

	public void SetLocalPlayerAsset(MilitaryBornSync milBorn)
	{
		localPlayer = milBorn;
		isFinishLoadLocalPlayer = false;
		// A retry keeps the loaded assets but spawns the hero again: the first born waits for it.
		isFinishLoadFirstBorn = false;
	}

	/// <summary>
	/// Called by the local player's spawn; the first born is complete once it has come.
	/// </summary>
	public void FinishLoadLocalPlayer()
	{
		isFinishLoadLocalPlayer = true;
	}

	public void ClearBornQueue()
	{
		firstBorn.Clear();
		actorBorn.Clear();
		localPlayer = null;
		iFirstBornLoading = 0;
		iBornGeneration++;
	}

	/// <summary>
	/// Leaving a scene: pending loads are dropped, and so are the assets not marked common or
	/// personal.
	/// </summary>
	public void FreeAssetLoad()
	{
		requests.Clear();
		List<string> names = new List<string>(loaded.Keys);
		foreach (string name in names)
		{
			if (loaded[name].type == EAssetType.ENormal)
			{
				loaded.Remove(name);
			}
		}
	}

	void Update()
	{
		if (Control.sceneManager == null || !Control.sceneManager.FinishLoadBaseScene)
		{
			return;
		}
		// The local player comes first: the other units are coloured by its camp as they spawn.
		if (localPlayer != null)
		{
			Born(localPlayer, false);
			localPlayer = null;
		}
		while (firstBorn.Count > 0)
		{
			Born(firstBorn.Dequeue(), true);
		}
		while (actorBorn.Count > 0)
		{
			Born(actorBorn.Dequeue(), false);
		}

		List<Request> ready = requests.FindAll(r => r.www == null || r.www.isDone);
		requests.RemoveAll(r => r.www == null || r.www.isDone);
		foreach (Request req in ready)
		{
			try
			{
				Deliver(req);
			}
			catch (System.Exception e)
			{
				Debuger.LogError("asset " + req.strPath + " : " + e);
			}
		}

		if (!isFinishLoadFirstBorn && isFinishLoadLocalPlayer && iFirstBornLoading <= 0 && firstBorn.Count == 0)
		{
			isFinishLoadFirstBorn = true;
		}
	}

	private void Born(BornSync sync, bool isFirst)
	{
		if (LoadAsset(new BornEvent(sync, isFirst), Resource.S_DIR + "a/"))
		{
			iFirstBornLoading += isFirst ? 1 : 0;
		}
		else
		{
			Debuger.LogError("no model " + Resource.S_DIR + "a/" + sync.strModelName);
		}
	}

	private void Deliver(Request req)
	{
		string name = req.ev.AssetName;
		if (req.www != null)
		{
			if (req.www.error != null || req.www.assetBundle == null)
			{
				req.ev.OnAssetLoadFailed(req.www.error != null ? req.www.error : "no asset bundle: " + req.strPath);
				return;
			}
			req.obj = loaded.ContainsKey(name) ? loaded[name].obj : req.www.assetBundle.mainAsset;
		}
		if (req.obj == null)
		{
			req.ev.OnAssetLoadFailed("no asset in " + req.strPath);
			return;
		}
		if (!loaded.ContainsKey(name))
		{
			Loaded item = new Loaded();
			item.obj = req.obj;
			item.type = req.ev.file_type;
			loaded.Add(name, item);
		}
		loaded[name].iRefCount++;
		if (req.ev.file_type != EAssetType.ENormal)
		{
			loaded[name].type = req.ev.file_type;
		}
		req.ev.OnAssetLoad(new Asset(name, req.obj));
	}
}

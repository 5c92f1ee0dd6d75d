// Engine stand-in: UnityEngine.Application. The stand-in plays the phone build (Android).
// A level is the file Scenes/<name>.xml beside the build: <Scene> holding <GameObject> trees in the form
// Resources reads; loading it destroys every root object not kept by DontDestroyOnLoad.
using System;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static void Quit() { Host.Quit = true; }
		// The stand-in has no browser: the address is only logged.
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Scenes", levelName + ".xml");
			// The game's scenes are not written: a level without a file is a new empty scene, which
			// holds Unity's default Main Camera and, for the level's terrain, flat ground at height 0.
			XElement scene = File.Exists(file) ? XElement.Load(file)
				: XElement.Parse("<Scene><GameObject name=\"Main Camera\" tag=\"MainCamera\"><Camera/></GameObject>" +
					"<GameObject name=\"Ground\"><BoxCollider center=\"0 -50 0\" size=\"10000 100 10000\"/></GameObject></Scene>");
			foreach (GameObject go in Host.lObjects.ToArray())
				if (go.transform.tParent == null && !go.bDontDestroyOnLoad) Object.DestroyImmediate(go);
			foreach (XElement e in scene.Elements())
				Host.Activate(Resources.ReadGameObject(e, null, true));
			return new AsyncOperation();
		}
	}
}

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

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Scenes", levelName + ".xml");
			if (!File.Exists(file))
			{
				Debug.LogError("Level '" + levelName + "' couldn't be loaded: no " + file);
				return null;
			}
			foreach (GameObject go in Host.lObjects.ToArray())
				if (go.transform.tParent == null && !go.bDontDestroyOnLoad) Object.DestroyImmediate(go);
			foreach (XElement e in XElement.Load(file).Elements())
				Host.Activate(Resources.ReadGameObject(e, null, true));
			return new AsyncOperation();
		}
	}
}

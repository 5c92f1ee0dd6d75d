// Engine stand-in: UnityEngine.AssetBundle, read from XML: <AssetBundle> holding assets in the form
// Resources reads (the first one, or the one named by main="...", is mainAsset).
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		List<Object> lAssets = new List<Object>();
		public Object mainAsset;

		internal static AssetBundle FromBytes(byte[] bytes)
		{
			XElement root;
			try { root = XElement.Parse(Encoding.UTF8.GetString(bytes)); }
			catch (Exception e)
			{
				Debug.LogError("AssetBundle: not a bundle: " + e.Message);
				return null;
			}
			AssetBundle ab = new AssetBundle();
			foreach (XElement e in root.Elements())
			{
				Object o = Resources.ReadXml(e);
				if (o == null) continue;
				ab.lAssets.Add(o);
				if (ab.mainAsset == null || o.name == (string)root.Attribute("main")) ab.mainAsset = o;
			}
			return ab;
		}
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest { assetBundle = FromBytes(binary) };
		}

		// Unload(true) also destroys what was loaded from it; Unload(false) keeps those objects.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in lAssets) DestroyImmediate(o);
			lAssets.Clear();
			bDestroyed = true;
		}
	}
}

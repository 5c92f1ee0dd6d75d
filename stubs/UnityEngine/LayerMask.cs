// Engine stand-in: Unity's LayerMask, with the engine's built-in layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] aNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string name)
		{
			// Layer names defined in a project give -1 here, unlike Unity.
			for (int i = 0; i < aNames.Length; i++)
				if (aNames[i] == name && name != "") return i;
			return -1;
		}

		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (string n in names)
			{
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}
}

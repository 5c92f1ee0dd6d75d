// Engine stand-in: UnityEngine.TextAsset, a file's bytes from Resources.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] arrBytes;
		public TextAsset(byte[] bytes) { arrBytes = bytes; }
		public byte[] bytes { get { return arrBytes; } }
		public string text { get { return Encoding.UTF8.GetString(arrBytes); } }
	}
}

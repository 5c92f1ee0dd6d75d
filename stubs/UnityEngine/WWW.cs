// Engine stand-in: UnityEngine.WWW. A file: URL is read from disk at once; http(s): is fetched with HttpClient.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static HttpClient client = new HttpClient();
		Task<byte[]> task;
		byte[] arrBytes;
		string strError;
		AssetBundle ab;

		public WWW(string url)
		{
			if (url.StartsWith("http:") || url.StartsWith("https:")) task = Fetch(url);
			else if (!url.StartsWith("file:")) strError = url + ": unsupported URL";
			else
			{
				try { arrBytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url.Substring(5)); }
				catch (Exception e) { strError = e.Message; }
			}
		}
		static async Task<byte[]> Fetch(string url)
		{
			HttpResponseMessage r = await client.GetAsync(url);
			if (!r.IsSuccessStatusCode) throw new Exception((int)r.StatusCode + " " + r.ReasonPhrase);
			return await r.Content.ReadAsByteArrayAsync();
		}

		public bool isDone { get { return task == null || task.IsCompleted; } }
		void Finish()
		{
			if (task == null || !task.IsCompleted) return;
			if (task.IsFaulted) strError = task.Exception.InnerException.Message;
			else arrBytes = task.Result;
			task = null;
		}
		public string error { get { Finish(); return strError; } }
		public byte[] bytes { get { Finish(); return arrBytes ?? new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public AssetBundle assetBundle { get { return ab ?? (ab = AssetBundle.FromBytes(bytes)); } }
	}
}

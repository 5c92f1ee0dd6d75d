// Engine stand-in: a material keeps its shader and the values set on it; nothing renders.
// The stand-in knows no shader's declared properties: a material has those set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, object> dictProps = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { object o; return dictProps.TryGetValue("_MainTex", out o) ? (Texture)o : null; }
			set { SetTexture("_MainTex", value); }
		}

		public bool HasProperty(string propertyName)
		{
			return dictProps.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color) { dictProps[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { dictProps[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 vector) { dictProps[propertyName] = vector; }
		public void SetTexture(string propertyName, Texture texture) { dictProps[propertyName] = texture; }

		// A colour never set reads white.
		public Color GetColor(string propertyName)
		{
			object o;
			return dictProps.TryGetValue(propertyName, out o) && o is Color ? (Color)o : Color.white;
		}
	}
}

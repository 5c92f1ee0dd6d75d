// Engine stand-in: UnityEngine.Behaviour, a component that can be enabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool bEnabled = true;
		public bool enabled
		{
			get { return bEnabled; }
			set
			{
				if (bEnabled == value) return;
				bEnabled = value;
				if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy)
					Host.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}
}

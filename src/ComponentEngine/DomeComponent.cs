/*
 * Abstract base for components owned by a DomeComponentManager; converting one to bool gives true
 * when non-null.
 */
namespace ComponentEngine
{
	public abstract class DomeComponent
	{
		//对象中所有的component
		public DomeComponentManager Entity;

		public DomeComponent()
		{

		}

		public virtual void Activated()
		{
		}

		public virtual void Deactivated()
		{
		}

		public static implicit operator bool (DomeComponent exists)
		{
			return !(exists == null);
		}
	}
}

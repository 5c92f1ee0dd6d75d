using System.Collections.Generic;

namespace ComponentEngine
{
	public class DomeExtensionPoint 
	{
		public DomeInterface dInterface;

		public DomeExtensionPoint()
		{

		}

		public void DomeInterface(DomeInterface itface)
		{
			dInterface = itface;
		}

		public List<DomeComponent> Get(DomeComponent dComponent, int subType)
		{
			if (dComponent == null)
				return null;
			// Looks up by the runtime type of dInterface, so it must be set before Get is called.
			return dComponent.Entity.GetListenComponent(dInterface.GetType(), subType);
		}
	}
}

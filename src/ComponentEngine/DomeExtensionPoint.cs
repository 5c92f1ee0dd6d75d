using System;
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
			// DomeComponentMeta keys its registry by the interfaces that extend DomeInterface, so
			// the lookup takes that interface of dInterface, which must be set before Get is called.
			Type key = Array.Find(dInterface.GetType().GetInterfaces(), it => Array.IndexOf(it.GetInterfaces(), typeof(DomeInterface)) > -1);
			return dComponent.Entity.GetListenComponent(key ?? dInterface.GetType(), subType);
		}
	}
}

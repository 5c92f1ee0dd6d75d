/*
 * Keeps a static index from each interface that extends DomeInterface to the components
 * implementing it. RegistryObject and UnRegistryObject add or remove a component under each such
 * interface of its type. GetListenComponent returns a new copy of one interface's list, optionally
 * filtered by the owner's iSubType.
 */
using System;
using System.Collections.Generic;

namespace ComponentEngine
{
	public class DomeComponentMeta
	{
		private static Dictionary<Type, List<DomeComponent>> implementRegistry = new Dictionary<Type, List<DomeComponent>>();

		public static void RegistryObject(DomeComponent new_class)
		{
			if (new_class == null) return;

			Type[] interfaces = new_class.GetType().GetInterfaces();
			foreach (Type it in interfaces)
			{
				// it.GetInterfaces() lists only what the interface inherits, so DomeInterface
				// itself never becomes a key. Registering a component twice adds it twice.
				if (Array.IndexOf(it.GetInterfaces(), typeof(DomeInterface)) > -1)
				{
					if (!implementRegistry.ContainsKey(it))
						implementRegistry.Add(it, new List<DomeComponent>());
					implementRegistry[it].Add(new_class);
				}
			}
		}

		public static void UnRegistryObject(DomeComponent new_class)
		{
			if (new_class == null) return;

			Type[] interfaces = new_class.GetType().GetInterfaces();
			foreach (Type it in interfaces)
			{
				if (Array.IndexOf(it.GetInterfaces(), typeof(DomeInterface)) > -1)
				{
					if (implementRegistry.ContainsKey(it))
					{
						foreach (DomeComponent aComponent in implementRegistry[it])
						{
							if (aComponent == new_class)
							{
								implementRegistry[it].Remove(aComponent);
								// The break right after Remove is required, because continuing the
								// foreach over the changed list would throw. It also means only
								// one entry is removed.
								break;
							}
						}
					}
				}
			}
		}


		//用于通过type查找相应类型的component
		public static List<DomeComponent> GetListenComponent(Type type, int subType = 0)
		{
			if (implementRegistry.ContainsKey(type))
			{
				List<DomeComponent> aListenComponent = new List<DomeComponent>();
				List<DomeComponent> implementComps = implementRegistry[type];

				if (subType <= 0)
				{
					foreach (DomeComponent aComponent in implementComps)
					{
						aListenComponent.Add(aComponent);
					}
				}
				else
				{
					foreach (DomeComponent aComponent in implementComps)
					{
						if (aComponent.Entity.iSubType == subType)
							aListenComponent.Add(aComponent);
					}
				}

				return aListenComponent;
			}

			// An unregistered type gives null, not an empty list.
			return null;
		}
	}
}

/*
 * Holds one entity's components in a dictionary keyed by type, with at most one per type, and
 * mirrors the common ones into typed fields for direct property access. AddComponent creates,
 * binds and activates a component. RemoveComponent deactivates it and clears its mirror field. Del
 * tears all of them down. GetListenComponent narrows the global registry in DomeComponentMeta to
 * the types this entity holds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace ComponentEngine
{
	public class DomeComponentManager
	{
		public int iRealId;
		
		public EUnitType uType;
		
		private string strName;
		
		private PositionComponent position;
		
		private CombatPartComponent combatPart;
		
		private DrawComponent draw;
		
		private ActionComponent action;
		
		private AIComponent ai;
		
		private StatusComponent status;
		
		private RoleTransparentComponent roleTransparent;
		
		private AttackQueueComponent attackQueue;
		
		private AroundPosComponent aroundPos;
		
		private MountComponent mount;
		
		private WingComponent wing;
		
		private PosSignComponent posSign;
		
		private FindMonsterComponent findMonster;
		
		/// <summary>
		/// The key is the exact runtime type. A subclass added with AddComponent&lt;Sub&gt;() is
		/// found only under Sub, not under its base type, and its typed mirror field stays unset.
		/// </summary>
		private Dictionary<Type, DomeComponent> currComponents = new Dictionary<Type, DomeComponent>();
		
		private static int iNameCount = 0;
		
		public int iSubType;
		
		public T AddComponent<T>() where T : DomeComponent , new()
		{
			Type type = typeof(T);
			
			// Adding a type that is already present returns the existing instance without
			// constructing or activating another one.
			if (this.currComponents.ContainsKey(type))
			{
				return (T)this.currComponents[type];
			}
			
			T t = new T();
			// Entity is assigned before Activated runs, so activation code sees its owner; the
			// component is stored only after activation.
			t.Entity = this;
			t.Activated();
			
			currComponents.Add(type,t);
			
			CheckCommonComponent(type,t);
			
			return t;
		}
		
		private void CheckCommonComponent(Type type,DomeComponent component)
		{
			if(type == typeof(PositionComponent))
			{ 
				this.position = (PositionComponent)component; 
			}
			else if(type == typeof(CombatPartComponent))
			{ 
				this.combatPart = (CombatPartComponent)component; 
			}
			else if(type == typeof(DrawComponent))
			{ 
				this.draw = (DrawComponent)component; 
			}
			else if(type == typeof(ActionComponent))
			{ 
				this.action = (ActionComponent)component; 
			}
			else if(type == typeof(StatusComponent))
			{ 
				this.status = (StatusComponent)component; 
			}
			else if(type == typeof(RoleTransparentComponent))
			{ 
				this.roleTransparent = (RoleTransparentComponent)component; 
			}
			else if(type == typeof(AttackQueueComponent))
			{ 
				this.attackQueue = (AttackQueueComponent)component; 
			}
			else if(type == typeof(AIComponent))
			{ 
				this.ai = (AIComponent)component;
			}
			else if(type == typeof(AroundPosComponent))
			{
				this.aroundPos = (AroundPosComponent)component;
			}
			else if(type == typeof(MountComponent))
			{
				this.mount = (MountComponent)component;
			}
			else if(type == typeof(WingComponent))
			{
				this.wing = (WingComponent)component;
			}
			else if(type == typeof(PosSignComponent))
			{
				this.posSign = (PosSignComponent)component;
			}
			else if(type == typeof(FindMonsterComponent))
			{
				this.findMonster = (FindMonsterComponent)component;
			}
			
		}
		
		public void RemoveComponent(Type type)
		{
			if (this.currComponents.ContainsKey(type))
			{
				this.currComponents[type].Deactivated();
				this.currComponents.Remove(type);
				
				// Passing null clears the typed field for this type, since casting null succeeds;
				// without this, the property would keep returning the removed component.
				CheckCommonComponent(type,null);
			}
		}
		
		public T GetComponent<T>() where T : DomeComponent
		{
			Type type = typeof(T);
			if (this.currComponents.ContainsKey(type))
			{
				return (T)this.currComponents[type];
			}
			
			return (T)((object)null);
		}
		
		public List<DomeComponent> GetAllComponents()
		{
			List<DomeComponent> ret = new List<DomeComponent>();
			foreach (DomeComponent current in this.currComponents.Values)
			{
				ret.Add(current);
			}
			return ret;
		}
		
		/// <summary>
		/// Gets the components registered in DomeComponentMeta for an interface and subtype, then
		/// keeps those whose runtime type this entity also holds; the returned items are the
		/// registered instances. When subtype &gt; 0, this entity's own instance must also have
		/// Entity.iSubType equal to subtype. For example, with subtype 3, an entity with iSubType 3
		/// keeps every type match, while one with iSubType 2 gets an empty list. A null registry
		/// result also gives an empty list.
		/// </summary>
		public List<DomeComponent> GetListenComponent(Type dInterface, int subtype = 0)
		{
			List<DomeComponent> ret = new List<DomeComponent>();
			List<DomeComponent> ListenList;
			ListenList = DomeComponentMeta.GetListenComponent(dInterface,subtype);
			if(ListenList == null)
			{
				return ret;
			}
			if(subtype <= 0){
				foreach (DomeComponent current in ListenList)
				{
					if(this.currComponents.ContainsKey(current.GetType()))
					{
						ret.Add(current);
					}
				}	
			}
			else{
				foreach (DomeComponent current in ListenList)
				{
					if(this.currComponents.ContainsKey(current.GetType()) && this.currComponents[current.GetType()].Entity.iSubType == subtype)
					{
						ret.Add(current);
					}
				}				
			}
			return ret;
		}
		
		public bool HadComponent(Type type)
		{
			return this.currComponents.ContainsKey(type);
		}
		
		public virtual void Del()
		{
			// The values are copied first because RemoveComponent changes currComponents, and
			// changing the dictionary while enumerating it directly would throw.
			List<DomeComponent> list = new List<DomeComponent>();
			foreach (DomeComponent current in this.currComponents.Values)
			{
				list.Add(current);
			}
			foreach (DomeComponent current2 in list)
			{
				// GetType() matches the key used in AddComponent, because new T() creates exactly
				// a T.
				RemoveComponent(current2.GetType());
			}

		}
		
		
		/// <summary>
		/// Each typed property is null until its component is added, and becomes null again after
		/// the component is removed.
		/// </summary>
		public PositionComponent Position
		{
			get
			{
				return this.position;
			}
		}
		public CombatPartComponent CombatPart
		{
			get
			{
				return this.combatPart;
			}
		}
		public DrawComponent Draw
		{
			get
			{
				return this.draw;
			}
		}
		public ActionComponent Action
		{
			get
			{
				return this.action;
			}
		}
		public AIComponent AI
		{
			get
			{
				return this.ai;
			}
		}
		public StatusComponent Status
		{
			get
			{
				return this.status;
			}
		}
		public RoleTransparentComponent RoleTransparent
		{
			get
			{
				return this.roleTransparent;
			}
		}
		
		public AttackQueueComponent AttackQueue
		{
			get
			{
				return this.attackQueue;
			}
		}
		
		public AroundPosComponent AroundPos
		{
			get
			{
				return this.aroundPos;
			}
		}
		
		public MountComponent Mount
		{
			get
			{
				return this.mount;
			}
		}
		
		public WingComponent Wing
		{
			get
			{
				return this.wing;
			}
		}
		
		public PosSignComponent PosSign
		{
			get
			{
				return this.posSign;
			}
		}
		
		public FindMonsterComponent FindMonster
		{
			get
			{
				return this.findMonster;
			}
		}
		

		/// <summary>
		/// Lets callers write if (manager) as a null check; no == overload is declared, so the
		/// comparison inside is a plain reference test.
		/// </summary>
		public static implicit operator bool(DomeComponentManager exists)
		{
			return exists != null;
		}
	}


}

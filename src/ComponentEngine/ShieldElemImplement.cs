/*
 * Five wrappers share one timing pattern. The constructor copies the unit, start frame and data
 * time, and start stamps Time.time and plays the visual effect. Duration and TexId come from the
 * data, and update returns true once wall-clock time since start exceeds the duration.
 */
using UnityEngine;


namespace ComponentEngine
{
	/// <summary>
	/// Holds a ShieldElem for its time. The end check is strictly greater, so with time 4 started
	/// at 2.0, a call at exactly 6.0 still returns false.
	/// </summary>
	public sealed class ShieldElemImplement : ElemImplement
	{
		public int iValue;
		private float time;
		private float start_time;
		private uint iBeginFrameo;
		public ShieldElemImplement(ShieldElem shieldElem, DomeUnitCore unit, uint begin_frameo)
		{
			this.elem_data = shieldElem;
			this.unit = unit;
			this.iBeginFrameo = begin_frameo;
			this.time = shieldElem.time;
		}
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return ((ShieldElem)elem_data)._tex_id;}
		}
		
		public override void start()
		{
			start_time = Time.time;
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{	
			if((Time.time - start_time) > time)
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Same timing as the shield wrapper, but tied to ParryShieldElem data and its texture id.
	/// </summary>
	public sealed class ParryShieldElemImplement : ElemImplement
	{
		public int iValue;
		private float time;
		private float start_time;
		private uint iBeginFrameo;
		public ParryShieldElemImplement(ParryShieldElem parryshieldElem, DomeUnitCore unit, uint begin_frameo)
		{
			this.elem_data = parryshieldElem;
			this.unit = unit;
			this.iBeginFrameo = begin_frameo;
			this.time = parryshieldElem.time;
		}
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return ((ParryShieldElem)elem_data)._tex_id;}
		}
		
		/// <summary>
		/// start must run before update, since start_time stays 0 until then and elapsed time would
		/// count from the game clock's start.
		/// </summary>
		public override void start()
		{
			start_time = Time.time;
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{	
			if(Time.time - start_time > time)//取差进行计算，效率会好些
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Wraps HurtDeepenElem with the same time-based end. The TexId cast holds because the
	/// constructor only accepts that type.
	/// </summary>
	public sealed class HurtDeepenElemImplement : ElemImplement
	{
		public int iValue;
		private float time; 
		private float start_time;
		private uint iBeginFrameo;
		public HurtDeepenElemImplement(HurtDeepenElem hurtDeepenElem, DomeUnitCore unit, uint begin_frameo)
		{
			this.elem_data = hurtDeepenElem;
			this.unit = unit;
			this.iBeginFrameo = begin_frameo;
			this.time = hurtDeepenElem.time;
		}
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return ((HurtDeepenElem)elem_data)._tex_id;}
		}
		
		public override void start()
		{
			start_time = Time.time;
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{	
			if(Time.time - start_time > time)//取差进行计算，效率会好些
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Wraps BunshinElem. Duration returns the float time copied at construction, so later changes
	/// to the data do not alter it.
	/// </summary>
	public sealed class BunshinElemImplement : ElemImplement
	{
		public int iValue;
		private float time;  
		private float start_time;
		private uint iBeginFrameo;
		public BunshinElemImplement(BunshinElem bunshinElem, DomeUnitCore unit, uint begin_frameo)
		{
			this.elem_data = bunshinElem;
			this.unit = unit;
			this.iBeginFrameo = begin_frameo;
			this.time = bunshinElem.time;
		}
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return ((BunshinElem)elem_data)._tex_id;}
		}
		
		public override void start()
		{
			start_time = Time.time;
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{	
			if(Time.time - start_time > time)//取差进行计算，效率会好些
			{
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Wraps InvisableElem with the same start and end rules.
	/// </summary>
	public sealed class InvisableElemImplement : ElemImplement
	{
		public int iValue;
		private float time; 
		private float start_time;
		private uint iBeginFrameo;
		public InvisableElemImplement(InvisableElem invisableElem, DomeUnitCore unit, uint begin_frameo)
		{
			this.elem_data = invisableElem;
			this.unit = unit;
			this.iBeginFrameo = begin_frameo;
			this.time = invisableElem.time;
		}
		
		public override float Duration 
		{ 
			get{return time;} 
		}
		
		public override int TexId 
		{
			get{return ((InvisableElem)elem_data)._tex_id;}
		}
		
		public override void start()
		{
			start_time = Time.time;
			PlayVisualEffect();
		}
		
		public override bool update (float delta)
		{	
			// A time of 0 ends the element on the first update after any clock advance.
			if(Time.time - start_time > time)//取差进行计算，效率会好些
			{
				return true;
			}
			return false;
		}
	}
}

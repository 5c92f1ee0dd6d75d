using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// What a hit does to the unit it lands on: the reaction it plays, the elements it attaches, the
/// shifts that move the unit, and its effects.
/// </summary>
public class Hit
{
	public HitAnim anim;
	public float anim_scale = 1;
	public bool is_shift_necessary;
	[XmlArrayItem(typeof(HurtElem)), XmlArrayItem(typeof(CureElem)), XmlArrayItem(typeof(BrokenArmorElem)),
	 XmlArrayItem(typeof(BuffElem)), XmlArrayItem(typeof(DebuffElem)), XmlArrayItem(typeof(HurtBuffElem)),
	 XmlArrayItem(typeof(CureBuffElem)), XmlArrayItem(typeof(StunElem)), XmlArrayItem(typeof(FreezeElem)),
	 XmlArrayItem(typeof(EnchainElem)), XmlArrayItem(typeof(SilenceElem)), XmlArrayItem(typeof(SummonElem)),
	 XmlArrayItem(typeof(ShieldElem)), XmlArrayItem(typeof(ParryShieldElem)), XmlArrayItem(typeof(HurtDeepenElem)),
	 XmlArrayItem(typeof(BunshinElem)), XmlArrayItem(typeof(InvisableElem)), XmlArrayItem(typeof(SlowDownElem)),
	 XmlArrayItem(typeof(SpeedUpElem))]
	public List<BaseElem> elems = new List<BaseElem>();
	[XmlArrayItem(typeof(FixedShift)), XmlArrayItem(typeof(ShoveShift)), XmlArrayItem(typeof(GrabShift))]
	public List<BaseShift> shifts = new List<BaseShift>();
	public VisualEffect visual_effect = new VisualEffect();
	public SoundEffect sound_effect;
	public ShockEffect shock_effect;

	public Hit()
	{
	}

	/// <summary>
	/// A copy to change for one unit without touching the shared skill data; the lists and effects
	/// stay shared.
	/// </summary>
	public Hit(Hit hit)
	{
		anim = hit.anim;
		anim_scale = hit.anim_scale;
		is_shift_necessary = hit.is_shift_necessary;
		elems = hit.elems;
		shifts = hit.shifts;
		visual_effect = hit.visual_effect;
		sound_effect = hit.sound_effect;
		shock_effect = hit.shock_effect;
	}
}

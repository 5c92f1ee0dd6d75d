using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill as authored: its actions in order and the range it attacks from. Loaded from
/// sk/&lt;skill id&gt; (SkillRequest), its public fields are the serialized data.
/// </summary>
public class Skill : ScriptableObject
{
	public List<Action> actions = new List<Action>();
	public float max_attack_dis;
	public float min_attack_dis;
	/// <summary>
	/// A stackable skill that another skill interrupts is kept, so its combo can resume.
	/// </summary>
	public bool can_stack;
	/// <summary>
	/// The energy a cast takes (SkillData.iCostEnergy).
	/// </summary>
	public int cost_energy;

	/// <summary>
	/// For skills authored without a range: the farthest point any bullet of the skill reaches,
	/// counting the action's leap, the emitter's offset and spread, the bullet's flight and its
	/// collision volume. The minimum stays 0.
	/// </summary>
	public static void CheckSkill(Skill sk)
	{
		float fMax = 0;
		foreach (Action action in sk.actions)
		{
			foreach (BulletSuit suit in action.bullet_suits)
			{
				if (suit.bullet == null)
				{
					continue;
				}
				Bullet bullet = suit.bullet;
				float fReach = action.offset.z + Mathf.Max(bullet.collision.radius, Mathf.Max(bullet.collision.length * 0.5f, bullet.collision.end_radius));
				if (bullet.path.type == PathType.Line || bullet.path.type == PathType.AutoTrack)
				{
					fReach += bullet.path.speed * bullet.valid_time;
				}
				foreach (Emiter emiter in suit.emiters)
				{
					fMax = Mathf.Max(fMax, fReach + emiter.emiter_offset.z + Mathf.Max(emiter.length, emiter.end_radius));
				}
			}
		}
		sk.min_attack_dis = 0;
		sk.max_attack_dis = fMax;
	}
}

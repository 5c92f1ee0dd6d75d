/*
 * Signature for playing a skill described by a SkillHelper.
 */
namespace ComponentEngine
{
	public delegate void PlaySkillDelegate(SkillHelper skill_helper);
}

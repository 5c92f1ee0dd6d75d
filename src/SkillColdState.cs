/*
 * Holds a recorded cooldown progress and cooldown time for one skill.
 */
using ComponentEngine;

public class SkillColdState
{
    public float fRecordProgress;
    public float fRecordColdTime;
}

/*
 * Condition that is met when at least the set number of pets are in battle; it is checked again
 * only in Reset.
 */
using System;
using ComponentEngine;

public sealed class WithPetCountConditon : BaseCondition
{
    private int iPetCount;

    public WithPetCountConditon()
    {
    }

    /// <summary>
    /// The count is the text before the first '|'; for example 2 means the condition is done once
    /// two or more pets are in battle.
    /// </summary>
    public override void InitParm(string show_parm, string calc_parm, string special_complete)
    {
        base.InitParm(show_parm, calc_parm, special_complete);
        string[] strConditions = calc_parm.Split(new char[] {'|'});

        if (strConditions != null && strConditions.Length > 0)
        {
            iPetCount = int.Parse(strConditions[0]);
        }
    }

    public override void Reset()
    {
        IsDone = PetManager.BattlePetCount >= iPetCount;
    }

    public override void Check(double[] parm)
    {
    }
}

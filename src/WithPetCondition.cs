/*
 * Condition that is met while the pet with the set id is in battle; it is checked again only in
 * Reset.
 */
using System;
using ComponentEngine;

public sealed class WithPetCondition : BaseCondition
{
    private int iPetId;

    public WithPetCondition()
    {
    }

    /// <summary>
    /// The id is the text before the first '|', so 12|x gives 12; an empty calc_parm makes
    /// int.Parse throw.
    /// </summary>
    public override void InitParm(string show_parm, string calc_parm, string special_complete)
    {
        base.InitParm(show_parm, calc_parm, special_complete);
        string[] strConditions = calc_parm.Split(new char[] {'|'});

        if (strConditions != null && strConditions.Length > 0)
        {
            iPetId = int.Parse(strConditions[0]);
        }
    }

    public override void Reset()
    {
        IsDone = PetManager.IsPetInBattle(iPetId);
    }

    public override void Check(double[] parm)
    {
    }
}

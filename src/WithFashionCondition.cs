/*
 * Condition that is met while a fashion of the set type and quality is worn; its state changes
 * only in Reset, and Check does nothing.
 */
using System;
using ComponentEngine;

public sealed class WithFashionCondition : BaseCondition
{
    private EFashionType fashionType;

    private byte bQuality;

    public WithFashionCondition()
    {
    }

    /// <summary>
    /// calc_parm holds type,quality, so 3,2 gives type 3 and quality 2; with fewer than two parts
    /// both keep their defaults, and a quality above 255 makes byte.Parse throw.
    /// </summary>
    public override void InitParm(string show_parm, string calc_parm, string special_complete)
    {
        base.InitParm(show_parm, calc_parm, special_complete);
        string[] strConditions = calc_parm.Split(new char[] {','});

        if (strConditions != null && strConditions.Length > 1)
        {
            fashionType = (EFashionType)int.Parse(strConditions[0]);
            bQuality = byte.Parse(strConditions[1]);
        }
    }

    public override void Reset()
    {
        IsDone = FashionManagr.IsDressFashion(fashionType, bQuality);
    }

    public override void Check(double[] parm)
    {
    }
}

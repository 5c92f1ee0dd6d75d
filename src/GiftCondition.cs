/*
 * Pairs a GiftTip.ECondition kind with its array of string parameters.
 */
using System;

public struct GiftCondition
{
    public GiftTip.ECondition Type;
    public string[] parms;
}

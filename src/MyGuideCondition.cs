/*
 * Pairs a MyGuide.ECondition kind with its array of string parameters.
 */
using System;

public struct MyGuideCondition
{
    public MyGuide.ECondition Type;

    public string[] parms;
}

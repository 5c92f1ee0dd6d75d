/*
 * Picks animation clip names for a unit's state. IDLE and MOVE return one of the string constants,
 * checking mount first, then wing, then the scene flags. MOUNT_ANIMATION_NAME finds a mounted
 * attack clip by suffix in a list that the static constructor fills once.
 */
using System;
using System.Collections.Generic;

public static class AnimationName
{
    /// <summary>
    /// The static constructor fills this before any member of the class is first used. Its order
    /// matters to MOUNT_ANIMATION_NAME, which returns the first entry whose suffix matches.
    /// </summary>
    public static List<string> ANIMATION_MOUNT_ATTACKS;

    public const string ANIMATION_WALK = "xingzou";        //行走
    public const string ANIMATION_SCENE_RUN = "paobu1";         //长途跑1
    public const string ANIMATION_FUBEN_RUN = "paobu2";         //长途跑2

    public const string ANIMATION_IDLE = "daiji1";          //非战斗待机
    public const string ANIMATION_FIGHT_IDLE = "zhandoudaiji";      //战斗待机
    public const string ANIMATION_FLY_IDLE = "cbdj";            //飞行待机

    public const string ANIMATION_MOUNT_IDLE = "zqzddj1";          //坐骑待机
    public const string ANIMATION_FLY_RUN = "cbpb";                 //飞行跑步
    public const string ANIMATION_MOUNT_RUN = "zqpb";               //坐骑跑步
    public const string ANIMATION_MOUNT_WALK = "zqxz";              //坐骑行走
    public const string ANIMATION_BORN = "chusheng";         //出生动作


    static AnimationName()
    {
        ANIMATION_MOUNT_ATTACKS = new List<string>();
        ANIMATION_MOUNT_ATTACKS.Add("zqdaji1");
        ANIMATION_MOUNT_ATTACKS.Add("zqdaji1_hui");
        ANIMATION_MOUNT_ATTACKS.Add("zqdaji2");
        ANIMATION_MOUNT_ATTACKS.Add("zqdaji2_hui");
        ANIMATION_MOUNT_ATTACKS.Add("zqdaji3");
        ANIMATION_MOUNT_ATTACKS.Add("zqdaji4");
        ANIMATION_MOUNT_ATTACKS.Add("zqshifa");
    }

    public static string IDLE(bool inscene, bool hadMount, bool hadwing)
    {
        // Mount wins over wing, and both win over inscene; for example, inscene true with hadwing
        // true gives ANIMATION_FLY_IDLE.
        if (hadMount)
        {
            return ANIMATION_MOUNT_IDLE;
        }
        if (hadwing)
        {
            return ANIMATION_FLY_IDLE;
        }
        if (inscene)
        {
            return ANIMATION_IDLE;
        }

        return ANIMATION_FIGHT_IDLE;
    }

    public static string MOVE(bool inscene, bool hadMount, bool hadwing, bool player)
    {
        if (hadMount)
        {
            return ANIMATION_MOUNT_RUN;
        }
        if (hadwing)
        {
            return ANIMATION_FLY_RUN;
        }

        // ANIMATION_SCENE_RUN needs both flags, so a non-player in a scene, or anyone outside one,
        // gets ANIMATION_FUBEN_RUN.
        if (inscene && player)
        {
            return ANIMATION_SCENE_RUN;
        }

        return ANIMATION_FUBEN_RUN;
    }

    public static string MOUNT_ANIMATION_NAME(string name)
    {
        // The list is scanned in order, so "hui" returns "zqdaji1_hui", which comes before
        // "zqdaji2_hui", and an empty name matches the first entry; with no match the result is
        // "zqshifa".
        foreach (string temp in ANIMATION_MOUNT_ATTACKS)
        {
            if (temp.EndsWith(name))
                return temp;
        }
        return "zqshifa";
    }
}

/*
 * Cycles a legacy Animation between idle clips. Init sorts the states into a normal group (names
 * containing daiji) and a mount group (names containing zqzddj), each with one main loop marked by
 * a 1 and a list of other idles. It also adds an event at the end of every matched clip that calls
 * SwitchNormalIdleClip or SwitchMountIdleClip, with 0 for the main clip and 1 for the others. The
 * main clip repeats a random number of times, then ComputeNextIdle picks another idle by weight
 * and the animation crossfades to it. When that clip ends, the main clip plays again, and both
 * groups share one loop counter and target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 脚本的装载器，装载时遍历两个动画，并实现了切换时的功能。
/// </summary>
public class IdleSwitch : MonoBehaviour
{
    const int MAX_IDLE_ONE_TIME = 4;
    const int MIN_IDLE_ONE_TIME = 1;
    /// <summary>
    /// Number of main-loop events to count before switching. It is -1 until first set, then
    /// re-rolled to 1 through 4 each time another idle ends.
    /// </summary>
    int IDLE_ONE_TIME = -1;
    int iIdleOneIndex = 0;
    string strNormalIdleOne;
    string[] strNormalOtherIdle;
    /// <summary>
    /// Weights that match strNormalOtherIdle entry by entry; iNormalMaxValue is their sum.
    /// </summary>
    int[] iNormalOtherIdle;
    int iNormalMaxValue = 0;
    string strMountIdleOne;
    string[] strMountOtherIdle;
    int[] iMountOtherIdle;
    int iMountMaxValue = 0;
    string strNextIdle;
    /// <summary>
    /// When false, both switch handlers ignore their events, so the current looping clip keeps
    /// playing.
    /// </summary>
    private bool needSwith = true;

    public bool NeedSwith
    {
        set
        {
            needSwith = value;
        }
    }

    void Awake()
    {
        Init();
    }

    public void Init(string weapon = "")
    {
        Regex pRegex = new Regex("daiji[0-9]_");

        if (animation)
        {
            List<string> _NormalIdles = new List<string>();
            List<string> _MountIdles = new List<string>();

            foreach (AnimationState pAnimState in animation)
            {
                string temp = pAnimState.name;
                // Strips everything up to the second underscore, so a_b_daiji2 becomes daiji2.
                // With zero or one underscore i is -1 and the whole name is kept.
                int i = temp.IndexOf('_', temp.IndexOf('_') + 1);
                temp = temp.Remove(0, i + 1).ToLower();
                // When a weapon is given, only states whose trimmed name contains it are used.
                // Otherwise, names where daiji and a digit are followed by an underscore are
                // skipped.
                if (weapon != string.Empty && weapon != "-1")
                {
                    if (!temp.Contains(weapon))
                    {
                        continue;
                    }
                }
                else if (pRegex.IsMatch(temp))
                {
                    continue;
                }
                if (temp.Contains("daiji"))
                {
                    if (temp.Contains("zhandoudaiji"))
                    {
                        continue;
                    }
                    pAnimState.wrapMode = WrapMode.Loop;
                    AnimationEvent pAnimEvent = new AnimationEvent();
                    // The event fires at the clip's end, once per loop.
                    pAnimEvent.time = pAnimState.length;
                    pAnimEvent.functionName = "SwitchNormalIdleClip";

                    // Names containing daiji1 become the main clip with event argument 0; a later
                    // match overwrites an earlier one.
                    if (temp.Contains("daiji1"))
                    {
                        pAnimEvent.intParameter = 0;
                        strNormalIdleOne = pAnimState.name;
                    }
                    else
                    {
                        pAnimEvent.intParameter = 1;
                        _NormalIdles.Add(pAnimState.name);
                    }
                    pAnimState.clip.AddEvent(pAnimEvent);
                }
                else if (temp.Contains("zqzddj"))
                {
                    pAnimState.wrapMode = WrapMode.Loop;
                    AnimationEvent pAnimEvent = new AnimationEvent();
                    pAnimEvent.time = pAnimState.length;
                    pAnimEvent.functionName = "SwitchMountIdleClip";

                    if (temp.Contains("zqzddj1"))
                    {
                        pAnimEvent.intParameter = 0;
                        strMountIdleOne = pAnimState.name;
                    }
                    else
                    {
                        pAnimEvent.intParameter = 1;
                        _MountIdles.Add(pAnimState.name);
                    }
                    pAnimState.clip.AddEvent(pAnimEvent);
                }
            }
            strNormalOtherIdle = _NormalIdles.ToArray();
            strMountOtherIdle = _MountIdles.ToArray();
            iNormalMaxValue = 0;
            // The first other idle weighs 60 and each further one 20, so three others give [60,
            // 20, 20] with a total of 100.
            if (strNormalOtherIdle != null && strNormalOtherIdle.Length > 0)
            {
                List<int> _ints = new List<int>();
                _ints.Add(60);
                iNormalMaxValue += 60;
                for (int x = 1; x < strNormalOtherIdle.Length; x++)
                {
                    _ints.Add(20);
                    iNormalMaxValue += 20;
                }
                iNormalOtherIdle = _ints.ToArray();
            }

            iMountMaxValue = 0;
            if (strMountOtherIdle != null && strMountOtherIdle.Length > 0)
            {
                List<int> _ints = new List<int>();
                _ints.Add(60);
                iMountMaxValue += 60;
                for (int x = 1; x < strMountOtherIdle.Length; x++)
                {
                    _ints.Add(20);
                    iMountMaxValue += 20;
                }
                iMountOtherIdle = _ints.ToArray();
            }
        }
    }

    void SwitchNormalIdleClip(int type)
    {
        if (!needSwith)
        {
            return;
        }
        // The main loop has ended. With IDLE_ONE_TIME at 2, the first two events raise the count
        // to 1 and 2, and the third crossfades to another idle. The count then resets and is
        // incremented to 1.
        if (type == 0)
        {
            if (IDLE_ONE_TIME == -1)
            {
                IDLE_ONE_TIME = UnityEngine.Random.Range(MIN_IDLE_ONE_TIME, MAX_IDLE_ONE_TIME + 1);
            }

            if (iIdleOneIndex >= IDLE_ONE_TIME && strNormalOtherIdle != null && strNormalOtherIdle.Length > 0)
            {
                ComputeNextIdle(iNormalMaxValue, strNormalOtherIdle, iNormalOtherIdle);
                animation.CrossFade(strNextIdle);
                iIdleOneIndex = 0;
            }
            iIdleOneIndex++;
        }
        else
        {
            // Another idle has ended: a new loop target is rolled and the main clip starts
            // directly, without a crossfade.
            if (strNormalIdleOne != null)
            {
                IDLE_ONE_TIME = UnityEngine.Random.Range(MIN_IDLE_ONE_TIME, MAX_IDLE_ONE_TIME + 1);
                iIdleOneIndex = 0;
                animation.Play(strNormalIdleOne);
            }
        }
    }

    /// <summary>
    /// Same flow as SwitchNormalIdleClip but for the mount group, sharing IDLE_ONE_TIME and
    /// iIdleOneIndex.
    /// </summary>
    void SwitchMountIdleClip(int type)
    {
        if (!needSwith)
        {
            return;
        }
        if (type == 0)
        {
            if (IDLE_ONE_TIME == -1)
            {
                IDLE_ONE_TIME = UnityEngine.Random.Range(MIN_IDLE_ONE_TIME, MAX_IDLE_ONE_TIME + 1);
            }

            if (iIdleOneIndex >= IDLE_ONE_TIME && strMountOtherIdle != null && strMountOtherIdle.Length > 0)
            {
                ComputeNextIdle(iMountMaxValue, strMountOtherIdle, iMountOtherIdle);
                animation.CrossFade(strNextIdle);
                iIdleOneIndex = 0;
            }
            iIdleOneIndex++;
        }
        else
        {
            if (strMountIdleOne != null)
            {
                IDLE_ONE_TIME = UnityEngine.Random.Range(MIN_IDLE_ONE_TIME, MAX_IDLE_ONE_TIME + 1);
                iIdleOneIndex = 0;
                animation.Play(strMountIdleOne);
            }
        }
    }

    /// <summary>
    /// Walks the weights from the last entry down to index 1. It takes entry i when Random.Range(0,
    /// tempValue) is at most that weight, and otherwise removes the weight from tempValue; entry 0
    /// is the fallback. For [60, 20, 20] the last entry wins with 21 in 100, then entry 1 with 21
    /// in 80 of the remaining cases. With one other idle the loop never runs and entry 0 is chosen,
    /// and with none strNextIdle is left unchanged.
    /// </summary>
    void ComputeNextIdle(int maxValue, String[] otherAction, int[] otherValue)
    {
        int tempValue;
        if (otherAction != null && otherAction.Length > 0)
        {
            tempValue = maxValue;
            int i = otherValue.Length - 1;
            for (; i > 0; i--)
            {
                int random = UnityEngine.Random.Range(0, tempValue);
                if (random <= otherValue[i])
                {
                    break;
                }
                tempValue -= otherValue[i];
            }
            strNextIdle = otherAction[i];
        }
    }
}

/*
 * Loads guide definitions from a data file with their completion counts restored from PlayerPrefs,
 * then runs one guide at a time as a sequence of steps. TriggerGuide or DoGuide starts a guide: it
 * copies its steps, pauses the game and enters story mode. Update, Draw, CheckUiClose and
 * CanTriggerUiEvent poll the current step, and DoGuideEvent turns the result into moving to the
 * next step or exiting. On exit, ExitStroyMode bumps the guide's count, runs the finish callback
 * and unpauses. The story flag is static and exposed through IsGuiding.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;


public class MyGuideManager
{
    public const float UI_GUIDE_DURATION = 5f;

    public delegate void FinishGuide();

    public static bool hadLoadAllGuideData = false;

    /// <summary>
    /// Static callback for the running guide; ExitStroyMode clears it before invoking it.
    /// </summary>
    public static FinishGuide OnFinishGuide = null;

    private BaseGuideStep currStep = null;
    /// <summary>
    /// Receives the ref result of IsTouchRightArea and is returned by CanTriggerUiEvent.
    /// </summary>
    private bool currStepTrigerUiEvent = false;
    private GuideEvent currGuideEvent = GuideEvent.ENone;
    private List<BaseGuideStep> currAllSteps;
    /// <summary>
    /// Static, so it is shared by all instances; true from InitToStroyMode until ExitStroyMode or
    /// FreeData.
    /// </summary>
    private static bool isDoingStroy = false;
    private int iStroyIndex = 0;

    public bool IsGuiding
    {
        get { return isDoingStroy; }
    }

    private GUIResource guideRes = null;

    private MyGuide currGuide = null;

    private int iCurrGuide;

    private static Dictionary<int, MyGuide> guideInfo;

    public MyGuideManager()
    {
         
    }

    /// <summary>
    /// Clears only the story flag; it neither undoes the Pause increment nor runs the finish
    /// callback.
    /// </summary>
    public void FreeData()
    {
        isDoingStroy = false;
    }

    /// <summary>
    /// Saves every guide, including those with a count of 0, in the form "id,count|id,count".
    /// </summary>
    public static void SaveGuideState()
    {
        if (guideInfo == null || guideInfo.Count < 1)
            return;

        string state = string.Empty;
        foreach(KeyValuePair<int, MyGuide> e in guideInfo)
        {
            if (state != string.Empty)
                state += "|";
            state += string.Format("{0},{1}", e.Key, e.Value.iCurrTime);
        }
        PlayerPrefs.SetString(RecordId.GUIDE_STATE, state);
    }

    /// <summary>
    /// Finds a guide with this trigger type in the dictionary's enumeration order. For EEnterScene,
    /// a first parameter of "-1" matches any scene; other triggers need an exact match. When
    /// DoGuide refuses a guide, the earlier callback is restored and the search goes on.
    /// </summary>
    public bool TriggerGuide(MyGuide.ETrigger trigger, string parm, FinishGuide finish = null)
    {
        if (isDoingStroy || !Config.EnableGuide)
            return false;

        if (guideInfo != null)
        {
            foreach (MyGuide guide in guideInfo.Values)
            {
                if (guide.Trigger == null)
                    continue;

                if (guide.Trigger.Type != trigger)
                    continue;

                if (trigger == MyGuide.ETrigger.EEnterScene)
                {
                    if (guide.Trigger.Fir_parm != "-1" && guide.Trigger.Fir_parm != parm)
                        continue;
                }
                else if (guide.Trigger.Fir_parm != parm)
                {
                    continue;
                }

                // The callback is stored before the guide starts, so it also runs if the guide
                // exits during start; it runs once at exit and is then cleared.
                FinishGuide prevFinish = OnFinishGuide;
                OnFinishGuide = finish;
                if (DoGuide(guide))
                {
                    return true;
                }
                OnFinishGuide = prevFinish;
            }
        }
        return false;
    }

    /// <summary>
    /// Restores saved counts whenever a record exists, except that guides with iCounterFlag 1
    /// restore them only when sameday is true. For example, a saved "5,2" for such a guide gives 0
    /// on a new day. A later duplicate ID in the file replaces the earlier guide.
    /// </summary>
    public void LoadGuideDataFromDat(bool sameday)
    {
        if (hadLoadAllGuideData)
            return;

        Dictionary<int, int> finishedGuide = new Dictionary<int, int>();
        if (Control.isHadRecord)
        {
            string guideState = PlayerPrefs.GetString(RecordId.GUIDE_STATE);
            if (guideState != null && guideState != string.Empty)
            {
                string[] guides = guideState.Split(new char[] { '|' });
                if (guides != null)
                {
                    for (int i = 0; i < guides.Length; ++i)
                    {
                        string[] guide = guides[i].Split(new char[] { ',' });
                        if (guide == null || guide.Length < 2)
                            continue;
                        int guideId = int.Parse(guide[0]);
                        int time = int.Parse(guide[1]);
                        finishedGuide.Add(guideId, time);
                    }
                }
            }
        }

        FileIO guideDat = new FileIO("ti_yindao.dat", true);
        if (guideDat.CheckFile())
        {
            try
            {
                guideInfo = new Dictionary<int, MyGuide>();
                int count = guideDat.GetShort();
                Debuger.LogWarning("ti_yindao count =  " + count);
                for (int i = 0; i < count; ++i)
                {
                    MyGuide giftTip = new MyGuide();

                    giftTip.iGuideId = guideDat.GetInt();
                    giftTip.ComputeSteps(guideDat.GetString(), string.Format(S.@_("引导:{0}"), giftTip.iGuideId.ToString()));
                    giftTip.ComputeTrigger(guideDat.GetString());
                    giftTip.ComputeConditions(guideDat.GetString());
                    giftTip.iCounterFlag = guideDat.GetByte();
                    giftTip.iMaxTime = guideDat.GetShort();
                    giftTip.iCurrTime = 0;
                    if (finishedGuide.ContainsKey(giftTip.iGuideId))
                    {
                        if (giftTip.iCounterFlag != 1 || sameday)
                        {
                            giftTip.iCurrTime = finishedGuide[giftTip.iGuideId];
                        }
                    }

                    if (guideInfo.ContainsKey(giftTip.iGuideId))
                    {
                        guideInfo[giftTip.iGuideId] = giftTip;
                    }
                    else
                    {
                        guideInfo.Add(giftTip.iGuideId, giftTip);
                    }
                }
            }
            catch (System.Exception excp)
            {
                Debuger.Log(excp.ToString());
            }
        }
        guideDat.Close();
        hadLoadAllGuideData = true;
    }

    /// <summary>
    /// Refuses capped guides (a max of -1 is unlimited) and guides whose conditions fail. It copies
    /// the step list so that clearing it on exit leaves the guide's own steps intact. A guide with
    /// no steps still returns true and exits at once, which counts it and runs the callback.
    /// </summary>
    public bool DoGuide(MyGuide guide)
    {
        if (guide.iMaxTime != -1 && guide.iMaxTime <= guide.iCurrTime)
            return false;
        if (!guide.MeetTheConditions())
            return false;
        if (guideRes == null)
        {
            guideRes = new GUIResource("GuideGUI", true);
        }
        currGuide = guide;
        currAllSteps = new List<BaseGuideStep>();
        if (currGuide.AllSteps != null)
        {
            foreach (BaseGuideStep step in currGuide.AllSteps)
            {
                currAllSteps.Add(step);
            }
        }
        InitToStroyMode();
        return true;
    }

    /// <summary>
    /// Needs guideInfo to have been built by LoadGuideDataFromDat.
    /// </summary>
    public bool DoGuide(int task)
    {
        if (!Config.EnableGuide)
            return false;
        if (guideInfo.ContainsKey(task))
        {
            return DoGuide(guideInfo[task]);
        }
        else
        {
            return false;
        }
    }

    private void InitToStroyMode()
    {
        Debuger.LogError(" -----------InitToStroyMode----------  " + currGuide.iGuideId);
        Statistics.OnMission(1, string.Format("引导:{0}", currGuide.iGuideId), string.Empty);
        isDoingStroy = true;
        iStroyIndex = 0;
        // Pause works as a counter; the matching decrement is in ExitStroyMode.
        Control.Pause++;
        DisplayStroy();
    }

    /// <summary>
    /// The flag and callback are cleared before the callback runs, so a callback that starts
    /// another guide can set its own. That guide's Pause++ happens before this Pause--, which keeps
    /// the game paused.
    /// </summary>
    public void ExitStroyMode()
    {
        Statistics.OnMission(2, string.Format("引导:{0}", currGuide.iGuideId), string.Empty);
        isDoingStroy = false;
        currAllSteps.Clear();
        currGuide.iCurrTime++;
        currGuide = null;
        if (OnFinishGuide != null)
        {
            FinishGuide finish = OnFinishGuide;
            OnFinishGuide = null;
            finish();
        }
        Debuger.Log("============完成引导");
        Control.Pause--;
    }

    /// <summary>
    /// Steps waiting to start or finish are polled for that instead of running their action; the
    /// result is handled at once.
    /// </summary>
    public void Update()
    {
        if (!isDoingStroy)
            return;
        if (currStep.isStartDelay)
        {
            currGuideEvent = currStep.IsStart(guideRes);
        }
        else if (currStep.isEndDelay)
        {
            currGuideEvent = currStep.IsFinish();
        }
        else
        {
            currGuideEvent = currStep.Action(guideRes);
        }
        DoGuideEvent();
    }

    /// <summary>
    /// Nothing is drawn while the current step is waiting to start or finish.
    /// </summary>
    public void Draw()
    {
        if (!isDoingStroy)
            return;
        if (currStep.isStartDelay || currStep.isEndDelay)
            return;
        currStep.DrawMarskWindow();
        currGuideEvent = currStep.Draw(guideRes);
        DoGuideEvent();
    }

    /// <summary>
    /// Only steps of type OpenUIGuideStep react to a UI closing.
    /// </summary>
    public void CheckUiClose(int gui)
    {
        if (!isDoingStroy || currStep == null)
            return;
        if (currStep is OpenUIGuideStep)
        {
            currGuideEvent = ((OpenUIGuideStep)currStep).CheckUiClose(gui);
            DoGuideEvent();
        }
    }

    /// <summary>
    /// EFinish moves to the next step and EExit ends the whole guide; any other event does nothing.
    /// </summary>
    public void DoGuideEvent()
    {
        switch (currGuideEvent)
        {
            case GuideEvent.EFinish:
                FinishCurrSubStep();
                break;
            case GuideEvent.EExit:
                ExitStroyMode();
                break;
        }
    }

    /// <summary>
    /// Skips null entries and starts the next real step. With steps [A, null, B], finishing A skips
    /// index 1 and starts B; finishing B reaches index 3 and exits.
    /// </summary>
    private void DisplayStroy()
    {
        while (currAllSteps.Count > iStroyIndex)
        {
            currStep = currAllSteps[iStroyIndex];
            if (currStep == null)
            {
                ++iStroyIndex;
                continue;
            }
            DoStep(currStep);
            return;
        }
        ExitStroyMode();
    }

    /// <summary>
    /// Allows all input when no guide or step is active, and allows touch moves when the step
    /// permits them. Before the step has started, input is blocked. Otherwise the step decides
    /// whether the touch hit its area, which may also finish the step.
    /// </summary>
    public bool CanTriggerUiEvent(bool touch_move = false)
    {
        if (!isDoingStroy)
            return true;
        if (currStep == null)
            return true;
        if (touch_move && currStep.isMoveAllowed)
            return true;
        if (!currStep.isStart)
            return false;

        currGuideEvent = currStep.IsTouchRightArea(ref currStepTrigerUiEvent);
        DoGuideEvent();
        return currStepTrigerUiEvent;
    }

    private void DoStep(BaseGuideStep step)
    {
        if (step == null)
            return;
        // When Start returns EFinish, the next step starts through FinishCurrSubStep and
        // DisplayStroy, so a run of steps that finish instantly recurses.
        currGuideEvent = step.Start(guideRes);
        DoGuideEvent();
    }

    public void FinishCurrSubStep()
    {
        currStep.isFinish = true;
        ++iStroyIndex;
        DisplayStroy();
    }
}

/*
 * Keeps gift prompt definitions in a static list loaded once from a data file, with each prompt's
 * show count restored from PlayerPrefs only on the same day. TriggerGift finds the first prompt
 * matching a trigger type and parameter and opens it. CheckTriggerGift runs the same search
 * without opening, so the caller can open the result later through OpenGiftGUI. SaveGiftTipState
 * writes the counts back. No prompt is offered while the guide manager reports it is guiding.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MyGiftTipManager
{
    /// <summary>
    /// Set after the load attempt even when the file is missing, so later load calls return at
    /// once.
    /// </summary>
    public static bool hadLoadAllData = false;

    public delegate void CloseGiftTip();

    private static List<GiftTip> giftTipInfo;

    /// <summary>
    /// Searches prompts in file order, matching the trigger type and an exact first-parameter
    /// string. For a prompt with StoreId -1, parm is read as a scene ID; if that scene's required
    /// fight value is below the player's equipment score, the whole search returns false. Otherwise
    /// the first prompt that passes DoOpenGiftGUI is shown.
    /// </summary>
    public static bool TriggerGift(string gui_name, GiftTip.ETrigger trigger, string parm, Scene clickScene = null, CloseGiftTip closeEvent = null)
    {
        if (Config.CHANNEL_ID == Config.CHANNEL_DX)
        {
            if (!ChooseFubenGUI.IsFinishDxLBFuben)
                return false;
        }
        if (Control.myGuideManager.IsGuiding)
            return false;
        if (giftTipInfo != null)
        {
            foreach (GiftTip giftTip in giftTipInfo)
            {
                if (giftTip.Trigger == null)
                    continue;

                if (giftTip.Trigger.Type == trigger && giftTip.Trigger.Fir_parm == parm)
                {
                    if (giftTip.StoreId == -1)
                    {
                        // Such prompts need parm to be an integer string, or int.Parse throws to
                        // the caller.
                        if (ChooseFubenGUI.GetSceneNeedFight(int.Parse(parm)) < PlayerManager.player.EuqipTotalScore)
                            return false;
                    }
                    if (DoOpenGiftGUI(gui_name, giftTip, clickScene, closeEvent))
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the same gates as TriggerGift but only checks through CanOpenGiftGUI, returning the
    /// prompt without showing it or counting a show.
    /// </summary>
    public static GiftTip CheckTriggerGift(GiftTip.ETrigger trigger, string parm)
    {
        if (Config.CHANNEL_ID == Config.CHANNEL_DX)
        {
            if (!ChooseFubenGUI.IsFinishDxLBFuben)
                return null;
        }
        if (Control.myGuideManager.IsGuiding)
            return null;
        if (giftTipInfo != null)
        {
            foreach (GiftTip giftTip in giftTipInfo)
            {
                if (giftTip.Trigger == null)
                    continue;

                if (giftTip.Trigger.Type == trigger && giftTip.Trigger.Fir_parm == parm)
                {
                    if (giftTip.StoreId == -1)
                    {
                        if (ChooseFubenGUI.GetSceneNeedFight(int.Parse(parm)) < PlayerManager.player.EuqipTotalScore)
                            return null;
                    }
                    if (CanOpenGiftGUI(giftTip))
                        return giftTip;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Writes "id,count" pairs joined by "|" and skips prompts never shown; for example, tips 4 (2
    /// shows), 9 (0) and 11 (1) give "4,2|11,1".
    /// </summary>
    public static void SaveGiftTipState()
    {
        if (giftTipInfo == null)
            return;

        string state = string.Empty;
        for (int i = 0; i < giftTipInfo.Count; ++i)
        {
            if (giftTipInfo[i].iCurrTime <= 0)
                continue;
            if (state != string.Empty)
                state += "|";
            state += string.Format("{0},{1}", giftTipInfo[i].iTipId, giftTipInfo[i].iCurrTime);
        }
        PlayerPrefs.SetString(RecordId.GIFT_TIP_STATE, state);
    }

    /// <summary>
    /// Restores counts only when a saved record exists and sameDay is true, so a new day starts
    /// every prompt from its default count. Saved entries with fewer than two fields are skipped.
    /// </summary>
    public static void LoadGuideDataFromDat(bool sameDay)
    {
        if (hadLoadAllData)
            return;
        Dictionary<int, int> finishedGiftTips = new Dictionary<int, int>();
        if (Control.isHadRecord && sameDay)
        {
            string tipState = PlayerPrefs.GetString(RecordId.GIFT_TIP_STATE);
            if (tipState != null && tipState != string.Empty)
            {
                string[] tips = tipState.Split(new char[] { '|' });
                if (tips != null)
                {
                    for (int i = 0; i < tips.Length; ++i)
                    {
                        string[] tip = tips[i].Split(new char[] { ',' });
                        if (tip == null || tip.Length < 2)
                            continue;
                        int tipId = int.Parse(tip[0]);
                        int time = int.Parse(tip[1]);
                        finishedGiftTips.Add(tipId, time);
                    }
                }
            }
        }

        FileIO giftTipDat = new FileIO("ti_libao_tankuang.dat", true);
        if (giftTipDat.CheckFile())
        {
            try
            {
                // The list is created inside the try block, so a read error leaves a partly filled
                // list in use.
                giftTipInfo = new List<GiftTip>();
                int count = giftTipDat.GetShort();
                Debuger.LogWarning("ti_libao_tankuang count =  " + count);
                for (int i = 0; i < count; ++i)
                {
                    GiftTip giftTip = new GiftTip();
                    giftTip.iTipId = giftTipDat.GetInt();
                    giftTip.ComputeTrigger(giftTipDat.GetString());
                    giftTip.ComputeConditions(giftTipDat.GetString());
                    giftTip.InitTriggerGifts(giftTipDat.GetString());
                    giftTip.show_type = giftTipDat.GetByte();
                    giftTip.iMaxTime = giftTipDat.GetShort();

                    if (finishedGiftTips.ContainsKey(giftTip.iTipId))
                    {
                        giftTip.iCurrTime = finishedGiftTips[giftTip.iTipId];
                    }
                    giftTipInfo.Add(giftTip);
                }
            }
            catch (System.Exception excp)
            {
                Debuger.Log(excp.ToString());
            }
        }
        giftTipDat.Close();
        hadLoadAllData = true;
    }

    /// <summary>
    /// A max of -1 means unlimited; otherwise, with max 3 and 3 shows already, the prompt is
    /// refused. Conditions and a buyable gift are checked next, and the count rises only after the
    /// UI opens.
    /// </summary>
    private static bool DoOpenGiftGUI(string gui_name, GiftTip giftTip, Scene clickScene = null, CloseGiftTip closeEvent = null)
    {
        if (giftTip.iMaxTime != -1 && giftTip.iMaxTime <= giftTip.iCurrTime)
            return false;

        if (!giftTip.MeetTheConditions() || !giftTip.ExistCanBuyGift())
            return false;

        giftTip.OpenGiftUI(gui_name, clickScene, closeEvent);
        giftTip.iCurrTime++;
        return true;
    }

    /// <summary>
    /// Skips the cap and condition checks and pairs with CheckTriggerGift, which has already run
    /// them.
    /// </summary>
    public static void OpenGiftGUI(string gui_name, GiftTip giftTip, Scene clickScene = null, CloseGiftTip closeEvent = null)
    {
        if (giftTip == null)
            return;
        giftTip.OpenGiftUI(gui_name, clickScene, closeEvent);
        giftTip.iCurrTime++;
    }

    private static bool CanOpenGiftGUI(GiftTip giftTip)
    {
        if (giftTip.iMaxTime != -1 && giftTip.iMaxTime <= giftTip.iCurrTime)
            return false;

        if (!giftTip.MeetTheConditions() || !giftTip.ExistCanBuyGift())
            return false;
        return true;
    }
}

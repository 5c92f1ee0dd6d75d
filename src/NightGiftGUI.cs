/*
 * Shows a gift-pack store window in one of two modes: a single pack chosen by store id, or, when
 * the id is -1, the shared list of time-limited packs with one selector button per pack. Init must
 * run before Open, Draw or Action because it builds gdata, the layout resource and the icons, and
 * Close frees them through Free. Draw renders the pack picture, a pulsing action button and a
 * pulsing flag, while Action drives the pulse timers and hit-tests mouse clicks. Button clicks and
 * Action's hit tests both go through GUIEvent, which checks focus, input state and the guide
 * manager before it closes, switches packs, buys, starts a trial or opens another window. A
 * finished purchase comes back through FinishBuy, which may remove a pack from the list or close
 * the window.
 */
using UnityEngine;

/// <summary>
/// 礼包界面
/// </summary>
public class NightGiftGUI : IGUI,IPropModify
{
    #region TimeLimitGift

    private GUIResource guiRes = null;
    private GuiData gdata = null;

    /// <summary>
    /// Store id of the single pack to show; -1 selects list mode, and Init compares it with
    /// StoreManager.CHAOSHENG_GIFT.
    /// </summary>
    private int iStoreId;                                                           //礼包ID

    /// <summary>
    /// In list mode this holds the same List object as StoreManager.timeLimitGift, so the RemoveAt
    /// in FinishBuy changes that shared list too.
    /// </summary>
    private System.Collections.Generic.List<TimeLimitGift> timeLimitGift = null;    //我的限时礼包列表

    private StoreData currStoreData = null;                                         //当前选中的礼包

    private int iCurrIndex = 0;                                                     //当前选中按钮索引
    /// <summary>
    /// Set by a selector button in MainWindow just before GUIEvent(1), which compares it with
    /// iCurrIndex to decide whether to switch packs.
    /// </summary>
    private int iClickIndex = 0;                                                    //单击按钮索引

    private bool isTryUse = false;                                                  //是否时免费试用

    /// <summary>
    /// When set, closing through event 0 also enters this scene.
    /// </summary>
    private Scene clickScene = null;                                                //点击按钮出发的场景


    //缩放
    private Vector2 clickBgPivot;                                                   //背景缩放参考中心点
    private Vector2 clickFlagPivot;                                                 //buff背景参考中心点
    private float fClickBgScale = 1.0f;                                             //领取按钮缩放参数
    private float fFlagScale = 1.0f;                                                //buff缩放参数
    private float fFlagScaleStartTime;                                              //缩放动画开始时间
    /// <summary>
    /// Button pulse start time; -1 means idle. Action sets it halfway through each flag cycle and
    /// sets it back to -1 once fClickScaleDuration has passed.
    /// </summary>
    private float fBgScaleStartTime;

    private float fFlagScaleDuration = 0.5f;                                        //缩放动画持续时间
    private float fClickScaleDuration = 0.25f;

    /// <summary>
    /// Seconds left before MainWindow draws the close button; Action counts it down by frame time.
    /// </summary>
    private float fHideCloseButton = 3.0f;

    /// <summary>
    /// Sent as the SOpen parameter of the statistics event in Open.
    /// </summary>
    private string strOrigionGUI;                                                  //第一次打开界面的位置

    /// <summary>
    /// Called at most once, by Close or CloseSelf, each of which nulls it after the call.
    /// </summary>
    MyGiftTipManager.CloseGiftTip closeEvent;

    GUIStyle textStyle;

    /// <summary>
    /// True for the CHAOSHENG_GIFT pack, which hides the price label and the close button and
    /// ignores close clicks in Action.
    /// </summary>
    private bool isChaoShenGift = false;                                            //是否是超神礼包

    private Vector2 scaleScreenMousePs;
    #endregion

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="storeId"></param>
    public NightGiftGUI(string origionGUI, int storeId = -1, bool tryuse = false,  Scene scene = null, MyGiftTipManager.CloseGiftTip closeEvent = null)
    {
        // Only stores the arguments; nothing is loaded until Init.
        iStoreId = storeId;
        isTryUse = tryuse;
        clickScene = scene;

        this.strOrigionGUI = origionGUI;
        this.closeEvent = closeEvent;
    }

    public void SetGUIResourceList()
    {
        Control.guiManager.guiResources.Add(guiRes);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_NightGiftGUI;

        guiRes = new GUIResource("SGiftGUI", true);
        gdata.x = (int)guiRes.ox;
        gdata.y = (int)guiRes.oy;
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;

        

        // Single mode fetches the pack by id and marks whether it is the CHAOSHENG pack.
        if (iStoreId != -1)
        {
            currStoreData = StoreManager.GetStoreById(iStoreId);
            currStoreData.Reset();
            isChaoShenGift = iStoreId == StoreManager.CHAOSHENG_GIFT;
            
        }
        else
        {
            // List mode selects the first pack when there is one, leaving currStoreData null for
            // an empty list, and resets every pack.
            timeLimitGift = StoreManager.timeLimitGift;
            if (timeLimitGift.Count > 0)
            {
                iCurrIndex = 0;
                currStoreData = timeLimitGift[iCurrIndex].storeData;
            }

            for (int i = 0; i < timeLimitGift.Count; ++i)
                timeLimitGift[i].storeData.Reset();
        }

        // Pivots are the centres of rects[8] (action button) and rects[12] (flag), so
        // ScaleAroundPivot grows them in place; a rect at x 100 with width 200 gives pivot x 200.
        clickBgPivot = new Vector2(guiRes.rects[8].x + guiRes.rects[8].width * 0.5f, guiRes.rects[8].y + guiRes.rects[8].height * 0.5f);
        clickFlagPivot = new Vector2(guiRes.rects[12].x + guiRes.rects[12].width * 0.5f, guiRes.rects[12].y + guiRes.rects[12].height * 0.5f);

        fClickBgScale = 1.0f;
        // The flag holds 1.5 only until Action first overwrites it with a value between 1.0 and
        // 1.1.
        fFlagScale = 1.5f;

        // LoadIcon reads guiRes.rects, so it must come after the GUIResource is created.
        LoadIcon();

        textStyle = new GUIStyle();
        textStyle.font = CommonFont.commonFont;
        textStyle.fontSize = CommonFont.Size18;
        textStyle.alignment = TextAnchor.MiddleCenter;
        textStyle.wordWrap = true;
        textStyle.normal.textColor = new Color(111f / 255f, 85f / 255f, 70f / 255f);


        if (currStoreData != null)
            currStoreData.Reset();
    }

    /// <summary>
    /// 加载礼包Icon
    /// </summary>
    void LoadIcon()
   {
       // In list mode each entry loads its icon and gets a selector rect: rects[2] moved down by
       // rects[4].height per index, so with 60-high rows entry 2 sits 120 below entry 0.
       if (iStoreId == -1)
       {
           if (timeLimitGift != null)
           {
               for (int i = 0; i < timeLimitGift.Count; ++i)
               {
                   timeLimitGift[i].LoadIcon();
                   timeLimitGift[i].rect = guiRes.rects[2];
                   timeLimitGift[i].rect.y += guiRes.rects[4].height * i;
               }
           }
       }
       else
       {
           if (currStoreData != null)
           {
               // Single mode loads the big picture at 670 by 456 into bitTexPhoto, which
               // MainWindow draws in rects[6].
               currStoreData.bitTexPhoto = Resource.GetIcon(
                currStoreData.strBigIcon, 670, 456, false, false);
           }
       }
   }

    void FreeIcon()
    {
        // Uses the same mode split as LoadIcon, so the icons that were loaded are the ones freed.
        if (iStoreId == -1)
        {
            if (timeLimitGift != null)
            {
                for (int i = 0; i < timeLimitGift.Count; ++i)
                {
                    timeLimitGift[i].FreeIcon();
                }
            }
        }
        else
        {
            if (currStoreData != null)
            {
                Resource.FreeIcon(currStoreData.strBigIcon);
            }
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    void Free()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }

        gdata = null;
        textStyle = null;
        // FreeIcon reads only the pack data, not guiRes, so it can run after the layout is
        // released.
        FreeIcon();
    }

    /// <summary>
    /// 界面打开
    /// </summary>
    public void Open()
    {
        gdata.isShow = true;

        // Sends a statistics event named after the pack, or a general all-packs name in list mode,
        // with the opening window as SOpen.
        if (iStoreId == -1)
        {
            System.Collections.Generic.Dictionary<string, object> parameters =
                  new System.Collections.Generic.Dictionary<string, object>();
            parameters["SOpen"] = strOrigionGUI;
            Statistics.OnEvent("所有礼包", parameters);
        }
        else
        {
            System.Collections.Generic.Dictionary<string, object> parameters =
                  new System.Collections.Generic.Dictionary<string, object>();
            parameters["SOpen"] = strOrigionGUI;
            Statistics.OnEvent(currStoreData.strName, parameters);
        }
    }

    /// <summary>
    /// 界面关闭
    /// </summary>
    public void Close()
    {
        // Nulling the callback after the call stops it from running twice when both this method
        // and CloseSelf reach it.
        Free();

        if (closeEvent != null)
        {
            closeEvent();
            closeEvent = null;
        }
    }

    /// <summary>
    /// 绘制
    /// </summary>
    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            // The group makes every rect drawn in MainWindow relative to the window origin taken
            // from guiRes.
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));

            MainWindow(gdata.id);

            GUI.EndGroup();
        }
    }

    //缩放
    public void Action()
    {
        if (gdata != null && gdata.isFocus)
        {
            // The flag pulses on a 0.5 second cycle: the first half shrinks it from 1.1 to 1.0 and
            // the second half grows it back. At fDelta 0.1 it is Lerp(1.1, 1.0, 0.4) = 1.06, and
            // at 0.375 it is Lerp(1.0, 1.1, 0.5) = 1.05.
            float fDelta = Time.time - fFlagScaleStartTime;
            if (fDelta <= fFlagScaleDuration)
            {
                if (fDelta < fFlagScaleDuration * 0.5f)      //大到正常
                {
                    fFlagScale = Mathf.Lerp(1.1f, 1.0f, fDelta / 0.25f);

                }
                else
                {
                    // Entering the second half starts the button pulse if it is idle, so the
                    // button bounces once per flag cycle.
                    if (fBgScaleStartTime == -1)
                        fBgScaleStartTime = Time.time;
                    fFlagScale = Mathf.Lerp(1.0f, 1.1f, fDelta / 0.25f - 1.0f);    //正常到大
                }
            }
            else
            {
                // When the cycle is over, the flag snaps to 1.1 and the timer restarts from now.
                fFlagScale = 1.1f;
                fFlagScaleStartTime = Time.time;
            }

            if (fBgScaleStartTime != -1)
            {
                // The button pulse has the same shape over 0.25 seconds, with 0.125 seconds per
                // half; at 0.05 seconds it is Lerp(1.1, 1.0, 0.4) = 1.06.
                float fDeltaBG = Time.time - fBgScaleStartTime;
                if (fDeltaBG <= fClickScaleDuration)
                {
                    if (fDeltaBG < fClickScaleDuration * 0.5f)      //大到正常
                    {
                        fClickBgScale = Mathf.Lerp(1.1f, 1.0f, fDeltaBG / 0.125f);

                    }
                    else
                    {
                        fClickBgScale = Mathf.Lerp(1.0f, 1.1f, fDeltaBG / 0.125f - 1.0f);    //正常到大
                    }
                }
                else
                {
                    fBgScaleStartTime = -1;
                }
            }

            if (fHideCloseButton > 0)
                fHideCloseButton -= Time.deltaTime;

            scaleScreenMousePs = Control.inputManager.ScaledScreenMousePosition;
            // In list mode a click on any selector is left to that selector's GUI.Button in
            // MainWindow, so Action stops here.
            if (Control.inputManager.GetMouseButtonDown(0))
            {
                if (iStoreId == -1)
                {
                    for (int i = 0; i < timeLimitGift.Count; ++i)
                    {
                        if (timeLimitGift[i].rect.Contains(scaleScreenMousePs))
                        {
                            return;
                        }
                    }
                }

                // Clicks outside the pack picture, rects[6], do nothing.
                if (!guiRes.rects[6].Contains(scaleScreenMousePs))
                {
                    return;
                }


                // The close rect closes the window unless this is the CHAOSHENG pack. Any other
                // click inside the picture but off the action button acts like the claim button
                // (event 2).
                if (guiRes.rects[87].Contains(scaleScreenMousePs))
                {
                    if(!isChaoShenGift)
                        GUIEvent(0);
                }
                else
                if (!guiRes.rects[8].Contains(scaleScreenMousePs))
                {
                    GUIEvent(2);
                }
            }
        }
    }

    /// <summary>
    /// 绘制主界面
    /// </summary>
    /// <param name="windowID"></param>
    private void MainWindow(int windowID)
    {
        if (iStoreId == -1)
        {
            // Each selector is a button with no text; the current one gets its active icon drawn
            // over the button.
            for (int i = 0; i < timeLimitGift.Count; ++i)
            {
                if (GUI.Button(timeLimitGift[i].rect, string.Empty, timeLimitGift[i].style))
                {
                    iClickIndex = i;
                    GUIEvent(1);
                }
                if (i == iCurrIndex)
                {
                    GUI.DrawTexture(timeLimitGift[i].rect, timeLimitGift[i].activeIcon);
                }
            }
        }

        if (currStoreData != null)
        {
            GUI.DrawTexture(guiRes.rects[6], currStoreData.bitTexPhoto);

            // The matrix is saved so that each ScaleAroundPivot scales only the element drawn
            // right after it.
            Matrix4x4 saveMatrix = GUI.matrix;
            GUIUtility.ScaleAroundPivot(new Vector2(fClickBgScale, fClickBgScale), clickBgPivot);
            // The label and event are chosen in order: trial mode offers a free trial (event 3);
            // otherwise a ConsumeType below 10 claims in place (event 2), and 10 or more opens the
            // window whose id is ConsumeType (event 4).
            if (isTryUse)
            {
                if (MyGUI.Button(guiRes.rects[8], S._("免费试用"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(3);
                }
            }
            else if ((byte)currStoreData.ConsumeType < 10)
            {
                if (MyGUI.Button(guiRes.rects[8], S._("领    取"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(2);
                }
            }
            else
            {
                if (MyGUI.Button(guiRes.rects[8], S._("前往获取"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(4);
                }
            }
            GUI.matrix = saveMatrix;
            GUIUtility.ScaleAroundPivot(new Vector2(fFlagScale, fFlagScale), clickFlagPivot);
            GUI.DrawTexture(guiRes.rects[12], guiRes.images[12]);
            GUI.matrix = saveMatrix;

            // The price label is hidden for the CHAOSHENG pack.
            if(!isChaoShenGift)
            {
                textStyle.fontSize = CommonFont.Size18;
                GUI.Label(guiRes.rects[10], string.Format(S._("资费:{0}"),currStoreData.strFinalPrice), textStyle);
            }
        }

        // The close button appears only after fHideCloseButton reaches zero, and it is not shown
        // in trial mode or for the CHAOSHENG pack.
        if (!isTryUse && fHideCloseButton <= 0 && !isChaoShenGift)
        {
            textStyle.fontSize = CommonFont.Size30;
            if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
            {
                GUIEvent(0);
            }
        }
    }

    /// <summary>
    /// 当前单击的按钮
    /// </summary>
    /// <returns></returns>
    public int CurrentClickButton()
    {
        // Always returns 0; GUIEvent reports the event type through guiManager.currentGUIEventType
        // instead.
        return 0;
    }

    /// <summary>
    /// 绘制提示框
    /// </summary>
    /// <param name="targetposition"></param>
    /// <param name="showme"></param>
    /// <param name="type">0，为系统说明提示框，1,是道具信息提示框</param>
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    { }

    /// <summary>
    /// 获得GUI数据
    /// </summary>
    /// <returns></returns>
    public GuiData GetGUIData()
    {
        return gdata;
    }

    /// <summary>
    /// GUI事件触发
    /// </summary>
    /// <param name="eventType"></param>
    public void GUIEvent(int eventType)
    {
        // The type is recorded before the checks below, so it is set even when the event is then
        // ignored.
        Control.guiManager.currentGUIEventType = eventType;
        // Ignored unless the window has focus, input is enabled and the guide manager allows UI
        // events.
        if (!gdata.isFocus || !Control.inputManager.GetState())
            return;

        if (!Control.myGuideManager.CanTriggerUiEvent())
            return;

        // Any handled event closes GUI_TipsInfoGUI before it acts.
        Control.guiManager.CloseGUI(GUIDef.GUI_TipsInfoGUI);

        Control.audioManager.PlaySound("ui/anjian", 0f, 0f);
        

        switch (eventType)
        {
            case 0:        //关闭界面
                // Enters the stored scene first, if one was given, and then closes through the GUI
                // manager.
                if (clickScene != null)
                {
                    Control.sceneManager.LoginScene(clickScene);
                }
                Control.guiManager.CloseGUI(gdata.id);
                break;

            case 1:        //礼包按钮
                // Switching resets the newly selected pack; clicking the pack that is already
                // current does nothing.
                if (iClickIndex != iCurrIndex)
                {
                    iCurrIndex = iClickIndex;
                    currStoreData = timeLimitGift[iCurrIndex].storeData;
                    if (currStoreData != null)
                    {
                        currStoreData.Reset();
                    }
                }
                break;

            case 2:        //领取/购买
                // Passes this window's name and FinishBuy as the completion callback.
                if (currStoreData != null)
                    currStoreData.DoBuy(GUIDef.GetGuiNameById(gdata.id),FinishBuy);
                break;

            case 3:      //试用
                if (currStoreData != null)
                {
                    // The window closes right after the trial is started.
                    currStoreData.HandleTryUse();
                    Control.guiManager.CloseGUI(gdata.id);
                }
                break;

            case 4:     //前往指定购买页面
                if (currStoreData != null)
                {
                    // ConsumeType is used as the id of the window to open, with this window's
                    // title as the caller.
                    Control.guiManager.OpenGUIById((byte)currStoreData.ConsumeType, null, S._("礼包界面"));
                }
                break;
        }
    }

    private void CloseSelf()
    {
        // Unlike Close, this runs the callback before asking the manager to close.
        if (closeEvent != null)
        {
            closeEvent();
            closeEvent = null;
        }
        Control.guiManager.CloseGUI(gdata.id);
    }

    /// <summary>
    /// 购买成功后的回调函数
    /// </summary>
    /// <param name="store"></param>
    private void FinishBuy(StoreData store)
    {
        // The window closes if the pack still has purchases left (iMaxBuyTime -1 means no limit)
        // or if in single mode. Only a used-up pack in list mode is removed while the window stays
        // open.
        if (store.iMaxBuyTime != -1 && store.iHadBuyTime >= store.iMaxBuyTime)
        {
            if (iStoreId == -1)
            {
                int index = -1;
                int justcount = 0;
                // Remaining entries are restacked in the same pass, each taking the next free row;
                // buying entry 1 of 3 moves entry 2 up to row 1.
                for (int i = 0; i < timeLimitGift.Count; ++i)
                {
                    if (timeLimitGift[i].iStoreId == store.iGuid)
                        index = i;
                    else
                    {
                        timeLimitGift[i].rect = guiRes.rects[2];
                        timeLimitGift[i].rect.y += guiRes.rects[4].height * justcount;
                        justcount++;
                    }
                }

                if (index != -1)
                {
                    timeLimitGift.RemoveAt(index);
                }

                // Selection goes back to the first pack, and an emptied list closes the window.
                if (timeLimitGift.Count > 0)
                {
                    iCurrIndex = 0;
                    currStoreData = timeLimitGift[iCurrIndex].storeData;
                }
                else
                {
                    CloseSelf();
                }
            }
            else
            {
                CloseSelf();
            }
        }
        else
        {
            CloseSelf();
        }
    }

    /// <summary>
    /// 设置焦点
    /// </summary>
    /// <param name="ok"></param>
    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public void PropModifyEvent()
    {
        // On a prop change, resets the shown pack or every listed pack.
        if (iStoreId != -1)
        {
            currStoreData.Reset();
        }
        else
        {
            for (int i = 0; i < timeLimitGift.Count; ++i)
                timeLimitGift[i].storeData.Reset();
        }
    }
}

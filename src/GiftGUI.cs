/*
 * Gift pack popup with two modes fixed by the constructor's storeId. With -1 it lists every pack
 * in StoreManager.timeLimitGift as a column of tabs and shows the selected pack's picture; with
 * any other id it shows that one store entry. The big button depends on trial mode and the pack's
 * consume type: free trial, paid purchase with price, direct claim, or a jump to another screen.
 * Init must run before Open, Draw or GUIEvent. Action drives a pulsing scale on the button and
 * flag while focused, MainWindow turns clicks into GUIEvent codes, FinishBuy drops sold-out packs
 * and closes when none remain, and Close frees resources and runs the close callback once.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 限时礼包界面
/// </summary>
public class GiftGUI:IGUI,IPropModify
{
    private GUIResource guiRes;
    private GuiData gdata;

    /// <summary>
    /// -1 (the default) selects list mode over StoreManager.timeLimitGift. Any other value is a
    /// single store id looked up in Init.
    /// </summary>
    private int iStoreId;
    //限时礼包信息列表
    private List<TimeLimitGift> timeLimitGift;

    /// <summary>
    /// The pack whose picture and button are drawn; in list mode it follows the selected tab.
    /// </summary>
    private StoreData currStoreData;

    //当前展示礼包的下标
    private int iCurrIndex;

    /// <summary>
    /// Tab index clicked during the current draw, read by GUIEvent(1).
    /// </summary>
    private int iClickIndex;

    //是否试用领取
    private bool isTryUse;
    //点击的场景
    private Scene clickScene;

    //按钮圆心
    private Vector2 clickBgPivot;
    /// <summary>
    /// Centre of rects[12], the pivot for the flag pulse, set in Init.
    /// </summary>
    private Vector2 clickFlagPivot;

    //旗子缩放次数锁
    private float fFlagScaleStartTime;
    //按钮缩放次数锁
    private float fBgScaleStartTime;


    //领取按钮，按钮背景缩放
    private float fClickBgScale = 1f;
    //领取按钮，button二号图缩放
    private float fFlagScale = 1f;

    //商城按钮按下弹出Gif总时间，0.5s
    private float fFlagScaleDuration = 0.5f;
    //商城按钮下按钮背景、购买按钮、二号图缩放，前后0.25
    private float fClickScaleDuration = 0.25f;

    /// <summary>
    /// Source screen name, sent as the "Open" statistics parameter and passed to DoBuy.
    /// </summary>
    private string strOrigionGUI;

    //下一个要打开的礼包界面
    private MyGiftTipManager.CloseGiftTip closeEvent;

    /// <summary>
    /// Only stores the arguments. Init must run before Open, Draw or GUIEvent because it creates
    /// gdata and guiRes.
    /// </summary>
    public GiftGUI(string origionGUI, int storeId = -1, bool tryuse = false, Scene scene = null, MyGiftTipManager.CloseGiftTip closeEvent =  null)
    {
        iStoreId = storeId;
        isTryUse = tryuse;
        clickScene = scene;
        strOrigionGUI = origionGUI;

        this.closeEvent = closeEvent;
    }

    public void SetGUIResourceList()
    {
        Control.guiManager.guiResources.Add(guiRes);
    }

    public void Init()
    {

        gdata = new GuiData();

        gdata.isShow = false;

        gdata.id = GUIDef.GUI_GiftGUI;
        guiRes = new GUIResource("GiftGUI", true);

        // The resource origin is truncated to whole pixels.
        gdata.x = (int)guiRes.ox;
        gdata.y = (int)guiRes.oy;
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;

        //获取礼包信息
        if (iStoreId != -1)
        {
            currStoreData = StoreManager.GetStoreById(iStoreId);
            // Single mode: the looked-up store entry is reset at once.
            currStoreData.Reset();
        }
        else
        {
            // The list is StoreManager's own object, so FinishBuy's RemoveAt also removes the pack
            // from StoreManager.timeLimitGift.
            timeLimitGift = StoreManager.timeLimitGift;

            // With no packs, currStoreData stays null and only the close button is drawn.
            if (timeLimitGift.Count > 0)
            {
                iCurrIndex = 0;
                currStoreData = timeLimitGift[iCurrIndex].storeData;
            }

            //所有礼包都重置

            for (int i = 0; i < timeLimitGift.Count; i++)
            {
                timeLimitGift[i].storeData.Reset();
            }
        }

        //领取按钮界面中心
        clickBgPivot = new Vector2(guiRes.rects[8].x + guiRes.rects[8].width * 0.5f, guiRes.rects[8].y + guiRes.rects[8].height * 0.5f);
        //领取按钮二号图
        clickFlagPivot = new Vector2(guiRes.rects[12].x + guiRes.rects[12].width * 0.5f, guiRes.rects[12].y + guiRes.rects[12].height * 0.5f);

        fClickBgScale = 1f;
        // Starts enlarged; the first focused Action replaces it with the pulse value.
        fFlagScale = 1.5f;

        LoadIcon();

        if (currStoreData != null)
        {
            currStoreData.Reset();
        }
    }

    //加载礼包内部图标
    private void LoadIcon()
    {
        // List mode: each tab loads its icons and is stacked under the first. Tab i sits at
        // rects[2] moved down by i times rects[4].height, so a 90-pixel step gives offsets 0, 90
        // and 180.
        if (iStoreId == -1)
        {
            if (timeLimitGift != null)
            {
                for (int i = 0; i < timeLimitGift.Count; i++)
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
                // Single mode: the big picture is loaded at 670 by 456 and freed by name in
                // FreeIcon.
                currStoreData.bitTexPhoto = Resource.GetIcon(currStoreData.strBigIcon, 670, 456);
            }
        }

    }

    private void FreeIcon()
    {
        if (iStoreId == -1)
        {
            if (timeLimitGift != null)
            {
                for (int i = 0; i < timeLimitGift.Count; i++)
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
    /// After this gdata is null, so Draw and Action skip all work.
    /// </summary>
    private void Free()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }

        gdata = null;

        //释放图标资源
        FreeIcon();
    }

    public void Open()
    {
        gdata.isShow = true;

        // The statistics event is named "所有礼包" in list mode and after the pack's name otherwise,
        // with the source screen as its parameter.
        if (iStoreId == -1)
        {
            Dictionary<string, object> eventpara = new Dictionary<string, object>();
            eventpara["Open"] = strOrigionGUI;

            Statistics.OnEvent("所有礼包", eventpara);
        }
        else
        {
            Dictionary<string, object> eventpara = new Dictionary<string, object>();
            eventpara["Open"] = strOrigionGUI;

            Statistics.OnEvent(currStoreData.strName, eventpara);
        }
    }

    public void Close()
    {
        Free();

        // Nulling the callback means it runs at most once, whether reached through Close or
        // CloseSelf.
        if (closeEvent != null)
        {
            closeEvent();
            closeEvent = null;
        }
    }

    public void Action()
    {
        if (gdata != null)
        {
            // Both pulses advance only while focused; otherwise the scales keep their last values.
            if (gdata.isFocus)
            {
                //计算缩放值
                float tempPassTime = Time.time - fFlagScaleStartTime;

                // Flag pulse, 0.5 s per cycle: the first half shrinks from 1.1 to 1.0 and the
                // second grows back to 1.1. At t = 0.125 s, Lerp(1.1, 1, 0.5) gives 1.05; at 0.375
                // s, Lerp(1, 1.1, 0.5) also gives 1.05.
                if (tempPassTime <= fFlagScaleDuration)
                {
                    if (tempPassTime < fFlagScaleDuration * 0.5f)
                    {
                        fFlagScale = Mathf.Lerp(1.1f, 1f, tempPassTime / (fFlagScaleDuration * 0.5f));
                    }
                    else
                    {
                        // -1 means the button pulse is idle. It starts once per flag cycle, at the
                        // cycle's midpoint.
                        if (fBgScaleStartTime == -1f)
                        {
                            fBgScaleStartTime = Time.time;
                        }

                        fFlagScale = Mathf.Lerp(1f, 1.1f, (tempPassTime / (fFlagScaleDuration * 0.5f) - 1f));
                    }

                }
                else
                {
                    // Past 0.5 s the flag snaps to 1.1 and a new cycle begins from now.
                    fFlagScale = 1.1f;
                    fFlagScaleStartTime = Time.time;
                }

                // The start time begins at 0 rather than -1. On the first focused frame the
                // elapsed time exceeds 0.25 s, so it takes the else branch and becomes idle.
                if (fBgScaleStartTime != -1f)
                {
                    float tempBgPassTime = Time.time - fBgScaleStartTime;

                    // Button pulse, 0.25 s: 1.1 to 1.0 over 0.125 s, then back toward 1.1. After
                    // it ends, the scale keeps its last computed value until the next pulse.
                    if (tempBgPassTime <= fClickScaleDuration)
                    {
                        if (tempBgPassTime < fClickScaleDuration * 0.5f)
                        {
                            fClickBgScale = Mathf.Lerp(1.1f, 1f, tempBgPassTime / (fClickScaleDuration * 0.5f));
                        }
                        else
                        {
                            fClickBgScale = Mathf.Lerp(1f, 1.1f, (tempBgPassTime / (fClickScaleDuration * 0.5f) - 1f));
                        }
                    }
                    else
                    {
                        fBgScaleStartTime = -1f;
                    }
                }
            }

        }
    }


    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));

            MainWindow(gdata.id);
            GUI.EndGroup();
        }
    }


    /// <summary>
    /// 第1个礼包界面
    /// </summary>
    /// <param name="windowID"></param>
    private void MainWindow(int windowID)
    {
        if (iStoreId == -1)
        {
            //显示底部的一连串的
            for (int i = 0; i < timeLimitGift.Count; i++)
            {
                // Tabs are buttons with no text, drawn in each pack's own style; a click is
                // recorded and handled as event 1.
                if (GUI.Button(timeLimitGift[i].rect, string.Empty, timeLimitGift[i].style))
                {
                    iClickIndex = i;
                    GUIEvent(1);
                }

                if (i == iCurrIndex)
                {
                    // The selected tab gets its active icon drawn over its button.
                    GUI.DrawTexture(timeLimitGift[i].rect, timeLimitGift[i].activeIcon);
                }
            }
        }

        if (currStoreData != null)
        {
            //绘制礼包照片
            GUI.DrawTexture(guiRes.rects[6], currStoreData.bitTexPhoto);

            // ScaleAroundPivot changes GUI.matrix, so the matrix is saved here. It is restored
            // before the flag is scaled and again afterwards, which keeps the two scales from
            // compounding and leaves the close button unscaled.
            Matrix4x4 mBackup = GUI.matrix;

            GUIUtility.ScaleAroundPivot(new Vector2(fClickBgScale, fClickBgScale), clickBgPivot);

            if (isTryUse)
            {
                if (MyGUI.Button(guiRes.rects[8], S._("免费试用"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(3);
                }
            }
            else
            {
                //购买类型，按订单购买
                if (currStoreData.ConsumeType == EComsumeType.ERmb)
                {
                    if (GUI.Button(guiRes.rects[8], string.Empty, CommonStyle.bigGreenSquareBtnStyle))
                    {
                        GUIEvent(2);
                    }

                    MyGUI.Label(guiRes.rects[10], currStoreData.strFinalPrice, CommonText.str30middleStyles[0], 1f);
                    GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);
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
            }

            GUI.matrix = mBackup;

            GUIUtility.ScaleAroundPivot(new Vector2(fFlagScale, fFlagScale), clickFlagPivot);
            GUI.DrawTexture(guiRes.rects[12], guiRes.images[12]);

            GUI.matrix = mBackup;
        }

        // In trial mode no close button is drawn, so the trial button, which closes the screen
        // after use, is the way out.
        if (isTryUse == false)
        {
            //关闭按钮
            if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
            {
                GUIEvent(0);
            }
        }
    }

    public int CurrentClickButton()
    {
        return 0;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {

    }
    public GuiData GetGUIData()
    {
        return gdata;
    }

    public void GUIEvent(int eventType)
    {
        // The event type is recorded on the manager before any checks, even if the event is then
        // ignored.
        Control.guiManager.currentGUIEventType = eventType;

        // Events are ignored unless this screen has focus and the input manager's state is true.
        if (!(gdata.isFocus == true && Control.inputManager.GetState() == true))
        {
            return;
        }

        if (!Control.myGuideManager.CanTriggerUiEvent())
        {//新手引导出现时界面不接受事件
            return;
        }

        // Any open tips popup is closed before the click is handled.
        Control.guiManager.CloseGUI(GUIDef.GUI_TipsInfoGUI);

        Control.audioManager.PlaySound("ui/anjian");


        switch (eventType)
        {
            case 0:

                //关闭界面
                if (clickScene != null)
                {
                    Control.sceneManager.LoginScene(clickScene);
                }
                
                Control.guiManager.CloseGUI(gdata.id);

                break;
            case 1:
                //点击的谁和当前的不同，替换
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

            case 2:

                if (currStoreData != null)
                {
                    // FinishBuy is passed as the completion callback.
                    currStoreData.DoBuy(strOrigionGUI, FinishBuy);
                }

                break;

            case 3:
                //试用
                if (currStoreData != null)
                {
                    currStoreData.HandleTryUse();

                    Control.guiManager.CloseGUI(gdata.id);
                }

                break;

            case 4:
                if (currStoreData != null)
                {
                    // The consume type's byte value is used as the target GUI id.
                    Control.guiManager.OpenGUIById((byte)currStoreData.ConsumeType, null, S._("礼包界面"));
                }
                break;
            default:
                break;
        }
    }

    //关闭
    private void CloseSelf()
    {
        // Runs the callback and clears it, then asks the GUI manager to close this screen's id.
        if (closeEvent != null)
        {
            closeEvent();
            closeEvent = null;
        }

        Control.guiManager.CloseGUI(gdata.id);
    }

    //完成购买时
    private void FinishBuy(StoreData store)
    {
        // List mode drops a pack only once it is sold out. iMaxBuyTime -1 means no limit, so such
        // packs stay.
        if (iStoreId == -1)
        {
            if (store.iMaxBuyTime != -1 && store.iHadBuyTime >= store.iMaxBuyTime)
            {
                int iIndex = -1;

                //记录删除前的下标
                int iTempCount = 0;

                // One pass finds the bought pack and re-stacks the remaining tabs into consecutive
                // slots. With tabs A, B, C and B sold out, C moves from slot 2 to slot 1.
                for (int i = 0; i < timeLimitGift.Count; i++)
                {
                    if (timeLimitGift[i].iStoreId == store.iGuid)
                    {
                        iIndex = i;
                    }
                    else
                    {
                        timeLimitGift[i].rect = guiRes.rects[2];
                        timeLimitGift[i].rect.y += guiRes.rects[4].height * iTempCount;

                        iTempCount++;
                    }
                }

                if (iIndex != -1)
                {
                    timeLimitGift.RemoveAt(iIndex);
                }

                // Selection returns to the first remaining tab; with none left the screen closes.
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
        }
        else
        {
            // Single mode closes after any completed purchase.
            CloseSelf();
        }
    }

    //获得、丢失焦点
    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public void PropModifyEvent()
    {
        // Resets every store entry this screen can show.
        if (iStoreId != -1)
        {
            currStoreData.Reset();
        }
        else
        {
            for (int i = 0; i < timeLimitGift.Count; i++)
            {
                timeLimitGift[i].storeData.Reset();
            }
        }
    }
}

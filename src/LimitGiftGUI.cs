/*
 * Single-pack version of the gift popup that shows StoreManager.CurrTimeLimitBuyStore, using
 * GiftGUI's layout and the same pulsing button and flag. Clicks become event codes: 0 closes, 2
 * buys or claims, and 3 opens another screen. After a purchase FinishBuy re-reads the current
 * pack: none left closes the screen, the same guid keeps everything, and a different one swaps the
 * picture. Init must run before Open, Draw or GUIEvent.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 限时购买礼包界面
/// </summary>
public class LimitGiftGUI:IGUI,IPropModify
{
    private GUIResource guiRes;
    private GuiData gdata;

    private StoreData currStoreData;

    //按钮圆心
    private Vector2 clickBgPivot;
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
    /// Nothing is loaded here. Init creates gdata and guiRes and must run before Open, Draw or
    /// GUIEvent.
    /// </summary>
    public LimitGiftGUI()
    {
    }

    public void SetGUIResourceList()
    {
        Control.guiManager.guiResources.Add(guiRes);
    }

    public void Init()
    {

        gdata = new GuiData();

        gdata.isShow = false;

        gdata.id = GUIDef.GUI_LimitGiftGUI;
        // Shares GiftGUI's layout resource, so rect indexes 6, 8, 9, 10, 12 and 87 mean the same
        // as there.
        guiRes = new GUIResource("GiftGUI", true);

        gdata.x = (int)guiRes.ox;
        gdata.y = (int)guiRes.oy;
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;


        // Read once here; a different current pack is picked up only in FinishBuy.
        currStoreData = StoreManager.CurrTimeLimitBuyStore;

        //领取按钮界面中心
        clickBgPivot = new Vector2(guiRes.rects[8].x + guiRes.rects[8].width * 0.5f, guiRes.rects[8].y + guiRes.rects[8].height * 0.5f);
        //领取按钮二号图
        clickFlagPivot = new Vector2(guiRes.rects[12].x + guiRes.rects[12].width * 0.5f, guiRes.rects[12].y + guiRes.rects[12].height * 0.5f);

        fClickBgScale = 1f;
        // Starts enlarged; the first focused Action replaces it.
        fFlagScale = 1.5f;


        if (currStoreData != null)
        {
            currStoreData.Reset();
            // The big picture is loaded at 670 by 456 and freed by name in FreeIcon.
            currStoreData.bitTexPhoto = Resource.GetIcon(currStoreData.strBigIcon, 670, 456);
        }
    }

    //释放礼包内部图标
    private void FreeIcon()
    {

        if (currStoreData != null)
        {
            Resource.FreeIcon(currStoreData.strBigIcon);
        }

    }

    private void Free()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }

        // With gdata null, Draw and Action do nothing.
        gdata = null;

        FreeIcon();
    }

    public void Open()
    {
        gdata.isShow = true;

        Dictionary<string, object> eventpara = new Dictionary<string, object>();
        // The statistics source is always the main screen's name.
        eventpara["Open"] = S._("主界面");

        Statistics.OnEvent("限时购买", eventpara);
    }

    /// <summary>
    /// Only frees resources; there is no close callback here.
    /// </summary>
    public void Close()
    {
        Free();
    }

    public void Action()
    {
        if (gdata != null)
        {
            // Same pulse as the list popup: the flag cycles 1.1 to 1.0 to 1.1 over 0.5 s and
            // starts a 0.25 s button pulse at each midpoint. Nothing advances while unfocused.
            if (gdata.isFocus)
            {
                //计算缩放值
                float tempPassTime = Time.time - fFlagScaleStartTime;

                if (tempPassTime <= fFlagScaleDuration)
                {
                    if (tempPassTime < fFlagScaleDuration * 0.5f)
                    {
                        fFlagScale = Mathf.Lerp(1.1f, 1f, tempPassTime / (fFlagScaleDuration * 0.5f));
                    }
                    else
                    {
                        if (fBgScaleStartTime == -1f)
                        {
                            fBgScaleStartTime = Time.time;
                        }

                        fFlagScale = Mathf.Lerp(1f, 1.1f, (tempPassTime / (fFlagScaleDuration * 0.5f) - 1f));
                    }

                }
                else
                {
                    fFlagScale = 1.1f;
                    fFlagScaleStartTime = Time.time;
                }

                // The button start time begins at 0, so the first focused frame sees a long
                // elapsed time and marks the pulse idle (-1).
                if (fBgScaleStartTime != -1f)
                {
                    float tempBgPassTime = Time.time - fBgScaleStartTime;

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


        if (currStoreData != null)
        {
            //绘制礼包照片
            GUI.DrawTexture(guiRes.rects[6], currStoreData.bitTexPhoto);

            Matrix4x4 mBackup = GUI.matrix;

            GUIUtility.ScaleAroundPivot(new Vector2(fClickBgScale, fClickBgScale), clickBgPivot);

            //购买类型，按订单购买
            if (currStoreData.ConsumeType == EComsumeType.ERmb)
            {
                if (GUI.Button(guiRes.rects[8], string.Empty, CommonStyle.bigGreenSquareBtnStyle))             
                {
                    GUIEvent(2);
                    // After a click the method returns at once, so nothing else is drawn in this
                    // call.
                    return;
                }

                MyGUI.Label(guiRes.rects[10], currStoreData.strFinalPrice, CommonText.str30middleStyles[0], 1f);
                GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);
            }
            else if ((byte)currStoreData.ConsumeType < 10)
            {
                if (MyGUI.Button(guiRes.rects[8], S._("领    取"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(2);
                    return;
                }
            }
            else
            {
                if (MyGUI.Button(guiRes.rects[8], S._("前往获取"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(3);
                    return;
                }
            }

            // Restoring the saved matrix keeps the button scale from compounding with the flag
            // scale.
            GUI.matrix = mBackup;

            GUIUtility.ScaleAroundPivot(new Vector2(fFlagScale, fFlagScale), clickFlagPivot);
            GUI.DrawTexture(guiRes.rects[12], guiRes.images[12]);

            GUI.matrix = mBackup;
        }


        //关闭按钮
        if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent(0);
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
        Control.guiManager.currentGUIEventType = eventType;

        // Ignored unless focused and the input manager's state is true; the type is recorded
        // before this check.
        if (!(gdata.isFocus == true && Control.inputManager.GetState() == true))
        {
            return;
        }

        if (!Control.myGuideManager.CanTriggerUiEvent())
        {//新手引导出现时界面不接受事件
            return;
        }

        Control.guiManager.CloseGUI(GUIDef.GUI_TipsInfoGUI);

        Control.audioManager.PlaySound("ui/anjian");


        switch (eventType)
        {
            case 0:

                Control.guiManager.CloseGUI(gdata.id);

                break;
            case 2:

                if (currStoreData != null)
                {
                    currStoreData.DoBuy(GUIDef.GetGuiNameById(gdata.id), FinishBuy);
                }

                break;

            case 3:
                if (currStoreData != null)
                {
                    // Opens the GUI whose id equals the consume type byte.
                    Control.guiManager.OpenGUIById((byte)currStoreData.ConsumeType, null, S._("礼包界面"));
                }
                break;
            default:
                break;
        }
    }

    //完成购买时
    private void FinishBuy(StoreData store)
    {

        // The old guid and icon name are saved because currStoreData is replaced on the next line.
        int iTemp = currStoreData.iGuid;
        string strTempBigIcon = currStoreData.strBigIcon;

        currStoreData = StoreManager.CurrTimeLimitBuyStore;

        // No current pack is left, so the screen closes.
        if (currStoreData == null)
        {
            Control.guiManager.CloseGUI(gdata.id);
        }
        else
        {
            // The same pack is still current, so the loaded picture is kept.
            if (currStoreData.iGuid == iTemp)
            {
                return;
            }
            else
            {
                //释放之前的图标
                Resource.FreeIcon(strTempBigIcon);

                //加载新的图片，进行校验
                currStoreData.bitTexPhoto = Resource.GetIcon(currStoreData.strBigIcon, 670, 456);
                currStoreData.Check();
            }
        }
    }

    //获得、丢失焦点
    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public void PropModifyEvent()
    {
        // Only the shown pack is reset when props change.
        if (currStoreData != null)
        {
            currStoreData.Reset();
        }
    }
}

/*
 * Runs the store window. Init builds its layout, tab styles and a horizontal Slide. The window
 * loads the goods for the chosen tab, draws them as a scrolling row of cells, and turns clicks
 * into numbered events. SetCurrTabs is the only place that refills currShowList from StoreManager
 * and resizes the Slide; it runs from Init and whenever the active tab changes. Action advances
 * the Slide and the draw methods read its position, so the row only moves when Action runs. Close
 * frees the resources and nulls gdata, after which Draw and Action do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// StoreGUI - 豆商城界面
public class StoreGUI : IGUI, IPropModify
{
    /// <summary>
    /// Number of tab slots. The per-tab rect, texture and style arrays all have this size, and at
    /// most this many tabs are drawn.
    /// </summary>
    const int MAX_TAB = 4;
    const int BIG_TAB_COUNT = 3;
    const int SMALL_TAB_COUNT = 3;
    GUIResource guiRes;
    GuiData gdata;
    public EStoreType clickedTab;
    public EStoreType currentAct;
    /// <summary>
    /// Tab rects are indexed by slot position, while tagActiveTex and tagStyle are indexed by the
    /// EStoreType value cast to int.
    /// </summary>
    Rect[] tagTexRect;
    Texture2D[] tagActiveTex;
    GUIStyle[] tagStyle;
    List<StoreData> currShowList;
    StoreData clickStore;
    /// <summary>
    /// Both come from StoreManager.GetShowInfo. SHOW_TYPE 1 picks the big cell list and any other
    /// value the small one; NAME_TYPE picks between two small-cell layouts.
    /// </summary>
    byte SHOW_TYPE;
    byte NAME_TYPE;
    List<EStoreType> showTabs;
    /// <summary>
    /// Slide positions beyond which the left and right page buttons are hidden; set in SetCurrTabs.
    /// </summary>
    float showLeftBtnValue;
    float showRightBtnValue;
    Slide storeSlide;
    /// <summary>
    /// True when the current list has more than three items; Action only updates storeSlide while
    /// this is set.
    /// </summary>
    bool slideUpdate;
    public static string strShowInfo;

    /// <summary>
    /// Stores the requested tab. Init replaces it if StoreManager's tab list is non-empty and does
    /// not contain it.
    /// </summary>
    public StoreGUI(EStoreType type = EStoreType.EGift)
    {
        currentAct = type;
    }

    public void SetGUIResourceList()
    {
        Control.guiManager.guiResources.Add(guiRes);
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_StoreGUI;
        guiRes = new GUIResource("StoreGUI", true, -1, -1, false);
        gdata.x = (int)guiRes.ox;
        gdata.y = (int)guiRes.oy;
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.isDrawEconomic = true;

        // Init 4 tag rects
        tagTexRect = new Rect[MAX_TAB];
        Texture2D[] normalTex = new Texture2D[MAX_TAB];
        tagActiveTex = new Texture2D[MAX_TAB];
        tagStyle = new GUIStyle[MAX_TAB];

        // Slots map to resource indices 3, 2, 33 and 32 for rects and active images, and to 29,
        // 28, 30 and 31 for normal images.
        tagTexRect[0] = guiRes.rects[3];
        tagTexRect[1] = guiRes.rects[2];
        tagTexRect[2] = guiRes.rects[33];
        tagTexRect[3] = guiRes.rects[32];
        tagActiveTex[0] = guiRes.images[3];
        tagActiveTex[1] = guiRes.images[2];
        tagActiveTex[2] = guiRes.images[33];
        tagActiveTex[3] = guiRes.images[32];
        normalTex[0] = guiRes.images[29];
        normalTex[1] = guiRes.images[28];
        normalTex[2] = guiRes.images[30];
        normalTex[3] = guiRes.images[31];

        // Each style shows the normal texture at rest and the active texture while pressed.
        for (int i = 0; i < tagStyle.Length; i++)
        {
            tagStyle[i] = new GUIStyle();
            tagStyle[i].normal.background = normalTex[i];
            tagStyle[i].active.background = tagActiveTex[i];
        }

        showTabs = StoreManager.ShowTabs;
        // Falls back to the first listed tab when the requested one is not offered.
        if (showTabs != null && showTabs.Count > 0 && !showTabs.Contains(currentAct))
        {
            currentAct = showTabs[0];
        }

        // Icons loaded here are released in Free through StoreManager.FreeIcons.
        StoreManager.LoadIcons();
        StoreManager.Reset();

        // Scrolls left-right over rects[17] with inertia (cell size -1) and braking of 1000.
        storeSlide = new Slide(guiRes.rects[17], Control.inputManager, -1f, SlideType.LeftRight, 1000f);
        // With no tabs, currShowList stays null and both list draws return early.
        if (showTabs.Count > 0)
        {
            SetCurrTabs();
        }
    }

    private void SetCurrTabs()
    {
        // Switching tabs rebuilds the list, turns scrolling off until the count check below, and
        // jumps the slide back to the start.
        currShowList = StoreManager.GetStoreListByType(currentAct);
        slideUpdate = false;
        storeSlide.MoveToTop();
        StoreManager.GetShowInfo(currentAct, ref SHOW_TYPE, ref NAME_TYPE);

        // Both branches size the slide the same way: the content length is the item count times
        // one cell width from rects[18]. With 6 items and 200-wide cells, MaxLength is 1200, the
        // left button appears below -100, and the right button shows while above -1200 + 700 =
        // -500.
        if (SHOW_TYPE == 1)
        {
            // Scrolling stays off for three or fewer items, so those lists rest at position 0.
            if (currShowList.Count > 3)
            {
                slideUpdate = true;
            }
            storeSlide.MaxLength = (float)currShowList.Count * guiRes.rects[18].width;
            showLeftBtnValue = -guiRes.rects[18].width * 0.5f;
            showRightBtnValue = -storeSlide.MaxLength + guiRes.rects[18].width * 3.5f;
        }
        else
        {
            if (currShowList.Count > 3)
            {
                slideUpdate = true;
            }
            storeSlide.MaxLength = (float)currShowList.Count * guiRes.rects[18].width;
            showLeftBtnValue = -guiRes.rects[18].width * 0.5f;
            showRightBtnValue = -storeSlide.MaxLength + guiRes.rects[18].width * 3.5f;
        }
    }

    private void Free()
    {
        // guiRes is freed and nulled, so a second call skips it.
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        // With gdata null, Draw and Action stop drawing and updating.
        gdata = null;
        tagStyle = null;
        StoreManager.FreeIcons();
    }

    public void Open()
    {
        gdata.isShow = true;
        // Opening checks pending payments with StoreManager and notifies DeviceInterface; Close
        // makes the matching ExitStore call.
        StoreManager.CheckQueryPayment();
        DeviceInterface.ToStore();
    }

    public void Close()
    {
        Free();
        DeviceInterface.ExitStore();
    }

    public void Action()
    {
        // Input reaches the slide only while the window has focus and the list is long enough to
        // scroll.
        if (gdata != null && gdata.isFocus && slideUpdate)
        {
            storeSlide.Update();
        }
    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            // Everything in MainWindow is drawn relative to the window origin at gdata.x, gdata.y.
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            MainWindow(gdata.id);
            GUI.EndGroup();
        }
    }

    private void MainWindow(int windowID)
    {
        GUI.DrawTexture(guiRes.rects[27], guiRes.images[27]);
        GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);

        if (Config.language != Config.LANGUAGES[1])
        {
            GUI.Label(guiRes.rects[24], StoreGUI.strShowInfo, CommonText.str16middleStyles[16]);
        }

        for (int i = 0; i < tagTexRect.Length; i++)
        {
            if (i >= showTabs.Count)
                break;

            // Each slot's button uses the style of the tab type in that slot. A click records that
            // type in clickedTab, and event 1 switches to it.
            if (GUI.Button(tagTexRect[i], string.Empty, tagStyle[(int)showTabs[i]]))
            {
                clickedTab = showTabs[i];
                GUIEvent(1);
            }

            // The active texture is drawn after the button, on top of it, to mark the current tab.
            if (currentAct == showTabs[i])
            {
                GUI.DrawTexture(tagTexRect[i], tagActiveTex[(int)showTabs[i]]);
            }
        }

        if (SHOW_TYPE == 1)
        {
            DrawBigStoreList();
        }
        else
        {
            DrawSmallStoreList();
        }

        // The close button is drawn last and raises event 0.
        if (GUI.Button(guiRes.rects[76], string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent(0);
            return;
        }
    }

    private void DrawBigStoreList()
    {
        if (currShowList == null || currShowList.Count <= 0)
            return;

        // Item rects are shifted by the slide position and by minus rects[18]'s corner into the
        // coordinates of the group at rects[17]. Each item then moves one cell width to the right.
        Vector2 offset = new Vector2(storeSlide.CurrSlidePos - guiRes.rects[18].x, -guiRes.rects[18].y);
        // The group clips cells that scroll outside rects[17].
        GUI.BeginGroup(guiRes.rects[17]);

        for (int i = 0; i < currShowList.Count; i++)
        {
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[6], offset, 0f, 0f), guiRes.images[6]);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[7], offset, 0f, 0f), currShowList[i].texPhoto);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[25], offset, 0f, 0f), guiRes.images[25]);
            currShowList[i].DrawGoods(Slide.OffsetRect(guiRes.rects[9], offset, 0f, 0f), guiRes.rects[10], guiRes.rects[49], guiRes.images[49]);
            MyGUI.Label(Slide.OffsetRect(guiRes.rects[26], offset, 0f, 0f), currShowList[i].strName, CommonText.str20middleStyles[0], 1f);

            // bSmallType 1 adds the image at rects[8] to the cell.
            if (currShowList[i].bSmallType == 1)
            {
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[8], offset, 0f, 0f), guiRes.images[8]);
            }

            // The buy button stores the item in clickStore before raising event 6, which calls
            // DoBuy on it.
            if (GUI.Button(Slide.OffsetRect(guiRes.rects[16], offset, 0f, 0f), string.Empty, CommonStyle.greenSquareBtnStyle))
            {
                clickStore = currShowList[i];
                GUIEvent(6);
            }

            // Consume type ERmb shows a centred price with no currency icon. Other types show a
            // right-aligned price beside the icon for that type.
            if (currShowList[i].ConsumeType == EComsumeType.ERmb)
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[48], offset, 0f, 0f), currShowList[i].strFinalPrice, CommonText.str20middleStyles[currShowList[i].iMoneyColor]);
            }
            else
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[45], offset, 0f, 0f), currShowList[i].strFinalPrice, CommonText.str20rightStyles[currShowList[i].iMoneyColor]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[46], offset, 0f, 0f), CommonTexture2.EconomicIcon[(byte)currShowList[i].ConsumeType]);
            }

            offset.x += guiRes.rects[18].width;
        }

        GUI.EndGroup();

        // The && short-circuits, so a page button is neither drawn nor clickable past its
        // threshold. The right button raises 3 and moves one cell further; the left button raises
        // 2 and moves one cell back.
        if (storeSlide.CurrSlidePos > showRightBtnValue && GUI.Button(guiRes.rects[23], string.Empty, CommonStyle.rightPageBtnStyle))
        {
            GUIEvent(3);
        }

        if (storeSlide.CurrSlidePos < showLeftBtnValue && GUI.Button(guiRes.rects[34], string.Empty, CommonStyle.leftPageBtnStyle))
        {
            GUIEvent(2);
        }
    }

    private void DrawSmallStoreList()
    {
        if (currShowList == null || currShowList.Count <= 0)
            return;

        Vector2 offset = new Vector2(storeSlide.CurrSlidePos - guiRes.rects[18].x, -guiRes.rects[18].y);
        GUI.BeginGroup(guiRes.rects[17]);

        // NAME_TYPE 1 always shows the name at rects[19], plus goods text when strExtraGoods is
        // set. Other values put the name at rects[14] beside the goods text, or at rects[44] when
        // there is none.
        if (NAME_TYPE == 1)
        {
            for (int i = 0; i < currShowList.Count; i++)
            {
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[11], offset, 0f, 0f), guiRes.images[11]);
                // The quality background and the photo share rects[12]; drawing the background
                // first keeps it behind the photo.
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[12], offset, 0f, 0f), CommonTexture2.PropsColorBGSquare[currShowList[i].bQuality]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[12], offset, 0f, 0f), currShowList[i].texPhoto);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[4], offset, 0f, 0f), guiRes.images[25]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[57], offset, 0f, 0f), guiRes.images[57]);
                GUI.Label(Slide.OffsetRect(guiRes.rects[20], offset, 0f, 0f), currShowList[i].iCurrStack.ToString(), CommonText.str18middleStyles[0]);
                MyGUI.Label(Slide.OffsetRect(guiRes.rects[19], offset, 0f, 0f), currShowList[i].strName, CommonText.str20middleStyles[0], 1f);

                if (currShowList[i].strExtraGoods != string.Empty)
                {
                    GUI.Label(Slide.OffsetRect(guiRes.rects[13], offset, 0f, 0f), currShowList[i].strGoods, CommonText.str16middleStyles[16]);
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[22], offset, 0f, 0f), guiRes.images[49]);
                }

                if (GUI.Button(Slide.OffsetRect(guiRes.rects[15], offset, 0f, 0f), string.Empty, CommonStyle.greenSquareBtnStyle))
                {
                    clickStore = currShowList[i];
                    GUIEvent(6);
                }

                if (currShowList[i].ConsumeType == EComsumeType.ERmb)
                {
                    GUI.Label(Slide.OffsetRect(guiRes.rects[47], offset, 0f, 0f), currShowList[i].strFinalPrice, CommonText.str20middleStyles[currShowList[i].iMoneyColor]);
                }
                else
                {
                    GUI.Label(Slide.OffsetRect(guiRes.rects[36], offset, 0f, 0f), currShowList[i].strFinalPrice, CommonText.str20rightStyles[currShowList[i].iMoneyColor]);
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[37], offset, 0f, 0f), CommonTexture2.EconomicIcon[(byte)currShowList[i].ConsumeType]);
                }

                offset.x += guiRes.rects[18].width;
            }
        }
        else
        {
            for (int i = 0; i < currShowList.Count; i++)
            {
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[11], offset, 0f, 0f), guiRes.images[11]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[12], offset, 0f, 0f), CommonTexture2.PropsColorBGSquare[currShowList[i].bQuality]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[12], offset, 0f, 0f), currShowList[i].texPhoto);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[57], offset, 0f, 0f), guiRes.images[57]);
                GUI.Label(Slide.OffsetRect(guiRes.rects[20], offset, 0f, 0f), currShowList[i].iCurrStack.ToString(), CommonText.str18middleStyles[0]);

                if (currShowList[i].strExtraGoods != string.Empty)
                {
                    GUI.Label(Slide.OffsetRect(guiRes.rects[14], offset, 0f, 0f), currShowList[i].strName, CommonText.str16middleStyles[16]);
                    GUI.Label(Slide.OffsetRect(guiRes.rects[13], offset, 0f, 0f), currShowList[i].strGoods, CommonText.str16middleStyles[16]);
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[22], offset, 0f, 0f), guiRes.images[49]);
                }
                else
                {
                    GUI.Label(Slide.OffsetRect(guiRes.rects[44], offset, 0f, 0f), currShowList[i].strName, CommonText.str16middleStyles[16]);
                }

                if (GUI.Button(Slide.OffsetRect(guiRes.rects[15], offset, 0f, 0f), string.Empty, CommonStyle.greenSquareBtnStyle))
                {
                    clickStore = currShowList[i];
                    GUIEvent(6);
                }

                if (currShowList[i].ConsumeType == EComsumeType.ERmb)
                {
                    GUI.Label(Slide.OffsetRect(guiRes.rects[47], offset, 0f, 0f), currShowList[i].strFinalPrice, CommonText.str20middleStyles[currShowList[i].iMoneyColor]);
                }
                else
                {
                    GUI.Label(Slide.OffsetRect(guiRes.rects[36], offset, 0f, 0f), currShowList[i].strFinalPrice, CommonText.str20rightStyles[currShowList[i].iMoneyColor]);
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[37], offset, 0f, 0f), CommonTexture2.EconomicIcon[(byte)currShowList[i].ConsumeType]);
                }

                offset.x += guiRes.rects[18].width;
            }
        }

        GUI.EndGroup();

        // The small-list page buttons raise 5 and 4, which move the slide the same way as 3 and 2.
        if (storeSlide.CurrSlidePos > showRightBtnValue && GUI.Button(guiRes.rects[23], string.Empty, CommonStyle.rightPageBtnStyle))
        {
            GUIEvent(5);
        }

        if (storeSlide.CurrSlidePos < showLeftBtnValue && GUI.Button(guiRes.rects[34], string.Empty, CommonStyle.leftPageBtnStyle))
        {
            GUIEvent(4);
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

    /// <summary>
    /// Rebuilds only on change, since SetCurrTabs also resets the scroll to the start.
    /// </summary>
    public void SetShowTab(EStoreType act)
    {
        if (act != currentAct)
        {
            currentAct = act;
            SetCurrTabs();
        }
    }

    public void GUIEvent(int eventType)
    {
        // The event type is recorded in guiManager even when the checks below reject the event.
        Control.guiManager.currentGUIEventType = eventType;

        // Events are dropped while the window lacks focus or the input manager's state is false,
        // and also when the guide manager does not allow UI events.
        if (!gdata.isFocus || !Control.inputManager.GetState())
            return;

        if (!Control.myGuideManager.CanTriggerUiEvent(false))
            return;

        // Every accepted event first closes GUI_TipsInfoGUI and plays the click sound.
        Control.guiManager.CloseGUI(GUIDef.GUI_TipsInfoGUI);
        Control.audioManager.PlaySound("ui/anjian", 0f, 0f);

        switch (eventType)
        {
            case 0:
                Control.guiManager.CloseGUI(gdata.id);
                break;

            case 1:
                if (clickedTab != currentAct)
                {
                    currentAct = clickedTab;
                    SetCurrTabs();
                }
                break;

            // Positions grow toward 0 at the start, so adding a cell width glides back one cell
            // and subtracting glides one cell further. SlideTo stops on the exact target.
            case 2:
                storeSlide.SlideTo(storeSlide.CurrSlidePos + guiRes.rects[18].width);
                break;

            case 3:
                storeSlide.SlideTo(storeSlide.CurrSlidePos - guiRes.rects[18].width);
                break;

            case 4:
                storeSlide.SlideTo(storeSlide.CurrSlidePos + guiRes.rects[18].width);
                break;

            case 5:
                storeSlide.SlideTo(storeSlide.CurrSlidePos - guiRes.rects[18].width);
                break;

            case 6:
                // Buys the last clicked item, passing this window's name.
                if (clickStore != null)
                {
                    clickStore.DoBuy(GUIDef.GetGuiNameById(gdata.id), null);
                }
                break;
        }
    }

    public void SetFoucs(bool ok)
    {
        // Focus also gates the slide: losing it ends any drag through Slide.Enable.
        gdata.isFocus = ok;
        storeSlide.Enable = ok;
    }

    // IPropModify
    public void PropModifyEvent()
    {
        // As the IPropModify handler, this resets StoreManager whenever a prop change is reported.
        StoreManager.Reset();
    }
}

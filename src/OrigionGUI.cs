/*
 * Shows a centred popup that lists ways to obtain something as buttons and, when some entries
 * point at store items, adds a sliding row of those items with quantity and buy controls. The
 * constructor sorts the input into source entries and store items. Init must run before Draw or
 * Action, and it picks one of three layouts from what was found. Draw records the clicked entry in
 * clickOrigion or clickStore and calls GUIEvent with a code, which closes the window, opens the
 * chosen source's window, changes the quantity or buys. Close frees the layout resource and every
 * store icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrigionGUI : IGUI, IPropModify
{
    private GUIResource guiRes;
    private GuiData gdata;
    private Slide origionSlide;
    private Slide storeDataSlide;
    private Origion[] currOrigion;
    private StoreData[] currStoreData;
    private StoreData clickStore;
    private Origion clickOrigion;
    private Rect outRect;

    /// <summary>
    /// An entry becomes a store item only when its iGUI is 57, its first parameter parses as an int
    /// and StoreManager returns a store for that id; otherwise it stays a source button. An iGUI 57
    /// entry with null or empty parms lands in neither array.
    /// </summary>
    public OrigionGUI(Origion[] origion)
    {
        List<Origion> origions = new List<Origion>();
        List<StoreData> stores = new List<StoreData>();
        for (int i = 0; i < origion.Length; i++)
        { 
            if (origion[i].iGUI == 57)
            {
                try
                {
                    if (origion[i].parms != null && origion[i].parms.Length > 0)
                    {
                        // int.Parse throws on text that is not a whole number; the catch below
                        // keeps such an entry as a source button instead of dropping it.
                        int storeId = int.Parse(origion[i].parms[0]);
                        StoreData store = StoreManager.GetStoreById(storeId);
                        if (store == null)
                        {
                            origions.Add(origion[i]);
                        }
                        else
                        {
                            stores.Add(store);
                        }
                    }
                }
                catch (Exception)
                {
                    origions.Add(origion[i]);
                }
            }
            else
            {
                origions.Add(origion[i]);
            }
        }
        // Both fields are non-null arrays after construction, possibly empty, which Action and
        // PropModifyEvent rely on when they read Length without a null check.
        currOrigion = origions.ToArray();
        currStoreData = stores.ToArray();
        origions.Clear();
        stores.Clear();
    }

    public void Init() // 初始化游戏窗口
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_OrigionGUI;

        guiRes = new GUIResource("OrigionGUI", true, 0, 0, false);//控制游戏中出现的图片
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = (Screen.width - gdata.width) / 2;
        gdata.y = (Screen.height - gdata.height) / 2;

        // The click-outside area defaults to frame rect 6. Whenever store items exist it becomes
        // rect 7, and two slides are made: a vertical one for the sources over rect 24 and a
        // horizontal one for the store row over rect 27. Without store items only the vertical
        // slide exists, over rect 3, which is why Action checks currStoreData before touching
        // storeDataSlide.
        outRect = guiRes.rects[6];
        if (currStoreData != null && currStoreData.Length > 0)
        {
            outRect = guiRes.rects[7];
            origionSlide = new Slide(guiRes.rects[24], Control.inputManager, -1f, SlideType.UpDown, 1000f);
            storeDataSlide = new Slide(guiRes.rects[27], Control.inputManager, -1f, SlideType.LeftRight, 1000f);
            for (int i = 0; i < currStoreData.Length; i++)
            {
                // Icons are loaded at 60 by 60 pixels here and released by the same strIcon in
                // Close.
                currStoreData[i].texPhoto = Resource.GetIcon(currStoreData[i].strIcon, 60, 60);
                currStoreData[i].Reset();
            }
        }
        else
        {
            origionSlide = new Slide(guiRes.rects[3], Control.inputManager, -1f, SlideType.UpDown, 1000f);
        }
        // The rect is in window-local coordinates, while Action compares it with a screen
        // position, so the window origin is added. For example, a 600-wide window on a 1000-wide
        // screen sits at x 200, so a rect at x 10 ends up at 210.
        outRect.x += gdata.x;
        outRect.y += gdata.y;
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        // Draw and Action test gdata for null, so after this the window draws nothing and ignores
        // input.
        gdata = null;
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        if (currStoreData != null && currStoreData.Length > 0)
        {
            for (int i = 0; i < currStoreData.Length; i++)
            {
                Resource.FreeIcon(currStoreData[i].strIcon);
            }
        }
    }

    public void Action()
    {
        if (gdata != null && gdata.isFocus)
        {
            if (Control.inputManager.GetMouseButtonDown(0))
            {
                Vector2 touchPos = Control.inputManager.ScaledScreenMousePosition;
                // A press anywhere outside the frame closes the window through event 0.
                if (!outRect.Contains(touchPos))
                {
                    GUIEvent(0);
                }
            }
            // A slide is only updated when it has more than one entry to scroll.
            if (currStoreData != null && currStoreData.Length > 1)
            {
                storeDataSlide.Update();
            }
            if (currOrigion.Length > 1)
            {
                origionSlide.Update();
            }
        }
    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            Window(gdata.id);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Three layouts: store items only (frame rect 6 and the store row), both kinds (frame rect 7,
    /// two panel backgrounds, the source list and then the store row), or sources only (frame rect
    /// 6 and the source list).
    /// </summary>
    private void Window(int windowID)
    {
        if (currStoreData != null && currStoreData.Length > 0)
        {
            if (currOrigion == null || currOrigion.Length < 1)
            {
                Graphics.DrawTextureWithPixBorder(guiRes.rects[6], guiRes.images[6], 60);
                DrawOnlyStoreList();
            }
            else
            {
                Graphics.DrawTextureWithPixBorder(guiRes.rects[7], guiRes.images[6], 60);
                Graphics.DrawTextureWithPixBorder(guiRes.rects[18], guiRes.images[18], 60);
                Graphics.DrawTextureWithPixBorder(guiRes.rects[19], guiRes.images[18], 60);
                DrawOnlyOrigion(guiRes.rects[24], guiRes.rects[25], guiRes.rects[11], guiRes.rects[10], guiRes.rects[8]);
                DrawStoreList();
            }
        }
        else
        {
                Graphics.DrawTextureWithPixBorder(guiRes.rects[6], guiRes.images[6], 60);
            DrawOnlyOrigion(guiRes.rects[3], guiRes.rects[4], guiRes.rects[13], guiRes.rects[133], guiRes.rects[2]);
        }
    }

    /// <summary>
    /// area is the clipping group, duration is the template row, and the other three rects share
    /// duration's coordinates. changePos starts at minus duration's x, and at the slide position
    /// minus duration's y, then grows by duration.height per row. Example: duration at (20, 100)
    /// with height 80 and the slide at 0 gives (-20, -100) for row 0 and (-20, -20) for row 1.
    /// </summary>
    private void DrawOnlyOrigion(Rect area, Rect duration, Rect desBgRect, Rect desRect, Rect button)
    {
        if (currOrigion != null && currOrigion.Length > 0)
        {
            Vector2 changePos = new Vector2(-duration.x, origionSlide.CurrSlidePos - duration.y);//计算偏移量
            GUI.BeginGroup(area);
            for (int i = 0; i < currOrigion.Length; i++)
            {
                GUI.DrawTexture(Slide.OffsetRect(desBgRect, changePos), guiRes.images[13]);//文字背景
                GUI.Label(Slide.OffsetRect(desRect, changePos), currOrigion[i].strDes, CommonText.str18middleStyles[16]);//字体和颜色
                // Even rows get the orange button style and odd rows the green one; a click stores
                // the entry and fires event 1.
                if (MyGUI.Button(Slide.OffsetRect(button, changePos), currOrigion[i].strName,i % 2 == 0?CommonStyle.orangeSquareBtnStyle: CommonStyle.bigGreenSquareBtnStyle))
                {
                    clickOrigion = currOrigion[i];
                    GUIEvent(1);
                }
                changePos.y += duration.height;
            }
            GUI.EndGroup();
        }
    }

    private void DrawOnlyStoreList()
    {
        // The offset starts at the slide position minus rect 49's x and grows by rect 49's width
        // per cell, so items run left to right inside group rect 50.
        Vector2 changePos = new Vector2(storeDataSlide.CurrSlidePos - guiRes.rects[49].x, -guiRes.rects[49].y);
        GUI.BeginGroup(guiRes.rects[50]);
        for (int i = 0; i < currStoreData.Length; i++)
        {
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[30], changePos), guiRes.images[12]);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[31], changePos), CommonTexture2.PropsColorBGSquare[currStoreData[i].bQuality]);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[31], changePos), currStoreData[i].texPhoto);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[42], changePos), guiRes.images[57]);
            // The count shown is the chosen quantity times the stack size; for example, ToBuyCount
            // 3 with iCurrStack 10 shows 30.
            GUI.Label(Slide.OffsetRect(guiRes.rects[38], changePos), (currStoreData[i].ToBuyCount * currStoreData[i].iCurrStack).ToString(), CommonText.str18middleStyles[0]);

            // With extra goods text, the name and strGoods share the cell with an extra marker
            // image; otherwise the name alone goes in a different rect.
            if (currStoreData[i].strExtraGoods != string.Empty)
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[33], changePos), currStoreData[i].strName, CommonText.str16middleStyles[16]);
                GUI.Label(Slide.OffsetRect(guiRes.rects[32], changePos), currStoreData[i].strGoods, CommonText.str16middleStyles[16]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[35], changePos), guiRes.images[22]);
            }
            else
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[41], changePos), currStoreData[i].strName, CommonText.str16middleStyles[16]);
            }

            if (GUI.Button(Slide.OffsetRect(guiRes.rects[34], changePos), string.Empty, CommonStyle.greenSquareBtnStyle))
            {
                clickStore = currStoreData[i];
                GUIEvent(4);
            }
            // ConsumeType 0 shows a centred price with no currency icon; any other value
            // right-aligns the price and draws the EconomicIcon at the index of that ConsumeType.
            if ((int)currStoreData[i].ConsumeType == 0)
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[51], changePos), currStoreData[i].strFinalPrice, CommonText.str20middleStyles[currStoreData[i].iMoneyColor]);
            }
            else
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[39], changePos), currStoreData[i].strFinalPrice, CommonText.str20rightStyles[currStoreData[i].iMoneyColor]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[40], changePos), CommonTexture2.EconomicIcon[(int)currStoreData[i].ConsumeType]);
            }
            // The reduce and add buttons record the item and fire events 2 and 3, which step
            // ToBuyCount down or up by one.
            if (GUI.Button(Slide.OffsetRect(guiRes.rects[43], changePos), string.Empty, CommonStyle.squareReduceBtnStyle))
            {
                clickStore = currStoreData[i];
                GUIEvent(2);
            }
            if (GUI.Button(Slide.OffsetRect(guiRes.rects[45], changePos), string.Empty, CommonStyle.bigSquareAddBtnStyle))
            {
                clickStore = currStoreData[i];
                GUIEvent(3);
            }
            changePos.x += guiRes.rects[49].width;
        }
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws the same cells as DrawOnlyStoreList but for the layout with both kinds: rect 27 is
    /// both the clipping group and the template cell, and each part has its own rect index.
    /// </summary>
    private void DrawStoreList()
    {
        Vector2 changePos = new Vector2(storeDataSlide.CurrSlidePos - guiRes.rects[27].x, -guiRes.rects[27].y);
        GUI.BeginGroup(guiRes.rects[27]);
        for (int i = 0; i < currStoreData.Length; i++)
        { 
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[12], changePos), guiRes.images[12]);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[14], changePos), CommonTexture2.PropsColorBGSquare[currStoreData[i].bQuality]);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[14], changePos), currStoreData[i].texPhoto);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[57], changePos), guiRes.images[57]);
            GUI.Label(Slide.OffsetRect(guiRes.rects[20], changePos), (currStoreData[i].ToBuyCount * currStoreData[i].iCurrStack).ToString(), CommonText.str18middleStyles[0]);
            if (currStoreData[i].strExtraGoods != string.Empty)
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[16], changePos), currStoreData[i].strName, CommonText.str16middleStyles[16]);
                GUI.Label(Slide.OffsetRect(guiRes.rects[15], changePos), currStoreData[i].strGoods, CommonText.str16middleStyles[16]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[22], changePos), guiRes.images[22]);
            }
            else
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[44], changePos), currStoreData[i].strName, CommonText.str16middleStyles[16]);
            }

            if (GUI.Button(Slide.OffsetRect(guiRes.rects[17], changePos), string.Empty, CommonStyle.greenSquareBtnStyle))
            {
                clickStore = currStoreData[i];
                GUIEvent(4);
            }
            if ((int)currStoreData[i].ConsumeType == 0)
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[47], changePos), currStoreData[i].strFinalPrice, CommonText.str20middleStyles[currStoreData[i].iMoneyColor]);
            }
            else
            {
                GUI.Label(Slide.OffsetRect(guiRes.rects[36], changePos), currStoreData[i].strFinalPrice, CommonText.str20rightStyles[currStoreData[i].iMoneyColor]);
                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[37], changePos), CommonTexture2.EconomicIcon[(int)currStoreData[i].ConsumeType]);
            }
            if (GUI.Button(Slide.OffsetRect(guiRes.rects[21], changePos), string.Empty, CommonStyle.squareReduceBtnStyle))
            {
                clickStore = currStoreData[i];
                GUIEvent(2);
            }
            if (GUI.Button(Slide.OffsetRect(guiRes.rects[23], changePos), string.Empty, CommonStyle.bigSquareAddBtnStyle))
            {
                clickStore = currStoreData[i];
                GUIEvent(3);
            }
            changePos.x += guiRes.rects[27].width;
        }
        GUI.EndGroup();
    }

    public void GUIEvent(int eventType)
    {
        // Events are dropped unless this window has focus, the input manager's GetState returns
        // true and the guide manager allows UI events. Every code handled here is below 101, so
        // each accepted event plays the click sound.
        if (!gdata.isFocus || !Control.inputManager.GetState())
        {
            return;
        }
		if (!Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
        if (eventType < 101)
        {
            Control.audioManager.PlaySound("ui/anjian", 0, 0);
        }
        switch (eventType)
        { 
            case 0:
                {
                    Control.guiManager.CloseGUI(gdata.id);
                    //通过获取id（9标志）关闭该界面

                }
                break;
            case 1:
                {
                    // Opens the window whose id is the clicked entry's iGUI, passing its parms,
                    // then closes this popup.
                    Control.guiManager.OpenGUIById(clickOrigion.iGUI, clickOrigion.parms, S._("获取资源界面"));
                    Control.guiManager.CloseGUI(gdata.id);
                    

                }
                break;
            case 2:
                {
                    if (clickStore != null)
                    {
                        clickStore.ToBuyCount--;
                    }
                }break;
            case 3:
                {
                    if (clickStore != null)
                    {
                        clickStore.ToBuyCount++;
                    }
                }break;
            case 4:
                {
                    if (clickStore != null)
                    {
                        // The purchase is handed to the store item along with this window's name.
                        clickStore.DoBuy(GUIDef.GetGuiNameById(gdata.id));
                    }
                } break;
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public int CurrentClickButton() { return 0; }
    public void DrawHintBox(Rect targetposition, bool showme, HintType type) { }
    public GuiData GetGUIData() { return gdata; }
    public void SetGUIResourceList() { }

    /// <summary>
    /// Re-runs Check on each store item; with no store items the array is empty, not null, so the
    /// loop does nothing.
    /// </summary>
    public void PropModifyEvent()
    {
        for (int i = 0; i < currStoreData.Length; i++)
        {
            currStoreData[i].Check();
        }
    }
}

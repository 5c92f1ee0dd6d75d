/*
 * Shows the detail panel for one Scene: its tag and name, three horizontally scrolling reward
 * strips (first-clear, clear and random drop), an optional failure condition and up to three
 * finish conditions, plus start and close buttons. Init loads the layout from the "FubenInfoGUI"
 * resource and takes the award arrays from the scene. It loads each award's icon and sets each
 * Slide's scroll length from the number of items. Action advances a strip's Slide only while the
 * panel has focus and the strip holds more items than its threshold. Draw repaints everything each
 * frame. Clicks on icons and buttons all go through GUIEvent, which checks focus, input state and
 * the guide manager before it opens item info, closes the panel or enters the scene. Close frees
 * the layout and the icons Init loaded.
 */
using System;
using UnityEngine;

public class FubenInfoGUI : IGUI
{
    /// <summary>
    /// Number of finish-condition slots. Window stops drawing conditions once it runs out of the
    /// three rects Init fills.
    /// </summary>
    public const int MAX_CONDITION = 3;

    /*界面数据相关*/
    private GUIResource guiRes;
    private GuiData gdata;

    /*特殊数据及控件相关*/
    private Scene clickScene;
    /// <summary>
    /// Width value kept with the panel's other layout data; Init, Window and the draw methods do
    /// not read it.
    /// </summary>
    private float fStarWidth;
    /// <summary>
    /// Each Slide tracks the scroll offset of one reward strip. The draw methods read CurrSlidePos
    /// to shift the icons and IsClick to accept taps on them.
    /// </summary>
    private Slide completeSlide;
    private Slide dropSlide;
    private Slide firstSlide;
    /// <summary>
    /// These arrays refer to the scene's own reward arrays, not copies. Icons loaded here are
    /// therefore stored on the scene's AwardShow objects until Close clears them.
    /// </summary>
    private AwardShow[] firstAwards;
    private AwardShow[] completeAwards;
    private AwardShow[] dropAwards;///掉落物品列表
    /// <summary>
    /// The award whose icon was tapped most recently. GUIEvent reads it to fill the item info
    /// panel.
    /// </summary>
    private AwardShow clickAward;
    /// <summary>
    /// Three layout rects for the finish conditions, indexed in step with
    /// clickScene.finishCondition.
    /// </summary>
    private Rect[] conditionIconRect;
    private Rect[] conditionLabelRect;

    /*界面功能领域相关*/
    //构造方法
    public FubenInfoGUI(Scene scene)
    {
        // The scene is only stored here. Nothing from it is read until Init.
        clickScene = scene;
    }

    ///初始化
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_FubenInfoGUI;
        gdata.isDrawEconomic = true;
        //创建界面图片资源
        guiRes = new GUIResource("FubenInfoGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        //强制显示出场景，不会被黑屏遮住
        gdata.ForceShowScene = true;

        // The three Slides use the same settings and differ only in the strip rect they cover.
        completeSlide = new Slide(guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE]
            , Control.inputManager, -1, SlideType.LeftRight, 1000);
        firstSlide = new Slide(guiRes.rects[(int)FubenInfoGUIRect.FIRST_SLIDE]
            , Control.inputManager, -1, SlideType.LeftRight, 1000);
        dropSlide = new Slide(guiRes.rects[(int)FubenInfoGUIRect.DROP_SLIDE]
            , Control.inputManager, -1, SlideType.LeftRight, 1000);

        // Any reward group may be null. Its array then stays null, Action skips its Slide, and its
        // draw method returns at once.
        if (clickScene.firstCompleteReward!=null)
        {
            firstAwards = clickScene.firstCompleteReward.allAwardShows;
            LoadAwardIcon(firstAwards);
            if (firstAwards != null)
            {
                // Scroll range is the item count times one slot width. For example, 5 awards in
                // 100 px slots give a MaxLength of 500.
                firstSlide.MaxLength = firstAwards.Length * guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE_BGBEGIN].width;
            }
        }
        if (clickScene.completeReward != null)
        {
            completeAwards = clickScene.completeReward.allAwardShows;
            LoadAwardIcon(completeAwards);
	        if (completeAwards != null)
	        {
		        completeSlide.MaxLength = completeAwards.Length*guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE_BGBEGIN].width;
	        }
        }
        if (clickScene.dropReward != null)
        {
            dropAwards = clickScene.dropReward.allAwardShows;
            LoadAwardIcon(dropAwards);
	        if (dropAwards != null)
	        {
		        dropSlide.MaxLength = dropAwards.Length*guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE_BGBEGIN].width;
	        }
        }
        // Fixed at three entries. Window stops at the end of these arrays, so any finish
        // conditions past the third are not drawn.
        conditionIconRect = new Rect[3];
        conditionLabelRect = new Rect[3];
        conditionIconRect[0] = guiRes.rects[(int)FubenInfoGUIRect.FCONDITION_ICON];
        conditionIconRect[1] = guiRes.rects[(int)FubenInfoGUIRect.SCONDITION_ICON];
        conditionIconRect[2] = guiRes.rects[(int)FubenInfoGUIRect.TCONDITION_ICON];
        ///条件说明label
        conditionLabelRect[0] = guiRes.rects[(int)FubenInfoGUIRect.FCONDITION_LABEL];
        conditionLabelRect[1] = guiRes.rects[(int)FubenInfoGUIRect.SCONDITION_LABEL];
        conditionLabelRect[2] = guiRes.rects[(int)FubenInfoGUIRect.TCONDITION_LABEL];
    }

    /// <summary>
    /// Fetches each award's icon by its strIcon name at 60 x 60 and stores it on the award. A null
    /// array is skipped, but every element must be non-null.
    /// </summary>
    private void LoadAwardIcon(AwardShow[] allAwardShows)
    {
        if (allAwardShows == null)
        {
            return;
        }

        for (int i = 0; i < allAwardShows.Length; i++)
        {
            allAwardShows[i].icon = Resource.GetIcon(allAwardShows[i].strIcon, 60, 60, false, false);
        }
    }

    /// <summary>
    /// Frees only awards whose icon is loaded, then clears the icon reference, so calling this
    /// again on the same array frees nothing more.
    /// </summary>
    private void FreeAwardIcon(AwardShow[] allAwardShows)
    {
        if (allAwardShows ==null)
        {
            return;
        }
        for (int i = 0; i < allAwardShows.Length; i++)
        {
            if (allAwardShows[i].icon!=null)
            {
                Resource.FreeIcon(allAwardShows[i].strIcon);
                allAwardShows[i].icon = null;
            }
        }
    }

    ///打开界面
    public void Open()
    {
        gdata.isShow = true;
    }

    ///关闭界面
    public void Close()
    {
        // The null check and the cleared icons mean a second Close finds nothing further to free.
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        gdata = null;
        FreeAwardIcon(completeAwards);
        FreeAwardIcon(dropAwards);
        FreeAwardIcon(firstAwards);
    }

    ///逻辑计算
    public void Action()
    {
        // The strips scroll only while the panel has focus.
        if (gdata != null && gdata.isFocus)
        {
            // Strips that hold at most 2 first-clear or clear awards, or at most 4 drops, are not
            // updated, so they stay at their initial offset.
            if (firstAwards != null && firstAwards.Length > 2)
            {
                firstSlide.Update();
            }
            if (dropAwards != null && dropAwards.Length > 4)
            {
                dropSlide.Update();
            }
            if (completeAwards != null && completeAwards.Length > 2)
            {
                completeSlide.Update();
            }        
        }
    }

    ///显示界面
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
    /// Draws from back to front: backgrounds and title, strip frames and captions, arrows, the
    /// three strips, conditions, and finally the buttons. Later draws sit on top of earlier ones.
    /// </summary>
    private void Window(int windowID)
    {
        GUI.DrawTexture(guiRes.rects[(int)FubenInfoGUIRect.BG], guiRes.images[(int)FubenInfoGUIImage.BG]);
        GUI.DrawTexture(guiRes.rects[(int)FubenInfoGUIRect.FIGURE]
            , guiRes.images[(int)FubenInfoGUIImage.FIGURE]);
        GUI.DrawTexture(guiRes.rects[(int)FubenInfoGUIRect.DETAIL_BG]
            , guiRes.images[(int)FubenInfoGUIImage.DETAIL_BG]);
        GUI.DrawTexture(guiRes.rects[(int)FubenInfoGUIRect.TITLE_BG]
            , guiRes.images[(int)FubenInfoGUIImage.TITLE_BG]);

        GUI.Label(guiRes.rects[(int)FubenInfoGUIRect.TYPE], clickScene.strTag
            , CommonText.str24middleStyles[(int)TextStyle.white_30]);
        GUI.Label(guiRes.rects[(int)FubenInfoGUIRect.TITLE], clickScene.strName
            , CommonText.str20middleStyles[(int)TextStyle.yellow_20]);

        // The number 25 is passed as the border size for stretching the list background, the same
        // way the tip panel passes 20.
        Graphics.DrawTextureWithPixBorder(guiRes.rects[(int)FubenInfoGUIRect.FIRST], guiRes.images[(int)FubenInfoGUIImage.PLIST_BG],25);
        Graphics.DrawTextureWithPixBorder(guiRes.rects[(int)FubenInfoGUIRect.COMPLETE]
            , guiRes.images[(int)FubenInfoGUIImage.PLIST_BG], 25);
        Graphics.DrawTextureWithPixBorder(guiRes.rects[(int)FubenInfoGUIRect.DROP]
            , guiRes.images[(int)FubenInfoGUIImage.PLIST_BG], 25);

        GUI.Label(guiRes.rects[(int)FubenInfoGUIRect.COMPLETELAB], S._("通关奖励："), CommonText.str20leftStyles[(int)TextStyle.yellow_20]);
        GUI.Label(guiRes.rects[(int)FubenInfoGUIRect.DROP_LAB], S._("随机掉落："), CommonText.str20leftStyles[(int)TextStyle.yellow_20]);
        GUI.Label(guiRes.rects[(int)FubenInfoGUIRect.FIRSTLAB], S._("奖励："), CommonText.str20leftStyles[(int)TextStyle.yellow_20]);
        GUI.Label(guiRes.rects[(int)FubenInfoGUIRect.CONDITIONTITLE], S._("通关条件："), CommonText.str20leftStyles[(int)TextStyle.yellow_20]);

        GUI.DrawTexture(guiRes.rects[(int)FubenInfoGUIRect.ARROW_1]
            , guiRes.images[(int)FubenInfoGUIImage.ARROW_DARK_RIGHT]);
        GUI.DrawTexture(guiRes.rects[(int)FubenInfoGUIRect.ARROW_2]
            , guiRes.images[(int)FubenInfoGUIImage.ARROW_DARK_RIGHT]);
        GUI.DrawTexture(guiRes.rects[(int)FubenInfoGUIRect.ARROW_3]
            , guiRes.images[(int)FubenInfoGUIImage.ARROW_DARK_RIGHT]);

        DrawFirstRewardInfo();
        DrawCompleteRewardInfo();
        DrawDropRewardInfo();

        // The failure condition is optional. When present, it is drawn with its own circle marker.
        if (clickScene.faiedCondition != null)
        {
            GUI.DrawTexture(guiRes.rects[(int)FubenInfoGUIRect.FAILEDCONDITIONCIRCLE]
            , guiRes.images[(int)FubenInfoGUIImage.CONDITIONCIRCLE]);
            GUI.Label(guiRes.rects[(int)FubenInfoGUIRect.FAILEDCONDITION],
                clickScene.faiedCondition.strComplete
                , CommonText.str18leftStyles[(int)TextStyle.yellow_20]);
        }

        if (clickScene.finishCondition != null)
        {
            for (int i = 0; i < clickScene.finishCondition.Length; i++)
            {
                // Guards conditionIconRect and conditionLabelRect, which have only three entries
                // each.
                if (i >= conditionIconRect.Length)
                {
                    break;
                }
                GUI.DrawTexture(conditionIconRect[i]
                , guiRes.images[(int)FubenInfoGUIImage.ARROW_DARK_RIGHT]);
                GUI.Label(conditionLabelRect[i]
                , clickScene.finishCondition[i].strComplete
                , CommonText.str18leftStyles[(int)TextStyle.yellow_20]);
            }
        }
        // The start button only raises GO. Entering the scene happens in GUIEvent.
        if (MyGUI.Button(guiRes.rects[(int)FubenInfoGUIRect.GO]
            , S._("开始"), CommonStyle.orangeSquareBtnStyle))
        {
            GUIEvent((int)FubenInfoGUIEvents.GO);
        }
        if (GUI.Button(guiRes.rects[(int)FubenInfoGUIRect.CLOSE],string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent((int)FubenInfoGUIEvents.CLOSE);
        }
    }
    /// <summary>
    /// 通关奖励
    /// </summary>
    private void DrawFirstRewardInfo()
    {
        // Nothing is drawn when the scene has no first-clear reward.
        if (firstAwards ==null)
        {
            return;
        }
         // Builds the starting offset: the slide position minus the first slot's x, and minus its
         // y. The template rects passed with it to Slide.OffsetRect are then placed relative to
         // the strip group begun on the next line. Each item moves x one slot width further along.
         Vector2 vStartPosition = new Vector2(firstSlide.CurrSlidePos - guiRes.rects[(int)FubenInfoGUIRect.FIRST_SLIDE_BGBEGIN].x,
            -guiRes.rects[(int)FubenInfoGUIRect.FIRST_SLIDE_BGBEGIN].y);
        GUI.BeginGroup(guiRes.rects[(int)FubenInfoGUIRect.FIRST_SLIDE]);
        // Picks one of four loops with the same body. An iApp of 3 or more draws the
        // PLIST_BTN_CLICK overlay instead of PLIST_BTN. doubleDrop adds the gold "X2" label.
        if (clickScene.iApp >= 3)
        {
            if (PlayerManager.currRecord.doubleDrop)
            {
                for (int i = 0; i < firstAwards.Length; i++)
                {
                    Rect buttonRect = Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_BG],
                         vStartPosition,
                         0,
                         0);
                    // Layers are drawn in this order: quality background chosen by iQuality, the
                    // item icon, a dark overlay, then the count text.
                    GUI.DrawTexture(buttonRect, CommonTexture2.PropsColorBGSquare[firstAwards[i].iQuality]);
                    GUI.DrawTexture(buttonRect,
                         firstAwards[i].icon);
                    GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.ICON_BLACKBG]);

                    GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_COUNT],
                        vStartPosition,
                        0,
                        0), firstAwards[i].iCount.ToString(), CommonText.str18middleStyles[(int)TextStyle.white_18]);
                    GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_DOUBLE],
                        vStartPosition,
                        0,
                        0), "X2", CommonText.str20middleStyles[(int)TextStyle.gold_20]);
                    GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.PLIST_BTN_CLICK]);
                    // A tap counts only when the button fires and firstSlide.IsClick is also true.
                    // clickAward is set before the event, which reads it.
                    if (GUI.Button(buttonRect, string.Empty, UnityEngine.GUIStyle.none)
                        && firstSlide.IsClick)
                    {//点击查看item具体信息
                        clickAward = firstAwards[i];
                        GUIEvent((int)FubenInfoGUIEvents.OPEN_AWARDINFO);
                    }

                    // Moves to the next slot. For example, with 100 px slots and an offset of 0,
                    // items start at 0, 100, 200 relative to the first.
                    vStartPosition.x = vStartPosition.x + guiRes.rects[(int)FubenInfoGUIRect.FIRST_SLIDE_BGBEGIN].width;
                }
            }
            else
            {
                for (int i = 0; i < firstAwards.Length; i++)
                {
                    Rect buttonRect = Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_BG],
                        vStartPosition,
                        0,
                        0);
                    GUI.DrawTexture(buttonRect, CommonTexture2.PropsColorBGSquare[firstAwards[i].iQuality]);
                    GUI.DrawTexture(buttonRect,
                        firstAwards[i].icon);
                    GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.ICON_BLACKBG]);

                    GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_COUNT],
                        vStartPosition,
                        0,
                        0), firstAwards[i].iCount.ToString(), CommonText.str18middleStyles[(int)TextStyle.white_18]);
                    GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.PLIST_BTN_CLICK]);
                    if (GUI.Button(buttonRect, string.Empty, UnityEngine.GUIStyle.none)
                        && firstSlide.IsClick)
                    {//点击查看item具体信息
                        clickAward = firstAwards[i];
                        GUIEvent((int)FubenInfoGUIEvents.OPEN_AWARDINFO);
                    }

                    vStartPosition.x = vStartPosition.x + guiRes.rects[(int)FubenInfoGUIRect.FIRST_SLIDE_BGBEGIN].width;
                }
            }
        }
        else
        {
            // Below iApp 3, the loops are the same except that the overlay is PLIST_BTN.
            if (PlayerManager.currRecord.doubleDrop)
            {
                for (int i = 0; i < firstAwards.Length; i++)
                {
                    Rect buttonRect = Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_BG],
                        vStartPosition,
                        0,
                        0);
                    GUI.DrawTexture(buttonRect, CommonTexture2.PropsColorBGSquare[firstAwards[i].iQuality]);
                    GUI.DrawTexture(buttonRect,
                        firstAwards[i].icon);
                    GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.ICON_BLACKBG]);

                    GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_COUNT],
                        vStartPosition,
                        0,
                        0), firstAwards[i].iCount.ToString(), CommonText.str18middleStyles[(int)TextStyle.white_18]);
                    GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_DOUBLE],
                        vStartPosition,
                        0,
                        0), "X2", CommonText.str20middleStyles[(int)TextStyle.gold_20]);

                    GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.PLIST_BTN]);
                    if (GUI.Button(buttonRect, string.Empty, UnityEngine.GUIStyle.none)
                        && firstSlide.IsClick)
                    {//点击查看item具体信息
                        clickAward = firstAwards[i];
                        GUIEvent((int)FubenInfoGUIEvents.OPEN_AWARDINFO);
                    }

                    vStartPosition.x = vStartPosition.x + guiRes.rects[(int)FubenInfoGUIRect.FIRST_SLIDE_BGBEGIN].width;
                }
            }
            else
            {
                for (int i = 0; i < firstAwards.Length; i++)
                {
                    Rect buttonRect = Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_BG],
                        vStartPosition,
                        0,
                        0);
                    GUI.DrawTexture(buttonRect, CommonTexture2.PropsColorBGSquare[firstAwards[i].iQuality]);
                    GUI.DrawTexture(buttonRect,
                        firstAwards[i].icon);
                    GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.ICON_BLACKBG]);

                    GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.FIRST_ICON_COUNT],
                        vStartPosition,
                        0,
                        0), firstAwards[i].iCount.ToString(), CommonText.str18middleStyles[(int)TextStyle.white_18]);

                    GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.PLIST_BTN]);
                    if (GUI.Button(buttonRect, string.Empty, UnityEngine.GUIStyle.none)
                        && firstSlide.IsClick)
                    {//点击查看item具体信息
                        clickAward = firstAwards[i];
                        GUIEvent((int)FubenInfoGUIEvents.OPEN_AWARDINFO);
                    }
                    vStartPosition.x = vStartPosition.x + guiRes.rects[(int)FubenInfoGUIRect.FIRST_SLIDE_BGBEGIN].width;
                }
            }
        }
        GUI.EndGroup();
    }
    /// <summary>
    /// 通过奖励
    /// </summary>
    private void DrawCompleteRewardInfo() 
    {
        if (completeAwards == null)
        {
            return;
        }
        // Same offset scheme as the first-clear strip, using the COMPLETE_* rects and
        // completeSlide.
        Vector2 vStartPosition = new Vector2(completeSlide.CurrSlidePos - guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE_BGBEGIN].x,
            -guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE_BGBEGIN].y);
        GUI.BeginGroup(guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE]);

        // Clear awards show "X2" when doubleDrop is on and draw no overlay texture. Otherwise the
        // two loops match.
        if (PlayerManager.currRecord.doubleDrop)
        {
            for (int i = 0; i < completeAwards.Length; i++)
            {
                Rect buttonRect = Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_ICON_BG],
                    vStartPosition,
                    0,
                    0);
                GUI.DrawTexture(buttonRect, CommonTexture2.PropsColorBGSquare[completeAwards[i].iQuality]);
                GUI.DrawTexture(buttonRect,
                    completeAwards[i].icon);
                GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.ICON_BLACKBG]);

                GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_ICON_COUNT],
                    vStartPosition,
                    0,
                    0), completeAwards[i].iCount.ToString(), CommonText.str18middleStyles[(int)TextStyle.white_18]);
                GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_ICON_DOUBLE],
                    vStartPosition,
                    0,
                    0), "X2", CommonText.str20middleStyles[(int)TextStyle.gold_20]);
                // The button needs completeSlide.IsClick as well before it records the award and
                // raises OPEN_AWARDINFO.
                if (GUI.Button(buttonRect, string.Empty, UnityEngine.GUIStyle.none)
                    && completeSlide.IsClick)
                {//点击查看item具体信息
                    clickAward = completeAwards[i];
                    GUIEvent((int)FubenInfoGUIEvents.OPEN_AWARDINFO);
                }

                vStartPosition.x = vStartPosition.x + guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE_BGBEGIN].width;
            }
        }
        else
        {
            for (int i = 0; i < completeAwards.Length; i++)
            {
                Rect buttonRect = Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_ICON_BG],
                    vStartPosition,
                    0,
                    0);
                GUI.DrawTexture(buttonRect, CommonTexture2.PropsColorBGSquare[completeAwards[i].iQuality]);
                GUI.DrawTexture(buttonRect,
                    completeAwards[i].icon);
                GUI.DrawTexture(buttonRect, guiRes.images[(int)FubenInfoGUIImage.ICON_BLACKBG]);

                GUI.Label(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_ICON_COUNT],
                    vStartPosition,
                    0,
                    0), completeAwards[i].iCount.ToString(), CommonText.str18middleStyles[(int)TextStyle.white_18]);
                if (GUI.Button(buttonRect, string.Empty, UnityEngine.GUIStyle.none)
                    && completeSlide.IsClick)
                {//点击查看item具体信息
                    clickAward = completeAwards[i];
                    GUIEvent((int)FubenInfoGUIEvents.OPEN_AWARDINFO);
                }
                vStartPosition.x = vStartPosition.x + guiRes.rects[(int)FubenInfoGUIRect.COMPLETE_SLIDE_BGBEGIN].width;
            }
        }
        GUI.EndGroup();
    }
    ///<summary>
    ///画掉落奖励
    ///</summary>
    private void DrawDropRewardInfo() 
    {
        if (dropAwards == null)
        {
            return;
        }
        // The drop strip uses the DROP_* rects and dropSlide.
        Vector2 vStartPosition = new Vector2(dropSlide.CurrSlidePos - guiRes.rects[(int)FubenInfoGUIRect.DROP_SLIDE_BGBEGIN].x,
            -guiRes.rects[(int)FubenInfoGUIRect.DROP_SLIDE_BGBEGIN].y);
        GUI.BeginGroup(guiRes.rects[(int)FubenInfoGUIRect.DROP_SLIDE]);

        // Drop items show only the quality background and the icon, with no count and no "X2". The
        // tap button covers the same DROP_ICON_BG rect.
        for (int i = 0; i < dropAwards.Length; i++)
        {
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.DROP_ICON_BG],
                vStartPosition,
                0,
                0), CommonTexture2.PropsColorBGSquare[dropAwards[i].iQuality]);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.DROP_ICON_BG],
                vStartPosition,
                0,
                0),
                 dropAwards[i].icon);

            // A tap counts only when dropSlide.IsClick is also true.
            if (GUI.Button(Slide.OffsetRect(guiRes.rects[(int)FubenInfoGUIRect.DROP_ICON_BG],
                vStartPosition,
                0,
                0), string.Empty, UnityEngine.GUIStyle.none)
                && dropSlide.IsClick)
            {//点击查看item具体信息
                clickAward = dropAwards[i];
                GUIEvent((int)FubenInfoGUIEvents.OPEN_AWARDINFO);
            }

            vStartPosition.x = vStartPosition.x + guiRes.rects[(int)FubenInfoGUIRect.DROP_SLIDE_BGBEGIN].width;
        }


        GUI.EndGroup();
    }

    ///<summary>
    ///界面的消息响应注册
    ///</summary>
    ///<param name="eventType">
    ///事件的类型
    ///</param>
    public void GUIEvent(int eventType)
    {
        // Events are dropped unless the panel has focus, input is enabled and the guide manager
        // allows UI events. Unlike FocusTipsInfoGUI, nothing is recorded on the GUI manager first.
        if (!gdata.isFocus || !Control.inputManager.GetState() 
            || !Control.myGuideManager.CanTriggerUiEvent())
            return;
        // Only event values below Power_ESC play the key sound.
        if (eventType < (int)FubenInfoGUIEvents.Power_ESC)
            Control.audioManager.PlaySound("ui/anjian");

        switch (eventType)
        {
            case (int)FubenInfoGUIEvents.CLOSE:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            // If MyGiftTipManager.TriggerGift returns true for the enter-scene trigger, the method
            // returns and the scene is not entered this time.
            case (int)FubenInfoGUIEvents.GO:
                ///检查事件执行
                if (MyGiftTipManager.TriggerGift(GUIDef.GetGuiNameById(gdata.id), GiftTip.ETrigger.EEnterScene, clickScene.iSceneID.ToString(), clickScene))
                {
                    return;
                }
                else
                {
                    // When no gift tip takes over, the stored scene is entered through the scene
                    // manager.
                    Control.sceneManager.LoginScene(clickScene);
                }
                break;
            case (int)FubenInfoGUIEvents.OPEN_AWARDINFO:
                if (clickAward!=null)
                {
                    // Opens the item panel with the award's icon cast to Texture2D, its
                    // description, its name and its quality as a short. Nothing happens when no
                    // award has been tapped.
                    Control.guiManager.OpenGUI(new PropsInfoGUI((Texture2D)(clickAward.icon), clickAward.strDes, clickAward.strName, (short)clickAward.iQuality));
                }           
                break;
        }
    }
    ///<summary>
    ///打开或关闭 界面背后响应
    ///</summary>
    ///<param name="ok">
    ///是否有界面性质，有的话背后场景强制与界面，滑屏滑动无视
    ///</param>
    public void SetFoucs(bool ok)
    {
        // Focus and all three Slides change together, so while unfocused the strips ignore input
        // and Action does not scroll them.
        gdata.isFocus = ok;
        firstSlide.Enable = ok;
        dropSlide.Enable = ok;
        completeSlide.Enable = ok;
    }


    ///<summary>
    ///当前点击的按钮
    ///</summary>
    public int CurrentClickButton()
    {
        // Always returns 0.
        return 0;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }
    ///<summary>
    ///返回界面数据
    ///</summary>
    public GuiData GetGUIData()
    {
        return gdata;
    }

    /// <summary>
    /// 设置界面资源
    /// </summary>
    public void SetGUIResourceList()
    {

    }
}

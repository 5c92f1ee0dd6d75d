/*
 * Shows obtained items one at a time in a horizontal banner, held in a lazily created singleton.
 * Each item slides from the strip's right edge to a centred x, holds, then slides left until x
 * reaches 0. At that point CheckTheNext frees its icon and loads the next item, and after the last
 * item the strip closes. SetShowProps replaces the queue and starts playback only if no item is
 * showing; otherwise the current item finishes first. Action must be called every frame to move
 * the banner and Draw from the GUI pass to render it, and both do nothing while hidden.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 依次显示获得物品tips
/// </summary>
public class GetPropsTipsGUI
{

    /// <summary>
    /// Layout from the "GetPropsTipsGUI" resource. The drawing code uses rects[3] as the banner,
    /// rects[4] for the icon square and rects[7] for the text.
    /// </summary>
    private GUIResource guiRes;
    private GuiData gdata;

    //要展示的物品列表
    private List<Props> listShowProps;

    //当前展示的下标
    private int iCurShowIndex;

    //当前展示的物品
    private Props curShowProps;

    //当前展示的x
    private float fCurShowX;

    //拉回到屏幕中心位置的x
    private float fCenterX;

    //开始展示的时间结果
    private float fStoreStartTime;

    //新物品进入动画时长
    private float fEnterTime = 0.4f;
    //物品停留时长
    private float fStopTime = 1f;
    //物品离开动画时长
    private float fLeaveTime = 0.2f;
    //物品进入速度
    private float fEnterSpeed;
    //物品离开速度
    private float fLeaveSpeed;

    //单例
    private static GetPropsTipsGUI instance = null;
    /// <summary>
    /// Created on first access. Init runs in the constructor, so the layout and speeds are fixed
    /// from the screen size at that moment.
    /// </summary>
    public static GetPropsTipsGUI Instance
    {
        get 
        {
            if (instance == null)
            {
                instance = new GetPropsTipsGUI();
            }
            return instance;
        }
    }

    public GetPropsTipsGUI()
    {
        Init();
    }

    public void Init()
    {
        gdata = new GuiData();

        gdata.isShow = false;

        gdata.id = GUIDef.GUI_GetPropsTipsGUI;
        guiRes = new GUIResource("GetPropsTipsGUI", true, 0, 0, false);

        gdata.x = 0f;
        gdata.width = Screen.width;
        gdata.height = guiRes.height;
        // Example: with Screen.height 720 and an 80-pixel banner, y = (720 - 80) / 2 - 240 = 80,
        // placing the strip three banner heights above the vertical middle.
        gdata.y = (Screen.height - gdata.height) / 2f - 3f * gdata.height;//顶层tips单独计算id=5

        // This is the x that centres rects[3] in the strip; a width of 1280 and a 600-wide banner
        // give 340.
        fCenterX = (gdata.width - guiRes.rects[3].width) / 2f;

        // Enter speed covers the distance from the right edge to the centre in fEnterTime: (1280 -
        // 340) / 0.4 = 2350 pixels per second.
        fEnterSpeed = (gdata.width - fCenterX) / fEnterTime;

        // Leave speed covers the distance from the centre to x = 0 in fLeaveTime: 340 / 0.2 = 1700
        // pixels per second.
        fLeaveSpeed = (fCenterX) / fLeaveTime;

    }

    //设置要展示的单个物品
    public void SetShowProps(Props p)
    {
        // A null item clears whatever is queued or showing and hides the banner.
        if (p == null)
        {
            Close();
            return;
        }

        // A new one-item list replaces any queue still pending.
        listShowProps = new List<Props>();
        listShowProps.Add(p);

        // Resetting to -1 makes the next CheckTheNext start at index 0 of the new list. If an item
        // is still animating, it finishes first and the new list follows; otherwise playback
        // starts now.
        iCurShowIndex = -1;
        if (curShowProps == null)
        {
            CheckTheNext();
        }
    }
    //设置要展示的物品列表
    public void SetShowProps(List<Props> listProps)
    {
        Debuger.LogError("______展示物品列表长度：" + (listProps == null ? 0 : listProps.Count));
        // A null or empty list hides the banner and drops the current queue.
        if (listProps == null || listProps.Count <= 0)
        {
            Close();
            return;
        }

        // The caller's list object itself is kept, so items the caller adds or removes later
        // change what is shown.
        listShowProps = listProps;

        iCurShowIndex = -1;
        if (curShowProps == null)
        {
            CheckTheNext();
        }
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        gdata.isShow = false;
        iCurShowIndex = -1;
        listShowProps = null;
        curShowProps = null;
    }

    //检查下一个物品
    private void CheckTheNext()
    {
        // Releases the icon of the item that just left before the next one is loaded.
        if (curShowProps != null)
        {
            Resource.FreeIcon(curShowProps.strIcon);
            curShowProps = null;
        }

        // Every new item starts at the strip's right edge, off to the right of the banner's
        // centred position.
        fCurShowX = gdata.width;

        // -1 marks a freshly set list: start at index 0 and make the strip visible. Otherwise step
        // to the next item.
        if (iCurShowIndex == -1)
        {
            iCurShowIndex = 0;

            Open();
        }
        else
        {
            iCurShowIndex++;
        }

        if (iCurShowIndex >= 0 && iCurShowIndex < listShowProps.Count)
        {
            curShowProps = listShowProps[iCurShowIndex];
            curShowProps.icon = Resource.GetIcon(curShowProps.strIcon, 1, 1);
        }
        else
        {
            // Past the last item, Close hides the strip and clears the list and current item, so
            // Action stops moving anything.
            Close();
        }


        // Action compares against this time. The item starts leaving only once 1.4 s (0.4 enter +
        // 1 hold) have passed since it was loaded.
        fStoreStartTime = Time.time;

    }


    public void Action()
    {
        if (gdata != null && gdata.isShow)
        {
            // Nothing moves while no item is current.
            if (curShowProps != null && fCurShowX > 0f)
            {
                // Entry phase: each frame moves left by deltaTime times the enter speed until x
                // reaches the centre. The last step is not clamped, so the banner can stop
                // slightly left of centre.
                if (fCurShowX > fCenterX)
                {
                    fCurShowX -= Time.deltaTime * fEnterSpeed;
                }
                else
                {
                    // The hold is measured from the load time, not from when the centre was
                    // reached, so a slow entry shortens the pause.
                    if (Time.time - fStoreStartTime > (fEnterTime + fStopTime))
                    {
                        fCurShowX -= Time.deltaTime * fLeaveSpeed;

                        if (fCurShowX <= 0)
                        {
                            // Once x reaches 0 the next item is loaded, and CheckTheNext resets x
                            // to the right edge.
                            fCurShowX = -1f;
                            CheckTheNext();
                        }
                    }
                }
            }
        }

    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            // The outer group is the full-width strip. The inner group is shifted by fCurShowX, so
            // the banner slides while its rects stay fixed relative to it.
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));

            GUI.BeginGroup(new Rect(fCurShowX, 0, gdata.width, gdata.height));

            DrawTips();

            GUI.EndGroup();

            GUI.EndGroup();
        }
    }


    private void DrawTips()
    {
        if (curShowProps == null)
        {
            return;
        }

        GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);

        // The quality value indexes both the background square table and, below, the text colour
        // table, so it must be within both arrays.
        GUI.DrawTexture(guiRes.rects[4], CommonTexture2.PropsColorBGSquare[(int)curShowProps.iQuality]);
        if (curShowProps.icon != null)
        {
            GUI.DrawTexture(guiRes.rects[4], curShowProps.icon);
        }

        // Colour 5 is used for the fixed prefix, and the quality colour for the item name and its
        // stack count.
        MyGUI.Label(guiRes.rects[7], string.Format(S._("<color={0}>获得　</color><color={1}>{2} x{3}</color>"), CommonText.strTextColors[5], CommonText.strTextColors[(int)curShowProps.iQuality], curShowProps.strName, curShowProps.iCurrStack), CommonText.str22leftStyles[0]);

    }

    public void GUIEvent(int eventType)
    {
        // No event types are handled, so clicks on the banner do nothing.
        if (eventType == 0)
        {
           
        }
    }
    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }


    /// <summary>
    /// Always 0, since this banner has no buttons.
    /// </summary>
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
}

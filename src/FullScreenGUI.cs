/*
 * Hosts two optional child IGUI panels, left and right, inside one full-screen frame that draws a
 * title and a return button. Every lifecycle call is forwarded to whichever children are non-null:
 * Init, Open, Action, Draw, SetFoucs, and Close through Free. The frame draws its own title and
 * button before the children. SetLeftIGUI and SetRightGUI swap a child by closing the old one and
 * running Init, Open and SetFoucs(true) on the new one. The id lookups return -1 or null when a
 * side is empty or its GUI data is gone.
 */
using UnityEngine;

public class FullScreenGUI : IGUI
{
    /*界面数据相关*/
    private GUIResource guiRes;
    private GuiData gdata;

    /*特殊数据及控件相关*/
    private IGUI LeftGUI;
    private IGUI RightGUI;
    /// <summary>
    /// Chooses what return does. When true, return plays a click sound and clears the flag. When
    /// false, return closes the whole frame.
    /// </summary>
    private bool isNeedBackToEandP;

    public FullScreenGUI(IGUI leftGUI, IGUI rightGUI)
    {
        LeftGUI = leftGUI;
        RightGUI = rightGUI;
    }

    public void SetGUIResourceList()
    {
        // Adds the layout created in Init to the GUI manager's resource list, so it must run after
        // Init.
        Control.guiManager.guiResources.Add(guiRes);
    }
    public void Open()
    {
        gdata.isShow = true;
        if (LeftGUI != null)
            LeftGUI.Open();
        if (RightGUI != null)
            RightGUI.Open();
    }
    public void Close()
    {
        Free();
    }
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_FullScreenGUI;
        guiRes = new GUIResource("FullScreenGUI", true, -1, -1);
        gdata.x = (int)guiRes.ox;
        gdata.y = (int)guiRes.oy;
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;

        // Children are initialized after the frame's own data and layout are set up.
        if (LeftGUI != null)
            LeftGUI.Init();
        if (RightGUI != null)
            RightGUI.Init();

        SetRelationGUI();
    }
    private void Free()
    {
        // Children are closed before the references are dropped, so their own Close runs exactly
        // once here.
        if (LeftGUI != null)
            LeftGUI.Close();
        if (RightGUI != null)
            RightGUI.Close();

        LeftGUI = null;
        RightGUI = null;
        gdata = null;
        Graphics.FreeFlyIconAndString();
    }

    public void Action()
    {
        if (LeftGUI != null)
            LeftGUI.Action();
        if (RightGUI != null)
            RightGUI.Action();
    }
    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            ShowFullWindow(gdata.id);
            GUI.EndGroup();
        }
    }
    private void ShowFullWindow(int iWindowID)
    {
        MyGUI.Label(guiRes.rects[(int)FullScreenGUIRect.TITLE], GetTtile(), CommonText.str30leftStyles[(int)TextStyle.white_30],1);
        // Both branches draw the same button. In each, returning right after the event skips
        // drawing the children in the frame where return was pressed.
        if (isNeedBackToEandP)
        {
            if (GUI.Button(guiRes.rects[(int)FullScreenGUIRect.RETURN], string.Empty, CommonStyle.returnBtnStyle))
            {
                GUIEvent((int)FullScreenGUIEvents.RETURN);
                return;
            }
        }
        else
        {
            if (GUI.Button(guiRes.rects[(int)FullScreenGUIRect.RETURN], string.Empty, CommonStyle.returnBtnStyle))
            {
                GUIEvent((int)FullScreenGUIEvents.RETURN);
                return;
            }
        }
        if (LeftGUI != null)
            LeftGUI.Draw();
        if (RightGUI != null)
            RightGUI.Draw();
    }

    /// <summary>
    /// 获取标题
    /// </summary>
    /// <returns></returns>
    private string GetTtile()
    {
        // Both switches contain only a default case, so the title is always the translated fixed
        // string.
        if (LeftGUI != null && LeftGUI.GetGUIData() != null)
        {
            switch (LeftGUI.GetGUIData().id)
            {
                default:
                    break;
            }
        }
        if (RightGUI != null && RightGUI.GetGUIData() != null)
        {
            switch (RightGUI.GetGUIData().id)
            {
                default:
                    break;
            }
        }
        return S._("标题");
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
        // Records the event type first, then drops the event unless the frame has focus, input is
        // enabled and the guide manager allows it.
        if (!gdata.isFocus || !Control.inputManager.GetState()
            || !Control.myGuideManager.CanTriggerUiEvent())
            return;

        switch (eventType)
        {
            case (int)FullScreenGUIEvents.RETURN:
                if (isNeedBackToEandP)
                {
                    Control.audioManager.PlaySound("yx_ui_dianji");
                    isNeedBackToEandP = false;
                }
                else
                {
                    Control.guiManager.CloseGUI(GUIDef.GUI_FullScreenGUI);
                }
                break;
        }
    }
    public void SetFoucs(bool ok)
    {
        // Focus is passed to both children, so they gain and lose input together with the frame.
        gdata.isFocus = ok;
        if (LeftGUI != null)
            LeftGUI.SetFoucs(ok);
        if (RightGUI != null)
            RightGUI.SetFoucs(ok);
    }
    /// <summary>
    /// Closes and drops the current left child, then initializes, opens and focuses the new one.
    /// Passing null just removes the left side.
    /// </summary>
    public void SetLeftIGUI(IGUI newGUI)
    {
        if (LeftGUI != null)
        {
            LeftGUI.Close();
            LeftGUI = null;
        }
        LeftGUI = newGUI;
        if (LeftGUI != null)
        {
            LeftGUI.Init();
            LeftGUI.Open();
            LeftGUI.SetFoucs(true);
            SetRelationGUI();
        }
    }
    public void SetRightGUI(IGUI newGUI)
    {
        if (RightGUI != null)
        {
            RightGUI.Close();
            RightGUI = null;
        }
        RightGUI = newGUI;
        if (RightGUI != null)
        {
            RightGUI.Init();
            RightGUI.Open();
            RightGUI.SetFoucs(true);
            SetRelationGUI();
        }
    }
    public IGUI GetLeftGUI()
    {
        return LeftGUI;
    }
    public IGUI GetRightGUI()
    {
        return RightGUI;
    }

    /// <summary>
    /// Returns -1 when the left side is empty or its GUI data is null.
    /// </summary>
    public int GetLeftGUIID()
    {
        if (LeftGUI != null && LeftGUI.GetGUIData() != null)
        {
            return LeftGUI.GetGUIData().id;
        }
        return -1;
    }

    public int GetRightGUIID()
    {
        if (RightGUI != null && RightGUI.GetGUIData() != null)
        {
            return RightGUI.GetGUIData().id;
        }
        return -1;
    }
    private void SetRelationGUI()
    {
        
    }
    /// <summary>
    /// The left child is checked first, so if both children share an id, the left one is returned.
    /// Returns null when neither matches.
    /// </summary>
    public IGUI GetGUIByID(int guiID)
    {
        if (LeftGUI != null && LeftGUI.GetGUIData() != null 
            && LeftGUI.GetGUIData().id == guiID)
        {
            return LeftGUI;
        }

        if (RightGUI != null && RightGUI.GetGUIData() != null 
            && RightGUI.GetGUIData().id == guiID)
        {
            return RightGUI;
        }

        return null;
    }
}

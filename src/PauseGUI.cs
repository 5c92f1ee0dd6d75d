/*
 * Full-screen pause menu with isShowBlack set, offering buttons to continue, restart or leave.
 * These route through GUIEvent codes 2, 1 and 4 to closing the menu or to the scene manager's
 * ResetFuben and ExitFuben. Close frees the layout resource, and SetGUIResourceList hands it to
 * the GUI manager's list.
 */
using System;
using UnityEngine;

public class PauseGUI : IGUI
{
    private GuiData gdata;
    private GUIResource guiRes;//控制暂停的图片大小及不变量
    public PauseGUI()
    {

    }

    public void Init() // 初始化游戏窗口
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_PauseGUI;
        gdata.isShowBlack = true;

        guiRes = new GUIResource("PauseGUI", true, -1, -1, false);//控制游戏中出现的图片
        // Covers the screen from the top-left corner, two pixels short in each direction.
        gdata.width = Screen.width - 2;
        gdata.height = Screen.height - 2;
        gdata.x = 0;
        gdata.y = 0;
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        gdata = null;
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
    }

    public void Action()
    {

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

    private void Window(int windowID)
    {
        Graphics.DrawTextureWithPixBorder(guiRes.rects[2], guiRes.images[2], 60);//暂停底图
        if (GUI.Button(guiRes.rects[3], S._("继续战斗"), CommonStyle.bigGreenSquareBtnStyle))
        {
            // Each button returns right after its event, so at most one button acts per pass, even
            // if the window was just closed.
            GUIEvent(2);
                return;
        }
             if (GUI.Button(guiRes.rects[4], S._("重新开始"),CommonStyle.orangeSquareBtnStyle))
             {
                 GUIEvent(1);
                return;
            }
        if (GUI.Button(guiRes.rects[5], S._("离开副本"),CommonStyle.orangeSquareBtnStyle))
        {
            GUIEvent(4);
                return;
        }

    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }

    public GuiData GetGUIData() { return gdata; }
    public int CurrentClickButton() { return -1; }
    public void GUIEvent(int eventType)
    {
        // The code is stored on the GUI manager before the focus and guide checks, so even an
        // ignored click updates currentEventType.
        Control.guiManager.currentEventType = eventType;
        if (!gdata.isFocus)
        {
            return;
        }
		if (!Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
        Control.audioManager.PlaySound("ui/anjian", 0, 0);
        if (eventType == 1)
        {
            Control.sceneManager.ResetFuben();
        }
        else if (eventType == 2)
        {
            Control.guiManager.CloseGUI(gdata.id);
        }
        else if (eventType == 3)
        {
            // Code 3 opens the store window with EStoreType.EGift.
            Control.guiManager.OpenGUI(new StoreGUI (EStoreType.EGift));
        }
        else if (eventType == 4)
        {
            Control.sceneManager.ExitFuben();
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public void SetGUIResourceList()
    {
        Control.guiManager.guiResources.Add(guiRes);
    }
}

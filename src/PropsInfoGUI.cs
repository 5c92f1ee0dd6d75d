/*
 * Shows a popup describing one prop: its icon over a quality-coloured background square, its name
 * and its description, all given to the constructor. Init loads the layout, picks the background
 * by quality and computes the frame rect in screen space. Action closes the popup through GUIEvent
 * when the left mouse button goes down outside that frame. Draw places everything in a group at
 * the layout origin.
 */
using UnityEngine;

#region 道具描述界面
public class PropsInfoGUI : IGUI
{
    GUIResource guiRes;
    GuiData gdata;
    IGUIEvent guiEvent;
    string strContent;
    Texture2D tex;
    string strName;
    Texture2D bgTex;

	/// <summary>
	/// quality is stored as bQuality and used in Init as an index into
	/// CommonTexture2.PropsColorBGSquare, so it must lie within that array.
	/// </summary>
	public PropsInfoGUI(Texture2D theimg,string content,string name,short quality)
    {
        strContent = content;
        tex = theimg;
        strName = name;
        bQuality = quality;
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_PropsInfoGUI;

        guiRes = new GUIResource("PropsInfoGUI");
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        // outRect is the frame rect shifted by the panel origin. That puts it in the same space as
        // ScaledScreenMousePosition, so Action can hit-test it directly.
        outRect = guiRes.rects[2];
        outRect.x += gdata.x;
        outRect.y += gdata.y;
        bgTex = CommonTexture2.PropsColorBGSquare[bQuality];
    }

    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        gdata = null;
        guiEvent = null;
    }

    public void Action()
    {
        if (gdata != null && gdata.isFocus)
        {
            if (Control.inputManager.GetMouseButtonDown(0))
            {
                Vector2 mousePos = Control.inputManager.ScaledScreenMousePosition;
                // A click inside the frame is ignored; any click outside dismisses the popup.
                if (!outRect.Contains(mousePos))
                {
                    GUIEvent(0);
                }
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

    private void Window(int windowID)
    {
        Graphics.DrawTextureWithPixBorder(guiRes.rects[2],guiRes.images[2],60);
        // The quality background is drawn first so the icon drawn into the same rect sits on top
        // of it.
        GUI.DrawTexture(guiRes.rects[28], bgTex);
        GUI.DrawTexture(guiRes.rects[28], tex);
        GUI.Label(guiRes.rects[22], strName, CommonText.str18leftStyles[16]);
        GUI.Label(guiRes.rects[89], strContent, CommonText.str18uppercenterStyles[16]);

        Graphics.DrawTextureWithPixBorder(guiRes.rects[32],guiRes.images[32],20);
    }


    public void SetGUIEvent(IGUIEvent events)
    {
        guiEvent = events;
    }

    public void GUIEvent(int eventType)
    {
        // Only event 0, close, is handled. The focus, input-state and guide checks run before it.
        if (!gdata.isFocus || !Control.inputManager.GetState())
        {
            return;
        }

        //新手向导过程中无法触发的事件产生
        if (!Control.myGuideManager.CanTriggerUiEvent(false))
        {
            return;
        }

        if (eventType < 101)
        {
            Control.audioManager.PlaySound("ui/anjian");
        }
        if (eventType == 0)
        {
            Control.guiManager.CloseGUI(gdata.id);
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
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
    public void SetGUIResourceList()
    {
        Control.guiManager.guiResources.Add(guiRes);
    }
    #region 私有字段
	short bQuality;
    Rect outRect;//位置和大小都是最终在屏幕上显示的大小和位置
    #endregion
}

#endregion

/*
 * Shows a full-screen panel listing ways to raise combat power. Five image buttons open the
 * weapon, cloth or head fashion screen, the skill screen or the pet screen, then close this panel.
 * A last button enters the Scene passed to the constructor. Init takes the panel size from the
 * screen and its origin from the layout, and builds a button style whose only content is a
 * pressed-state background. Clicking outside the frame rect, or event 0, closes the panel.
 */
using UnityEngine;

public class RaiseForceGUI : IGUI
{
    #region 私有字段
    private GuiData gdata;
    private GUIResource guiRes;
    private GUIStyle bottomBtnStyle;
    private Rect outRect;//位置和大小都是最终在屏幕上显示的大小和位置
    private Scene clickScene;    //当前点击的Scene对象

    #endregion

    #region 构造函数
	
	/// <summary>
	/// 战斗力提升界面（UI层以各种方式展现如何提升角色的战力）
	/// </summary>
    public RaiseForceGUI(Scene scene = null)
    {
        clickScene = scene;
    }
    #endregion


    #region 接口实现
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_RaiseForceGUI;

        guiRes = new GUIResource("RaiseForceGUI",true,-1,-1);
        // Width and height come from the screen size, two pixels short in each direction, not from
        // the layout.
        gdata.width = Screen.width - 2;
        gdata.height = Screen.height - 2;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        // The frame rect is shifted by the panel origin so Action can compare it with the scaled
        // screen mouse position.
        outRect = guiRes.rects[3];
        outRect.x += gdata.x;
        outRect.y += gdata.y;
        // A new GUIStyle with only active.background set. The buttons draw nothing at rest and
        // show image 32 only while pressed, over the texture drawn just before each one.
        bottomBtnStyle = new GUIStyle();
        bottomBtnStyle.active.background = guiRes.images[32];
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
        if (gdata != null && gdata.isFocus)
        {
            if (Control.inputManager.GetMouseButtonDown(0))
            {
                Vector2 mousePos = Control.inputManager.ScaledScreenMousePosition;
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
        Graphics.DrawTextureWithPixBorder(guiRes.rects[3],guiRes.images[3],60);
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        GUI.Label(guiRes.rects[20], S._("您可以通过以下方式提升战斗力："),CommonText.str20middleStyles[16]);
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);

        // Each entry draws its image and then an empty button over the same rect, so the image
        // itself acts as the clickable area.
        GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);
        if (GUI.Button(guiRes.rects[5], string.Empty,bottomBtnStyle))
        {
            GUIEvent(1);
        }

        GUI.DrawTexture(guiRes.rects[6], guiRes.images[6]);
        if (GUI.Button(guiRes.rects[6], string.Empty, bottomBtnStyle))
        {
            GUIEvent(2);
        }

        GUI.DrawTexture(guiRes.rects[7], guiRes.images[7]);
        if (GUI.Button(guiRes.rects[7], string.Empty, bottomBtnStyle))
        {
            GUIEvent(3);
        }

        GUI.DrawTexture(guiRes.rects[8], guiRes.images[8]);
        if (GUI.Button(guiRes.rects[8], string.Empty, bottomBtnStyle))
        {
            GUIEvent(4);
        }

        GUI.DrawTexture(guiRes.rects[9], guiRes.images[9]);
        if (GUI.Button(guiRes.rects[9], string.Empty, bottomBtnStyle))
        {
            GUIEvent(5);
        }
         
        if (MyGUI.Button(guiRes.rects[10], S._("强 行 闯 关"), CommonStyle.orangeSquareBtnStyle))
        {
            GUIEvent(6);
        }
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }
    public GuiData GetGUIData()
    {
        return gdata;
    }

    public int CurrentClickButton()
    {
        return -1;
    }

    public void GUIEvent(int eventType)
    {
        // currentEventType is recorded before the focus and guide checks, so it is updated even
        // when the event is then ignored.
        Control.guiManager.currentEventType = eventType;
        if (!gdata.isFocus)
        {
            return;
        }

        //新手向导过程中无法触发的事件产生
        if (!Control.myGuideManager.CanTriggerUiEvent(false))
        {
            return;
        }
        // The click sound plays for every event id here, with no below-101 test.
        Control.audioManager.PlaySound("ui/anjian");
        switch (eventType)
        {
            case 0:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            // Cases 1 to 5 open the target screen first and then close this one.
            case 1:
                Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EWeapon,false));
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case 2:
                Control.guiManager.OpenGUI(new FashionGUI(EFashionType.ECloth,false));
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case 3:
                Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EHead,false));
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case 4:
                Control.guiManager.OpenGUI(new SkillGUI());
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case 5:
                Control.guiManager.OpenGUI(new PetGUI(false));
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case 6:
                // Entering the scene does not close this panel here.
                if (clickScene != null)
                {
                    Control.sceneManager.LoginScene(clickScene);
                }
                break;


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
    #endregion
}

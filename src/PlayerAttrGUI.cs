/*
 * Shows the player's attribute panel: score, level, an experience bar with a current/needed
 * caption, and nine combat stats read from PlayerManager.player on every Draw. Init builds the
 * GuiData from the GUIResource layout and computes the bar once, and ResetExpShow recomputes it,
 * so the bar and caption change only when one of those runs. Draw wraps Window in a group at the
 * panel origin. The close and quick-level buttons go through GUIEvent, which checks focus, input
 * state and the guide manager before acting. Close frees the resource and drops gdata, after which
 * Draw and Action do nothing.
 */
using UnityEngine;

#region 角色属性界面
public class PlayerAttrGUI : IGUI
{
    GUIResource guiRes;
    GuiData gdata;


    public PlayerAttrGUI()
    {
    }

	/// <summary>
	/// Prop id passed to PropsManager.GetPropOrigion when the quick-level button looks up where
	/// experience items come from.
	/// </summary>
	private const int PROPS_EXP = 3;
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_PlayerAttrGUI;

        guiRes = new GUIResource("PlayerAttrGUI");
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        strExp = string.Format("{0}/{1}", PlayerManager.player.CurExperience, PlayerManager.player.UpdateExperience);
        // The bar is a copy of layout rect 11 with its width scaled by the experience fraction.
        // For example, 300/1200 on a 400-wide rect gives 100. A requirement of zero gives a zero
        // width instead of dividing by zero.
        expRect = guiRes.rects[11];
        if (PlayerManager.player.UpdateExperience != 0)
        {
            expRect.width *= (float)PlayerManager.player.CurExperience / PlayerManager.player.UpdateExperience;
        }
        else
            expRect.width = 0;
        // An UpdateExperience of -1 means there is no further level. The caption is cleared and
        // the bar drawn at full width, replacing the scaled value computed just above.
        if (PlayerManager.player.UpdateExperience == -1)
        {
            strExp = string.Empty;
            expRect.width = guiRes.rects[11].width;
        }
    }

    /// <summary>
    /// Recomputes the cached bar width and caption with the same rules as Init. Window only reads
    /// strExp and expRect, so the shown experience stays stale until this is called.
    /// </summary>
    public void ResetExpShow()
    {
        expRect = guiRes.rects[11];
        if (PlayerManager.player.UpdateExperience != 0)
        {
            expRect.width *= (float)PlayerManager.player.CurExperience / PlayerManager.player.UpdateExperience;
        }
        else
            expRect.width = 0;
        strExp = string.Format("{0}/{1}", PlayerManager.player.CurExperience, PlayerManager.player.UpdateExperience);
        if (PlayerManager.player.UpdateExperience == -1)
        {
            strExp = string.Empty;
            expRect.width = guiRes.rects[11].width;
        }
    }
    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        // After this, Draw and Action become no-ops because both test gdata for null.
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        gdata = null;
    }

    public void Action()
    {
        if (gdata != null && gdata.isFocus)
        { }
    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            // Coordinates used inside Window are relative to the panel origin (gdata.x, gdata.y)
            // because of this group.
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            Window(gdata.id);
			GUI.EndGroup();	
        }
    }

    private void Window(int windowID)
    {
        Graphics.DrawTextureWithPixBorder(guiRes.rects[2], guiRes.images[2], 60);
        Graphics.DrawTextureWithPixBorder(guiRes.rects[47], guiRes.images[47], 20);
        GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);

        GUI.DrawTexture(guiRes.rects[7], guiRes.images[7]);
        GUI.DrawTexture(guiRes.rects[54], guiRes.images[54]);
        MyGUI.Label(guiRes.rects[8], PlayerManager.TotalScore.ToString(), CommonText.str20leftStyles[0], 2.0f);
        GUI.Label(guiRes.rects[9], string.Format("Lv.{0}", PlayerManager.player.Level), CommonText.str20leftStyles[0]);
        GUI.DrawTexture(guiRes.rects[10], guiRes.images[10]);

        // Clipping to expRect shows only the filled part. The texture is drawn at the full size of
        // rect 11, but the group cuts it off at expRect.width.
        GUI.BeginGroup(expRect);
        GUI.DrawTexture(new Rect(0, 0, guiRes.rects[11].width, guiRes.rects[11].height), guiRes.images[11]);
        GUI.EndGroup();
	
        GUI.Label(guiRes.rects[12], strExp, CommonText.str16middleStyles[0]);
        // At max level (UpdateExperience -1) the button is drawn in a gray style and its result is
        // ignored, so clicking it does nothing.
        if (PlayerManager.player.UpdateExperience == -1)
        {
            GUI.Button(guiRes.rects[13], S._("已满级"), CommonStyle.bigGrayBtnStyle);
        }
        else
        {
            if (GUI.Button(guiRes.rects[13], S._("快速升级"), CommonStyle.blueSquareBtnStyle))
            {
                GUIEvent(1);
            }
        }
        if (GUI.Button(guiRes.rects[76], string.Empty, CommonStyle.closeBtnStyle))
        {
            // Returning right after the close event stops the rest of the panel from being drawn
            // in the frame the panel is being closed.
            GUIEvent(0);
			return;
        }
        Graphics.DrawTextureWithPixBorder(guiRes.rects[48], guiRes.images[47], 20);

        GUI.Label(guiRes.rects[15], S._("攻击："), CommonText.str20rightStyles[16]);
        GUI.Label(guiRes.rects[16], S._("生命："), CommonText.str20rightStyles[16]);
        GUI.Label(guiRes.rects[17], S._("防御："), CommonText.str20rightStyles[16]);
        GUI.Label(guiRes.rects[18], S._("暴击率："), CommonText.str20rightStyles[16]);
        GUI.Label(guiRes.rects[19], S._("移动速度："), CommonText.str20rightStyles[16]);
        GUI.Label(guiRes.rects[20], S._("闪避："), CommonText.str20rightStyles[16]);
        GUI.Label(guiRes.rects[21], S._("生命恢复："), CommonText.str20rightStyles[16]);
        GUI.Label(guiRes.rects[22], S._("技能冷却减："), CommonText.str20rightStyles[16]);
        GUI.Label(guiRes.rects[23], S._("技能无冷却率："), CommonText.str20rightStyles[16]);

        GUI.DrawTexture(guiRes.rects[6], guiRes.images[6]);
        GUI.DrawTexture(guiRes.rects[24], guiRes.images[6]);
        GUI.DrawTexture(guiRes.rects[25], guiRes.images[6]);
        GUI.DrawTexture(guiRes.rects[26], guiRes.images[6]);
        GUI.DrawTexture(guiRes.rects[27], guiRes.images[6]);
        GUI.DrawTexture(guiRes.rects[28], guiRes.images[6]);
        GUI.DrawTexture(guiRes.rects[29], guiRes.images[6]);
        GUI.DrawTexture(guiRes.rects[30], guiRes.images[6]);
        GUI.DrawTexture(guiRes.rects[31], guiRes.images[6]);


        GUI.Label(guiRes.rects[32], PlayerManager.player.Attack.ToString(), CommonText.str18middleStyles[0]);
        GUI.Label(guiRes.rects[33], PlayerManager.player.MaxHP.ToString(), CommonText.str18middleStyles[0]);
        // These stats are stored scaled. Each is multiplied by 0.1 and shown as a whole
        // percentage, so 150 shows as 15%. Move speed below is multiplied by 0.001 and shown with
        // one decimal, so 3500 shows as 3.5.
        GUI.Label(guiRes.rects[34], string.Format("{0:f0}%", PlayerManager.player.Defense*0.1f), CommonText.str18middleStyles[0]);
        GUI.Label(guiRes.rects[35], string.Format("{0:f0}%", PlayerManager.player.iCrit * 0.1f), CommonText.str18middleStyles[0]);
        GUI.Label(guiRes.rects[36], string.Format("{0:f1}", PlayerManager.player.fMoveSpeed*0.001f), CommonText.str18middleStyles[0]);
        GUI.Label(guiRes.rects[37], string.Format("{0:f0}%", PlayerManager.player.iDodge * 0.1f), CommonText.str18middleStyles[0]);
        GUI.Label(guiRes.rects[38], string.Format("{0:f0}%", PlayerManager.player.RecoveryHP*0.1f), CommonText.str18middleStyles[0]);
        GUI.Label(guiRes.rects[39], string.Format("{0:f0}%", PlayerManager.player.fReduceSkillCold*0.1f), CommonText.str18middleStyles[0]);
        GUI.Label(guiRes.rects[40], string.Format("{0:f0}%", PlayerManager.player.fZeroSkillCold*0.1f), CommonText.str18middleStyles[0]);
   }
    private string strExp;
    private Rect expRect;

    public void GUIEvent(int eventType)
    {

        // Nothing happens unless the panel has focus, the input manager reports a usable state and
        // the guide manager allows UI events. The click sound then plays for ids below 101.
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
        else if (eventType == 1)
        {
            Origion[] origions = PropsManager.GetPropOrigion(PROPS_EXP);
            // When no sources are returned, a two-second tip is opened instead of the sources
            // window.
            if (origions != null)
            {
                Control.guiManager.OpenGUI(new OrigionGUI(origions));
            }
            else
            {
                Control.guiManager.OpenGUI(new TipsInfoGUI(2.0f, S._("经验获取途径不明"), false, null));

            }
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
        // Adds this panel's layout resource to the GUI manager's list.
        Control.guiManager.guiResources.Add(guiRes);
    }
}

#endregion

/*
 * Shows the result of one treasure dig: a short frame animation, then the won item, with a
 * highlight shader for quality 2 or higher, plus buttons to dig once or ten times more. The
 * constructor or ResetGoods picks the item and prepares the highlight material. Init builds the
 * layout and loads the item icon, Action moves the animation and shader forward, and Window draws
 * everything. Close frees the layout, calls LoadIcon(true) on the item and destroys the material.
 * Button clicks go through GUIEvent to DigManager.
 */
using UnityEngine;

/// <summary>
/// 挖宝奖励界面
/// </summary>
public class OneDigAwardGUI : IGUI
{
    #region 挖宝奖励

    private GUIResource guiRes = null;
    private GuiData gdata = null;

    private Goods toGetGoods;

    /// <summary>
    /// Stays false until the dig animation has played once; until then the item is hidden and the
    /// dig buttons are gray.
    /// </summary>
    private bool finishShow = false;                            //是否完成动画显示

    /// <summary>
    /// Quality 2 or higher gets the shader highlight and plays the animation at half speed.
    /// </summary>
    private bool isHighQualityProp = false;                     //是否是高品质道具
    private Material digMaterials;

    #endregion

    public OneDigAwardGUI(Goods good)
    {
        toGetGoods = good;
        // Set here because the highlight material built next, and again in ResetGoods, uses this
        // color.
        color = new Color(219f/255f,212f/255f,7f/255f, 1f);
        if (toGetGoods != null)
        {
            isHighQualityProp = toGetGoods.bQuality >= 2;
            if (isHighQualityProp)
            {
                // The material is created and the high-quality sound plays in the constructor,
                // before Init.
                digMaterials = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
                digMaterials.SetFloat("_LightWidth", 0.5f);
                digMaterials.SetFloat("_LightPower", 1.5f);
                digMaterials.SetFloat("_LightAngel", -30.2f);
                digMaterials.SetColor("_LightColor", color);
                Control.audioManager.PlaySound("ui/wabao_huode_gaopin", 0, 0);
            }
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;

        gdata.id = GUIDef.GUI_OneDigAwardGUI;

        guiRes = new GUIResource("OneDigAwardGUI", true, 0, 0);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;

        if (toGetGoods != null)
        {
            // Loads the icon and calls HandleGetGoods with a null cost array passed by ref.
            toGetGoods.LoadIcon(false);
            Props[] costProp = null;
            toGetGoods.HandleGetGoods(ref costProp);
        }
    }

    /// <summary>
    /// 界面打开
    /// </summary>
    public void Open()
    {
        gdata.isShow = true;
    }

    /// <summary>
    /// 界面关闭
    /// </summary>
    public void Close()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }

        gdata = null;

        if (toGetGoods != null)
        {
            toGetGoods.LoadIcon(true);
        }

        if (digMaterials != null)
        {
            // DestroyImmediate releases the material that was created at runtime in the
            // constructor or ResetGoods.
            Object.DestroyImmediate(digMaterials);
        }

        
    }

    /// <summary>
    /// Animation position in frames; 5 frames at 10 per second (normal) or 5 per second (high
    /// quality) take 0.5 or 1 second.
    /// </summary>
    float fShowInter = 0f;
    int iShowIndex = 0;
    const float DIG_SPEED = 5f;
    const int DIG_TEX_COUNT = 5;
    Color color;
    public void Action()
    {
        if (gdata != null && gdata.isFocus)
        {
            if (!finishShow)
            {
                // Normal quality moves 10 frames per second, so after 0.32 seconds fShowInter is
                // 3.2 and frame 3 shows. Once it reaches 5, finishShow latches and the index wraps
                // to 0.
                fShowInter += Time.deltaTime * (DIG_SPEED * (isHighQualityProp ? 1 : 2));
                iShowIndex = (int)fShowInter % DIG_TEX_COUNT;
                if ((int)fShowInter >= DIG_TEX_COUNT)
                {
                    finishShow = true;
                }
            }
            if (digMaterials != null)
            {
                // The light position keeps moving with time, so the highlight sweeps across the
                // icon even after the animation ends.
                digMaterials.SetFloat("_LightPos",Time.time * 0.5f);
            }
        }
    }

    /// <summary>
    /// 绘制
    /// </summary>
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
    /// 绘制窗口内容
    /// </summary>
    /// <param name="windowID"></param>
    private void Window(int windowID)
    {
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        GUI.DrawTexture(guiRes.rects[17], guiRes.images[17]);

        if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent(0);
        }

        GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        // The animation frame is drawn in every state; item details are drawn on top only after
        // finishShow.
        GUI.DrawTexture(guiRes.rects[6], CommonTexture2.DigShowTexs[iShowIndex]);
        if (toGetGoods != null)
        {
			if(finishShow)
            {
                // The background square is indexed by the item's quality.
                GUI.DrawTexture(guiRes.rects[5], CommonTexture2.PropsColorBGSquare[toGetGoods.bQuality]);
                // The highlight path draws through Graphics.DrawTexture with the material;
                // otherwise the plain icon is drawn.
                if (digMaterials == null || !isHighQualityProp)
				    GUI.DrawTexture(guiRes.rects[5], toGetGoods.icon);
                else
				    Graphics.DrawTexture(guiRes.rects[5], toGetGoods.icon, digMaterials);
                GUI.DrawTexture(guiRes.rects[84], guiRes.images[84]);
			    GUI.Label(guiRes.rects[37], toGetGoods.strName, CommonText.str16middleStyles[0]);
			    GUI.Label(guiRes.rects[21], toGetGoods.NeedCount.ToString(), CommonText.str16middleStyles[0]);
            }
        }

        if (finishShow)
        {
            // Once the free single-dig allowance is used up (iOneDigTime has reached
            // iFreeOneDigTime), the button shows images[13] and the price; before that it reads
            // free.
            if (DigManager.iOneDigTime >= DigManager.iFreeOneDigTime)
            {
                if (GUI.Button(guiRes.rects[11], string.Empty, CommonStyle.orangeSquareBtnStyle))
                {
                    GUIEvent(1);
                }
                GUI.DrawTexture(guiRes.rects[13], guiRes.images[13]);
				GUI.Label(guiRes.rects[15], DigManager.iOneDigPrice.ToString(), CommonText.str30rightStyles[0]);
            }
            else
            {
                if (GUI.Button(guiRes.rects[11], S._("免费"), CommonStyle.orangeSquareBtnStyle))
                {
                    GUIEvent(1);
                }
            }

            if (DigManager.iTenDigTime >= DigManager.iFreeTenDigTime)
            {
                if (GUI.Button(guiRes.rects[12], string.Empty, CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(2);
                }
                GUI.DrawTexture(guiRes.rects[14], guiRes.images[13]);
				GUI.Label(guiRes.rects[16], DigManager.iTenDigPrice.ToString(), CommonText.str30rightStyles[0]);
				GUI.DrawTexture(guiRes.rects[18], guiRes.images[18]);
            }
            else
            {
                if (GUI.Button(guiRes.rects[12], S._("免费"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(2);
                }
            }
        }
        else
        { 
          // During the animation both buttons are drawn gray with their prices, and their clicks
          // are not handled.
          GUI.Button(guiRes.rects[11], string.Empty, CommonStyle.bigGrayBtnStyle);
                GUI.DrawTexture(guiRes.rects[13], guiRes.images[13]);
				GUI.Label(guiRes.rects[15], DigManager.iOneDigPrice.ToString(), CommonText.str30rightStyles[0]);
                GUI.Button(guiRes.rects[12], string.Empty, CommonStyle.bigGrayBtnStyle);
                GUI.DrawTexture(guiRes.rects[14], guiRes.images[13]);
				GUI.Label(guiRes.rects[16], DigManager.iTenDigPrice.ToString(), CommonText.str30rightStyles[0]);
				GUI.DrawTexture(guiRes.rects[18], guiRes.images[18]);
        }

        GUI.Label(guiRes.rects[19], S._("挖宝一次"), CommonText.str24middleStyles[0]);
        GUI.Label(guiRes.rects[20], S._("挖宝十次"), CommonText.str24middleStyles[0]);
    }

    /// <summary>
    /// gui 事件触发
    /// </summary>
    /// <param name="eventType"></param>           
    public void GUIEvent(int eventType)
    {
        if (!gdata.isFocus || !Control.inputManager.GetState())
            return;

        if (!Control.myGuideManager.CanTriggerUiEvent())
            return;

        // Only types below 101 play the click sound, which covers all three handled types.
        if (eventType < 101)
            Control.audioManager.PlaySound("ui/anjian", 0f, 0f);

        switch (eventType)
        {
            case 0:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            // A single dig leaves this window open, while ten digs close it.
            case 1:
                DigManager.OneDig();
                break;
            case 2:
                DigManager.TenDig();
                Control.guiManager.CloseGUI(gdata.id);
                break;
        }
    }

    /// <summary>
    /// 设置焦点
    /// </summary>
    /// <param name="ok"></param>
    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    /// <summary>
    /// 当前触发事件
    /// </summary>
    /// <returns></returns>
    public int CurrentClickButton()
    {
        return 0;
    }

    /// <summary>
    /// 绘制提示框
    /// </summary>
    /// <param name="targetposition"></param>
    /// <param name="showme"></param>
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }

    /// <summary>
    /// 获得GUIData
    /// </summary>
    /// <returns></returns>
    public GuiData GetGUIData()
    {
        return gdata;
    }

    public void SetGUIResourceList() 
    {
    }

    public void ResetGoods(Goods goods)
    {
        // Calls LoadIcon(true) on the previous item, then loads and processes the new one and
        // restarts the animation from frame 0.
        if (toGetGoods != null)
        {
            toGetGoods.LoadIcon(true);
        }
        toGetGoods = goods;
        toGetGoods.LoadIcon(false);
        Props[] costProp = null;
        toGetGoods.HandleGetGoods(ref costProp);

        finishShow = false;
        fShowInter = 0f;
        if (toGetGoods != null)
        {
            isHighQualityProp = toGetGoods.bQuality >= 2;
            if (isHighQualityProp)
            {
                Control.audioManager.PlaySound("ui/wabao_huode_gaopin", 0, 0);
                // The material is built only once and reused. If a later item is lower quality the
                // material is kept, but Window draws the plain icon because isHighQualityProp is
                // false.
                if (digMaterials == null)
                {
                    digMaterials = new Material(Shader.Find("TalraLia/UI Effect/HighLight"));
                    digMaterials.SetFloat("_LightWidth", 0.5f);
                    digMaterials.SetFloat("_LightPower", 1.5f);
                    digMaterials.SetColor("_LightColor", color);
                    digMaterials.SetFloat("_LightAngel", -30.2f);
                }
            }
        }
    }
}

/// <summary>
/// Shows one time-limited store offer as a popup. Init binds the popup to
/// StoreManager.CurrTimeLimitBuyStore and loads that offer's large image. Action moves a pulse
/// animation for the corner flag and the price button, and turns mouse clicks into event codes.
/// Draw renders the image, the button, the flag, the price and a close button that appears after a
/// delay. Every click goes through GUIEvent, which closes the popup, starts a purchase, or opens
/// another GUI named by the offer's consume type; after a purchase FinishBuy re-reads the current
/// offer. Close releases the resource, the GUI data and the icon, after which Action and Draw do
/// nothing.
/// </summary>
public class LimitNightGiftGUI : IGUI,IPropModify
{
    GUIResource guiRes;
    GuiData gdata;
    /// <summary>
    /// The offer being shown. When it is null, only the close button is drawn. FinishBuy replaces
    /// it when the store moves on to a different offer.
    /// </summary>
    StoreData currStoreData;


    // 点击按钮中心
    UnityEngine.Vector2 clickBgPivot;
    /// <summary>
    /// Centers of rects[8] (the price button) and rects[12] (the corner flag), set in Init. Each
    /// animation scales around its own center, so the element grows in place.
    /// </summary>
    UnityEngine.Vector2 clickFlagPivot;

    // 点击缩放时间记录
    float fFlagScaleStartTime;
    /// <summary>
    /// Start time of the current button pulse, or -1 while no pulse runs. The field starts at 0, so
    /// the first Action sees an expired pulse and sets it to -1. After that, a pulse starts only
    /// from the flag cycle.
    /// </summary>
    float fBgScaleStartTime;
    // 点击缩放比例, 持续时间
    float fClickBgScale = 1f;
    float fFlagScale = 1f;
    float fFlagScaleDuration = 0.5f;
    float fClickScaleDuration = 0.25f;
    /// <summary>
    /// Seconds before the close button appears. It counts down only inside Action, so time spent
    /// without focus does not count.
    /// </summary>
    float fHideCloseButton = 3;

    UnityEngine.GUIStyle textStyle;
    UnityEngine.Vector2 scaleScreenMousePs;


    public LimitNightGiftGUI()
    {
    }
    public void SetGUIResourceList()
    {
        Control.guiManager.guiResources.Add(this.guiRes);
    }
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_LimitNightGiftGUI;
        guiRes = new GUIResource("SGiftGUI", true, -1, -1, false);
        gdata.x = (int)this.guiRes.ox;
        gdata.y = (int)this.guiRes.oy;
        gdata.width = this.guiRes.width;
        gdata.height = this.guiRes.height;

        this.currStoreData = StoreManager.CurrTimeLimitBuyStore;

        clickBgPivot = new UnityEngine.Vector2(this.guiRes.rects[8].x + this.guiRes.rects[8].width * 0.5f, this.guiRes.rects[8].y + this.guiRes.rects[8].height * 0.5f);
        clickFlagPivot = new UnityEngine.Vector2(this.guiRes.rects[12].x + this.guiRes.rects[12].width * 0.5f, this.guiRes.rects[12].y + this.guiRes.rects[12].height * 0.5f);

        // 初始化动画数据
        fClickBgScale = 1f;
        // The flag starts enlarged, but every branch of the first Action overwrites this with an
        // animated value.
        fFlagScale = 1.5f;

        // 初始化文字样式
        this.textStyle = new UnityEngine.GUIStyle();

        this.textStyle.font = CommonFont.commonFont;
        this.textStyle.fontSize = CommonFont.Size18;
        this.textStyle.alignment = UnityEngine.TextAnchor.MiddleCenter;
        this.textStyle.wordWrap = true;
        this.textStyle.normal.textColor = new UnityEngine.Color(111f / 255f, 85f / 255f, 70f / 255f);

        if (currStoreData != null)
        {
            // The offer is reset before drawing starts. The 670x456 image loaded here is released
            // by FreeIcon or swapped in FinishBuy.
            currStoreData.Reset();
            currStoreData.bitTexPhoto = Resource.GetIcon(currStoreData.strBigIcon, 670, 456);
        }
    }

    void FreeIcon()
    {
        if (this.currStoreData != null)
        {
            Resource.FreeIcon(this.currStoreData.strBigIcon);
        }
    }

    void Free()
    {
        if (this.guiRes != null)
        {
            guiRes.Free();
            this.guiRes = null;
        }
        // Nulling gdata is what makes Action and Draw return early once the popup is closed.
        this.gdata = null;

        FreeIcon();
    }
    public void Open()
    {
        gdata.isShow = true;

        System.Collections.Generic.Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
        dic["Open"] = S._("主界面");
        Statistics.OnEvent("限时购买", dic);
    }

    public void Close()
    {
        Free();
    }

    public void Action()
    {
        // Only the focused instance animates and reads input. This check also covers a closed
        // popup, whose gdata is null.
        if (this.gdata == null || gdata.isFocus == false)
        {
            return;
        }

        // 按钮动画逻辑
        {
            // The flag cycle lasts fFlagScaleDuration (0.5 s). The first half shrinks the flag
            // from 1.1 to 1 and the second half grows it back to 1.1. Example at 0.3 s: 0.3 / 0.25
            // - 1 = 0.2, so the scale is Lerp(1, 1.1, 0.2) = 1.02.
            float deltaTime = UnityEngine.Time.time - this.fFlagScaleStartTime;

            if (deltaTime <= this.fFlagScaleDuration)
            {
                if (deltaTime < (this.fFlagScaleDuration * 0.5f))
                {
                    this.fFlagScale = UnityEngine.Mathf.Lerp(1.1f, 1f, deltaTime / (this.fFlagScaleDuration * 0.5f));
                }
                else if (this.fBgScaleStartTime == -1)
                {
                    // The first frame of the second half starts a button pulse if none is running,
                    // so each flag cycle triggers at most one pulse.
                    this.fBgScaleStartTime = UnityEngine.Time.time;

                    this.fFlagScale = UnityEngine.Mathf.Lerp(1f, 1.1f, deltaTime / (this.fFlagScaleDuration * 0.5f) - 1f);
                }
                else
                {
                    this.fFlagScale = UnityEngine.Mathf.Lerp(1f, 1.1f, deltaTime / (this.fFlagScaleDuration * 0.5f) - 1f);
                }
            }
	        else
	        {
                // Past the end of the cycle, the scale snaps back to 1.1 and the cycle restarts
                // from now.
                this.fFlagScale = 1.1f;
                this.fFlagScaleStartTime = UnityEngine.Time.time;
	        }

            {
                float deltaTime1 = UnityEngine.Time.time - this.fBgScaleStartTime;

                // The button pulse lasts fClickScaleDuration (0.25 s) and has the same shape as
                // the flag: 1.1 down to 1 over 0.125 s, then back up to 1.1. When it ends, the
                // start time returns to -1 and fClickBgScale keeps its last value until the next
                // pulse.
                if (this.fBgScaleStartTime != -1)
	            {
                    if (deltaTime1 <= this.fClickScaleDuration)
		            {
                        if (deltaTime1 < (this.fClickScaleDuration * 0.5f))
                        {
                            this.fClickBgScale = UnityEngine.Mathf.Lerp(1.1f, 1f, deltaTime1 / (this.fClickScaleDuration * 0.5f));
                        }
                        else
                        {
                            this.fClickBgScale = UnityEngine.Mathf.Lerp(1f, 1.1f, deltaTime1 / (this.fClickScaleDuration * 0.5f) - 1);
                        }
		            }
			        else
			        {
                        this.fBgScaleStartTime = -1f;
                    }
	            }
            }
        }

        // 隐藏倒计时
        if (this.fHideCloseButton > 0f)
        {
            this.fHideCloseButton -= UnityEngine.Time.deltaTime;
        }

        scaleScreenMousePs = Control.inputManager.ScaledScreenMousePosition;
        if (Control.inputManager.GetMouseButtonDown(0))
        {
            // Only mouse-downs inside the offer image rects[6] are handled here.
            if (guiRes.rects[6].Contains(scaleScreenMousePs) == false)
            {
                return;
            }
            // 点击关闭按钮
            if (guiRes.rects[87].Contains(scaleScreenMousePs))
            {
                // The close rectangle is hit-tested here whether or not the countdown has revealed
                // the close button yet.
                GUIEvent(0);
            }
            else if (this.guiRes.rects[8].Contains(scaleScreenMousePs) == false)
            {
                // Any other click on the image outside the price button starts a purchase (event
                // 2), whatever the consume type. Clicks on the button itself are left to the
                // button in MainWindow.
                GUIEvent(2);
            }
        }
    }

    public void Draw()
    {
        if (this.gdata == null || gdata.isShow == false)
        {
            return;
        }

        // The group moves the origin to the popup's position, so every resource rect below is
        // relative to it.
        UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(gdata.x, gdata.y, gdata.width, gdata.height));

        MainWindow(gdata.id);

        UnityEngine.GUI.EndGroup();
    }


    void MainWindow(int windowID)
    {
        if (currStoreData != null)
        {
            // 绘制商品图片
            UnityEngine.GUI.DrawTexture(this.guiRes.rects[6], this.currStoreData.bitTexPhoto);

            // 绘制价格按钮
            UnityEngine.Matrix4x4 guiMatrix = UnityEngine.GUI.matrix;
            // The price button is drawn under a scale about its own center, taken from
            // fClickBgScale.
            UnityEngine.GUIUtility.ScaleAroundPivot(new UnityEngine.Vector2(this.fClickBgScale, this.fClickBgScale), this.clickBgPivot);
            // Consume types below 10 are claimed in place (event 2). Other values open the GUI
            // whose id is the consume type (event 3).
            if ((int)currStoreData.ConsumeType < 10)
            {
                if (MyGUI.Button(this.guiRes.rects[8], S._("领    取"), CommonStyle.bigGreenSquareBtnStyle))
                {
                    GUIEvent(2);
                    return;
                }
            }
            else if (MyGUI.Button(this.guiRes.rects[8], S._("前往获取"), CommonStyle.bigGreenSquareBtnStyle))
            {
                GUIEvent(3);
                return;
            }
            // Restoring the saved matrix stops the flag's scale from stacking on top of the
            // button's scale.
            UnityEngine.GUI.matrix = guiMatrix;

            // 绘制角标
            UnityEngine.GUIUtility.ScaleAroundPivot(new UnityEngine.Vector2(fFlagScale, fFlagScale), this.clickFlagPivot);
            UnityEngine.GUI.DrawTexture(this.guiRes.rects[12], this.guiRes.images[12]);
            UnityEngine.GUI.matrix = guiMatrix;

            // 绘制售价文字
            this.textStyle.fontSize = CommonFont.Size18;
            UnityEngine.GUI.Label(this.guiRes.rects[10], string.Format(S._("资费:{0}"), currStoreData.strFinalPrice), this.textStyle);
        }

        // 关闭按钮倒计时
        if (this.fHideCloseButton <= 0)
        {
            this.textStyle.fontSize = CommonFont.Size30;
            // The close button is shown only once fHideCloseButton reaches zero. Until then, the
            // popup closes only through the rects[87] hit test in Action.
            if (UnityEngine.GUI.Button(this.guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
            {
                GUIEvent(0);
            }
        }
    }

    public int CurrentClickButton()
    {
        return 0;
    }

    public void DrawHintBox(UnityEngine.Rect targetposition, bool showme, HintType type)
    {

    }

    public GuiData GetGUIData()
    {
        return this.gdata;
    }

    public void GUIEvent(int eventType)
    {
        // The event type is recorded on the manager before any of the gates below, so it is set
        // even when the event is then dropped.
        Control.guiManager.currentGUIEventType = eventType;
        if (this.gdata.isFocus == false || Control.inputManager.GetState() == false)
        {
            return;
        }
        // 判断能否触发UI事件
        if (Control.myGuideManager.CanTriggerUiEvent(false) == false)
        {
            return;
        }

        // 关闭其它UI
        Control.guiManager.CloseGUI(GUIDef.GUI_TipsInfoGUI);

        // 播放按钮音效
        Control.audioManager.PlaySound("ui/anjian", 0f, 0f);

        switch (eventType)
        {
            // 关闭
            case 0:
                Control.guiManager.CloseGUI(this.gdata.id);
                break;

            // 立即领取
            case 2:
                if (currStoreData != null)
                {
                    // The purchase reports back through FinishBuy and is tagged with this GUI's
                    // name.
                    currStoreData.DoBuy(GUIDef.GetGuiNameById(this.gdata.id), FinishBuy);
                }
                break;

            // 前往
            case 3:
                if (currStoreData != null)
                {
                    // The consume type doubles as the id of the GUI to open, cast to byte.
                    Control.guiManager.OpenGUIById((byte)currStoreData.ConsumeType, null, S._("礼包界面"));
                }
                break;
        }
        return;
    }

    void FinishBuy(StoreData store)
    {
        // The old id and icon name are saved before the store is re-read, because currStoreData is
        // overwritten next. The store argument is not used.
        int iOldGuid = currStoreData.iGuid;
        string strOldBigIcon = currStoreData.strBigIcon;

        // 检查最新的限购
        this.currStoreData = StoreManager.CurrTimeLimitBuyStore;
        if (currStoreData == null)
        {
            // No offer is left, so the popup closes itself.
            Control.guiManager.CloseGUI(gdata.id);
            return;
        }

        if (currStoreData.iGuid == iOldGuid)
        {
            // This is the same offer as before, so the loaded image stays in use.
            return;
        }

        // A new offer has appeared: release the old image, load the new one at the same 670x456
        // size, then call Check on it.
        Resource.FreeIcon(strOldBigIcon);
        currStoreData.bitTexPhoto = Resource.GetIcon(currStoreData.strBigIcon, 670, 456);
        currStoreData.Check();
        return;
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public void PropModifyEvent()
    {
        if (currStoreData != null)
        {
            // A property change resets the shown offer, as Init does.
            currStoreData.Reset();
        }
    }
}

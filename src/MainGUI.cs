/// <summary>
/// Runs the main menu screen. It draws a full-screen background, a column of promotional buttons on
/// the left, feature buttons on the right and bottom, a fight button, flashing badges and a 3D view
/// of the player's model. Init builds the styles, the model view and the shared badge tables, and
/// starts a 30-minute countdown for the time-limited offer. Action animates the button pulses, the
/// logo shine and that countdown. Draw lays out the buttons each frame and passes clicks to
/// GUIEvent, which opens the matching GUI. Badge positions and states are static and built once, so
/// ModifySystemState acts across instances after the first Init.
/// </summary>
public class MainGUI : IGUI, IPropModify
{
    /// <summary>
    /// Length of the time-limited offer countdown in seconds (30 minutes).
    /// </summary>
    const float LIMIT_BUY_TIME = 30 * 60;
    GUIResource guiRes;
    GuiData gdata;
    ModelView modelView;

    UnityEngine.GUIStyle leftBtnStyle;
    UnityEngine.GUIStyle rightBtnStyle;
    UnityEngine.GUIStyle bottomBtnStyle;
    UnityEngine.GUIStyle fightBtnStyle;

    UnityEngine.Vector2 scale;

    // 功能按钮状态
    private static System.Collections.Generic.Dictionary<int, bool> systemState = new System.Collections.Generic.Dictionary<int, bool>();

    // 功能按钮坐标
    private static System.Collections.Generic.Dictionary<int, UnityEngine.Rect> systemRect = new System.Collections.Generic.Dictionary<int, UnityEngine.Rect>();

    // 3D模型动画播放
    public static UnityEngine.GameObject player;

    /// <summary>
    /// The four left-column slots. Window fills them in order each frame, so a button's position
    /// depends on which earlier buttons are shown.
    /// </summary>
    UnityEngine.Rect[] leftRect;
    int leftRectIndex;

    /// <summary>
    /// Shared highlight material for the logo button in the left column. The first Init creates it,
    /// and Action animates it.
    /// </summary>
    static UnityEngine.Material logoEffectMat;

    UnityEngine.Vector2 limitBuyPivot;
    /// <summary>
    /// Only y is animated, so the offer button stretches vertically about limitBuyPivot.
    /// </summary>
    UnityEngine.Vector2 limitBuyScale;

    /// <summary>
    /// Reference time fixed when the class is first initialized. Every instance derives its
    /// countdown from it, so the timer stays in step when the screen is reopened.
    /// </summary>
    static float limitBuyRecordTime = UnityEngine.Time.time;
    float limitBuyTime;

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_MainGUI;

        //Init common data
        guiRes = new GUIResource("MainGUI", true, 0, 0, false);

        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = (int)guiRes.ox;
        gdata.y = (int)guiRes.oy;
        gdata.ForceShowScene = true;
        gdata.isDrawEconomic = true;

        leftBtnStyle = new UnityEngine.GUIStyle();
        leftBtnStyle.active.background = guiRes.images[25];

        rightBtnStyle = new UnityEngine.GUIStyle();
        rightBtnStyle.active.background = guiRes.images[21];

        bottomBtnStyle = new UnityEngine.GUIStyle();
        bottomBtnStyle.active.background = guiRes.images[32];

        fightBtnStyle = new UnityEngine.GUIStyle();
        fightBtnStyle.normal.background = guiRes.images[23];
        fightBtnStyle.active.background = guiRes.images[24];

        UnityEngine.Rect rect = guiRes.rects[42];
        rect.x += gdata.x;
        rect.y += gdata.y;
        modelView = new ModelView(rect, player, 0.5f, 1.5f, ViewMode.RenderBufferMode, 0.7f, 1024, 512);
        // If the player object already exists, it is scaled by 1.35 and shown at once. Otherwise a
        // load is requested with the same 1.35 size and this GUI's id.
        if (PlayerManager.playerGameObject != null)
        {
            Utils.ZoomGameObject(PlayerManager.playerGameObject.transform, 1.35f);
            SetModel(PlayerManager.playerGameObject);
        }
        else
        {
            ModelViewSync sync = new ModelViewSync();
            sync.strName = PlayerManager.player.strName;
            sync.strModelName = PlayerManager.player.strBaseModel;
            sync.elements = PlayerManager.player.elements;
            sync.iInGUI = gdata.id;
            sync.fSize = 1.35f;
            Control.assetManager.SetActorBornAsset(sync);
        }

        // 初始化礼包buttons
        leftRect = new UnityEngine.Rect[4];
        // The slots, top to bottom, use rects 14, 15, 25 and 17. Slots 2 and 3 share rects 25 and
        // 17 with two badge positions built in InitSystemState.
        leftRect[0] = guiRes.rects[14];
        leftRect[1] = guiRes.rects[15];
        leftRect[2] = guiRes.rects[25];
        leftRect[3] = guiRes.rects[17];
        leftRectIndex = 0;

        // 初始化按钮动画
        scale = new UnityEngine.Vector2(1f, 1f);
        limitBuyScale = new UnityEngine.Vector2(1f, 1f);

        // The pivot sits at the bottom center of rects[3], so the vertical pulse grows upward from
        // the button's base.
        limitBuyPivot = new UnityEngine.Vector2(guiRes.rects[3].x + guiRes.rects[3].width * 0.5f, 
                                                guiRes.rects[3].y + guiRes.rects[3].height);

        // 初始化功能按钮
        InitSystemState(this.guiRes);
        if (logoEffectMat == null)
        {
            logoEffectMat = new UnityEngine.Material(UnityEngine.Shader.Find("TalraLia/UI Effect/HighLight"));
            logoEffectMat.SetFloat("_LightWidth", 0.5f);
            logoEffectMat.SetFloat("_LightPower", 1.5f);
            logoEffectMat.SetFloat("_LightAngel", -30.2f);
        }

        // 限时礼包倒计时
        limitBuyTime = UnityEngine.Time.time - limitBuyRecordTime;
        // This gives the time remaining in the current 30-minute window. With 2000 s elapsed, 2000
        // % 1800 = 200, which leaves 1600 s.
        limitBuyTime = LIMIT_BUY_TIME - (limitBuyTime % LIMIT_BUY_TIME);

        // The same three checks run again on every PropModifyEvent.
        PetManager.CheckAllNeed();
        FashionManagr.CheckAllFashionNeed();
        SkillGUI.CheckAllNeed();
    }

    static void InitSystemState(GUIResource res)
    {
        // This runs only once. Later calls return while the static tables are filled, even when
        // given a new GUIResource.
        if (systemRect.Count > 0)
        {
            return;
        }

        systemRect = new System.Collections.Generic.Dictionary<int,UnityEngine.Rect>();
        systemState = new System.Collections.Generic.Dictionary<int,bool>();

        // 偏移坐标
        float ox = res.rects[2].x - res.rects[26].x;
        float oy = res.rects[2].y - res.rects[26].y;

        UnityEngine.Rect pos = res.rects[2];
        pos.x = res.rects[25].x + ox;
        pos.y = res.rects[25].y + oy;
        systemRect.Add(59, pos);

        pos.x = res.rects[17].x + ox;
        pos.y = res.rects[17].y + oy;
        systemRect.Add(57, pos);

        pos.x = res.rects[26].x + ox;
        pos.y = res.rects[26].y + oy;
        systemRect.Add(111, pos);

        pos.x = res.rects[28].x + ox;
        pos.y = res.rects[28].y + oy;
        systemRect.Add(55, pos);

        pos.x = res.rects[29].x + ox;
        pos.y = res.rects[29].y + oy;
        systemRect.Add(62, pos);

        pos.x = res.rects[30].x + ox;
        pos.y = res.rects[30].y + oy;
        systemRect.Add(61, pos);

        pos.x = res.rects[31].x + ox;
        pos.y = res.rects[31].y + oy;
        systemRect.Add(63, pos);

        pos.x = res.rects[19].x + ox;
        pos.y = res.rects[19].y + oy;
        systemRect.Add(56, pos);

        pos.x = res.rects[20].x + ox;
        pos.y = res.rects[20].y + oy;
        systemRect.Add(102, pos);

        pos.x = res.rects[21].x + ox;
        pos.y = res.rects[21].y + oy;
        systemRect.Add(103, pos);

        foreach (System.Collections.Generic.KeyValuePair<int, UnityEngine.Rect> pair in systemRect)
        {
            // All badges start hidden before RewardManager.CheckAllAwardState runs.
            systemState.Add(pair.Key, false);
        }

        RewardManager.CheckAllAwardState();
    }

    public static void ModifySystemState(int gui_id, bool state)
    {
        // Unknown ids are ignored, and that includes every id before the first InitSystemState.
        if (systemState.ContainsKey(gui_id))
        {
            systemState[gui_id] = state;
        }
    }

    public void Open()
    {
        gdata.isShow = true;
        Control.audioManager.PlayMusic(EMUSIC_TYPE.EMUSIC_LOGIN);
    }

    public void Close()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }

        gdata = null;

        modelView.Free();
        // The static player object is destroyed here. A later Init then either uses
        // PlayerManager.playerGameObject or requests a new load.
        UnityEngine.Object.Destroy(player);
    }

    public void Action()
    {
        if (this.gdata == null || gdata.isFocus == false)
        {
            return;
        }

        modelView.Update();

        // A pulse with a 1.5 s period, ranging from 1 to 1.5. At t = 0.75 s, cos(π) = -1, giving 1
        // + 2 × 0.25 = 1.5. At whole periods the value is 1.
        scale.x = scale.y = 1f + (1f - UnityEngine.Mathf.Cos(UnityEngine.Time.time / 1.5f * UnityEngine.Mathf.PI * 2f)) * 0.25f;

        // Moves the shine across the logo material over time.
        logoEffectMat.SetFloat("_LightPos", UnityEngine.Time.time * 0.5f);

        limitBuyScale.y = 1f + (1f - UnityEngine.Mathf.Cos(UnityEngine.Time.time / 1.5f * UnityEngine.Mathf.PI * 2f)) * 0.25f;

        // The countdown runs only while the screen is focused. At zero it restarts a full 30
        // minutes, dropping any overshoot.
        limitBuyTime -= UnityEngine.Time.deltaTime;
        if (limitBuyTime <= 0)
        {
            limitBuyTime = LIMIT_BUY_TIME;
        }
    }

    public void Draw()
    {
        if (this.gdata == null || gdata.isShow == false)
        {
            return;
        }

        //Begin group 0
        UnityEngine.GUI.BeginGroup(new UnityEngine.Rect(0, 0, Screen.width + 10, Screen.height + 10));

        Window(gdata.id);

        //End background group 0
        UnityEngine.GUI.EndGroup();
    }

    void Window(int windowID)
    {
        // The background covers the screen plus a 10-pixel margin, matching the group in Draw.
        UnityEngine.GUI.DrawTexture(new UnityEngine.Rect(0, 0, Screen.width + 10, Screen.height + 10), guiRes.images[1]);

        // Slots are reassigned every frame. With both the gift and VIP buttons shown, the logo
        // takes slot 2 and the gift store slot 3; with neither shown, they take slots 0 and 1.
        leftRectIndex = 0;
        // 限时礼包
        if (StoreManager.timeLimitGift.Count > 0)
        {
            Graphics.DrawScaleTexture(leftRect[leftRectIndex], scale, guiRes.images[14]);
            if (UnityEngine.GUI.Button(leftRect[leftRectIndex], string.Empty, leftBtnStyle))
            {
                GUIEvent(14);
            }
            leftRectIndex++;
        }

        // 限时购买
        if (StoreManager.ExistTimeLimitBuyStore)
        {
            // The pulse is built on an identity matrix and then composed after the saved matrix.
            // This keeps the existing GUI scaling and applies the pulse inside it. The saved
            // matrix is restored afterwards.
            UnityEngine.Matrix4x4 matrix = UnityEngine.GUI.matrix;
            UnityEngine.GUI.matrix = UnityEngine.Matrix4x4.identity;
            UnityEngine.GUIUtility.ScaleAroundPivot(this.limitBuyScale, this.limitBuyPivot);
            UnityEngine.GUI.matrix = matrix * UnityEngine.GUI.matrix;

            UnityEngine.GUI.DrawTexture(this.guiRes.rects[3], this.guiRes.images[3]);
            if (UnityEngine.GUI.Button(this.guiRes.rects[3], string.Empty, leftBtnStyle))
            {
                GUIEvent(15);
            }

            UnityEngine.GUI.matrix = matrix;

            // The countdown label is drawn after the matrix is restored, so it does not pulse.
            UnityEngine.GUI.Label(this.guiRes.rects[10], Utils.GetTimeFormat(limitBuyTime, 2), CommonText.str20middleStyles[7]);
        }

        /** 打开VIP界面 */
        if (StoreManager.vipStoreData != null)
        {
            // When iMaxBuyTime is -1, the button always shows. Otherwise it shows only while
            // iHadBuyTime is below iMaxBuyTime.
            if(StoreManager.vipStoreData.iMaxBuyTime == -1 || StoreManager.vipStoreData.iHadBuyTime < StoreManager.vipStoreData.iMaxBuyTime)
            {
                Graphics.DrawShockTexture(this.leftRect[leftRectIndex], this.guiRes.images[15], 1.5f, 10f);
                if (UnityEngine.GUI.Button(leftRect[leftRectIndex], string.Empty, leftBtnStyle))
                {
                    GUIEvent(13);
                }
                leftRectIndex++;
            }
        }

        // 盗墓
        UnityEngine.Graphics.DrawTexture(this.leftRect[leftRectIndex], this.guiRes.images[16], MainGUI.logoEffectMat);
        if (UnityEngine.GUI.Button(leftRect[leftRectIndex], string.Empty, leftBtnStyle))
        {
            GUIEvent(12);
        }
        leftRectIndex++;

        // 礼包商店
        UnityEngine.GUI.DrawTexture(this.leftRect[leftRectIndex], this.guiRes.images[17]);
        // The gift store takes the last used slot and does not advance the index. At most four
        // slots are used, which matches the size of leftRect.
        if (UnityEngine.GUI.Button(leftRect[leftRectIndex], string.Empty, leftBtnStyle))
        {
            GUIEvent(11);
        }

        // 奖励
        UnityEngine.GUI.DrawTexture(this.guiRes.rects[19], this.guiRes.images[19]);
        if (UnityEngine.GUI.Button(this.guiRes.rects[19], string.Empty, rightBtnStyle))
        {
            GUIEvent(10);
        }

        UnityEngine.GUI.DrawTexture(this.guiRes.rects[20], this.guiRes.images[20]);
        if (UnityEngine.GUI.Button(this.guiRes.rects[20], string.Empty, rightBtnStyle))
        {
            GUIEvent(9);
        }

        UnityEngine.GUI.DrawTexture(this.guiRes.rects[22], this.guiRes.images[22]);
        if (UnityEngine.GUI.Button(this.guiRes.rects[22], string.Empty, rightBtnStyle))
        {
            GUIEvent(8);
        }

        // Drawn without a button, so this image takes no clicks.
        UnityEngine.GUI.DrawTexture(this.guiRes.rects[27], this.guiRes.images[27]);

        // "灵宠"
        UnityEngine.GUI.DrawTexture(this.guiRes.rects[26], this.guiRes.images[26]);
        if (UnityEngine.GUI.Button(this.guiRes.rects[26], string.Empty, bottomBtnStyle))
        {
            GUIEvent(7);
        }

        // "技能"
        UnityEngine.GUI.DrawTexture(this.guiRes.rects[28], this.guiRes.images[28]);
        if (UnityEngine.GUI.Button(this.guiRes.rects[28], string.Empty, bottomBtnStyle))
        {
            GUIEvent(6);
        }

        // "武器"
        UnityEngine.GUI.DrawTexture(this.guiRes.rects[29], this.guiRes.images[29]);
        if (UnityEngine.GUI.Button(this.guiRes.rects[29], string.Empty, bottomBtnStyle))
        {
            GUIEvent(5);
        }

        // "时装"
        UnityEngine.GUI.DrawTexture(this.guiRes.rects[30], this.guiRes.images[30]);
        if (UnityEngine.GUI.Button(this.guiRes.rects[30], string.Empty, bottomBtnStyle))
        {
            GUIEvent(4);
        }

        UnityEngine.GUI.DrawTexture(this.guiRes.rects[31], this.guiRes.images[31]);
        if (UnityEngine.GUI.Button(this.guiRes.rects[31], string.Empty, bottomBtnStyle))
        {
            GUIEvent(3);
        }

        // mid "战斗"
        if (UnityEngine.GUI.Button(this.guiRes.rects[23], string.Empty, fightBtnStyle))
        {
            // 点击战斗
            GUIEvent(1);
        }

        // Flashing badges are drawn over the buttons, at the positions from InitSystemState, for
        // every key set to true.
        foreach (System.Collections.Generic.KeyValuePair<int, bool> pair in systemState)
        {
            if (pair.Value)
            {
                Graphics.DrawFlashTexture(systemRect[pair.Key], this.guiRes.images[2]);
            }
        }

        // The render target is drawn only once the model view has one.
        if (null != modelView.RenderTarget)
        {
            UnityEngine.GUI.DrawTexture(this.guiRes.rects[42], modelView.RenderTarget);
        }
    }

    public void SetModel(UnityEngine.GameObject model)
    {
        // The model is stored in the static field that Close destroys, then shown with the same
        // 0.5 and 1.5 values that Init passes to the view.
        MainGUI.player = model;
        modelView.SetModel(player, 0.5f, 1.5f);
    }

    public void GUIEvent(int eventType)
    {
        // Clicks are dropped unless the screen is focused, input is enabled and the guide manager
        // allows UI events.
        if (this.gdata.isFocus == false || Control.inputManager.GetState() == false)
        {
            return;
        }
        // 判断能否触发UI事件
        if (Control.myGuideManager.CanTriggerUiEvent(false) == false)
        {
            return;
        }

        // Every event code in the switch is below 101, so each one plays the click sound.
        if (eventType < 101)
        {
            // 播放按钮音效
            Control.audioManager.PlaySound("ui/anjian", 0f, 0f);
        }

        // The codes match the buttons in Window: 1 is fight, 3 to 7 the bottom row, 8 to 10 the
        // right column, and 11 to 15 the left column.
        switch (eventType)
        {
            case 0:
                break;

            case 1:
                Control.guiManager.OpenGUI(new ChooseFubenGUI(-1, -1));
                break;

            case 3:
                Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EHead));
                break;

            case 4:
                Control.guiManager.OpenGUI(new FashionGUI(EFashionType.ECloth));
                break;

            case 5:
                Control.guiManager.OpenGUI(new FashionGUI(EFashionType.EWeapon));
                break;

            case 6:
                Control.guiManager.OpenGUI(new SkillGUI());
                break;

            case 7:
                Control.guiManager.OpenGUI(new PetGUI());
                break;

            case 8:
                // Codes 8 and 9 only show a two-second tip.
                Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("暂未开放,敬请期待!"), false, null));
                break;

            case 9:
                Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("暂未开放,敬请期待!"), false, null));
                break;

            case 10:
                Control.guiManager.OpenGUI(new AwardGUI());
                break;

            // 礼包
            case 11:
                Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EGift));
                break;

            case 12:
                Control.guiManager.OpenGUI(new DigGUI());
                break;

            case 13:
                // Code 13 opens the VIP gift. Code 14 passes -1 in place of a gift id.
                StoreManager.OpenGiftGUI(GUIDef.GetGuiNameById(this.gdata.id), StoreManager.VIP_GIFT, false);
                break;

            case 14:
                StoreManager.OpenGiftGUI(GUIDef.GetGuiNameById(this.gdata.id), -1, false);
                break;

            case 15:
                // The offer button opens the night popup or the day popup, depending on
                // NetManager.InNight.
                if (NetManager.InNight)
                {
                    Control.guiManager.OpenGUI(new LimitNightGiftGUI());
                }
                else
                {
                    Control.guiManager.OpenGUI(new LimitGiftGUI()); 
                }
                break;

            default:
                break;
        }
        return;
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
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
        return gdata;
    }

    public void SetGUIResourceList()
    {
    }

    public void PropModifyEvent()
    {
        // Re-runs the pet, fashion and skill checks from Init when properties change.
        PetManager.CheckAllNeed();
        FashionManagr.CheckAllFashionNeed();
        SkillGUI.CheckAllNeed();
    }
}

/*
 * Shows a single pet in a pop-up: its name, description and rendered model. It closes when the
 * player clicks outside the panel. Init loads the pet's icon and, when the pet has no model,
 * requests one from the asset manager through a ModelViewSync tagged with this screen's id. It
 * then hands whatever model the pet has to the model view, and SetModel later replaces it. Close
 * restores the scene light, frees the icon and destroys the model only if this screen requested
 * it.
 */
using UnityEngine;

public class PetViewGUI : IGUI
{
#region IGUI实现

    private GuiData gdata;
    private GUIResource guiRes;
    private PetData selectedPet;
    private int iClickSkill;
    private int iSelectSkill;
    private SkillItem selectSkill;
    private Rect[] petSkillRect;
    private ModelView modelView;
    /// <summary>
    /// The panel rect in screen coordinates; Action tests the raw mouse position against it, and
    /// that position is not relative to the GUI group.
    /// </summary>
    private Rect outRect;
    /// <summary>
    /// True only when LoadObjects requested a model, so FreeObjects destroys a model only when this
    /// screen asked for it.
    /// </summary>
    private bool hadLoadPetObject;

    /// <summary>
    /// 构造器
    /// </summary>
    /// <param name="pet"></param>
    public PetViewGUI(PetData pet)
    {
        this.selectedPet = pet;
    }

    /// <summary>
    /// 设置造型
    /// </summary>
    public void SetModel(GameObject ob)
    {
        // Stores the model on the pet as well as in the view, so the pet keeps it after this
        // screen closes unless FreeObjects destroys it.
        this.selectedPet.model = ob;

        // 设置造型
        modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0f);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_PetViewGUI;
        guiRes = new GUIResource("PetViewGUI");
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        // rects[4] is the panel background drawn in Window; shifting it by the window position at
        // Init gives the screen-space area for the outside-click test.
        outRect = guiRes.rects[4];
        outRect.x += gdata.x;
        outRect.y += gdata.y;

        // The model view must exist before SetCurrPet, which passes the current model to it; that
        // model may still be null if LoadObjects had to request one.
        modelView = new ModelView(guiRes.rects[91], null, 0.50f , 1.30f , ViewMode.RenderBufferMode, 0.7f, 512, 512);

        LoadIcons();
        LoadObjects();

        // 设置当前宠物
        SetCurrPet();
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    private void LoadIcons()
    {
        selectedPet.texPhoto = Resource.GetIcon(selectedPet.strIcon);
    }

    /// <summary>
    /// 释放图片
    /// </summary>
    private void FreeIcons()
    {
        // Releases the icon only when one was loaded.
        if (selectedPet.texPhoto != null)
        {
            Resource.FreeIcon(selectedPet.strIcon);
        }
    }

    /// <summary>
    /// 加载宠物对象
    /// </summary>
    private void LoadObjects()
    {
        if(selectedPet.model == null)
        {
            // The request carries the pet id and this screen's id, along with the model name, skin
            // and scale.
            ModelViewSync syncActor = new ModelViewSync();
            syncActor.iInGUI = GUIDef.GUI_PetViewGUI;
            syncActor.iModelId = selectedPet.iGuid;
            syncActor.strName = selectedPet.strName;
            syncActor.strModelName = selectedPet.strModel;
            syncActor.skinColor = selectedPet.skinColor;
            syncActor.fSize = selectedPet.fScale;
            syncActor.strSkinTex = selectedPet.strSkinTex;
            Control.assetManager.SetActorBornAsset(syncActor);

            hadLoadPetObject = true;
        }
    }

    /// <summary>
    /// 释放宠物对象
    /// </summary>
    private void FreeObjects()
    {
        if(hadLoadPetObject)
        {
            if (selectedPet.model != null)
            {
                GameObject.Destroy(selectedPet.model);
            }
        }
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void Free()
    {
        petSkillRect = null;
        FreeIcons();
        FreeObjects();

        if (modelView != null)
        {
            modelView.Free();
            modelView = null;
        }
    }

    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
        gdata.isShow = true;

        // 增加阳光
        Utils.currAmbientLight = RenderSettings.ambientLight;
        // Close writes back whatever Utils.currAmbientLight holds at that time, so any other
        // screen that writes it between Open and Close changes what gets restored.
        RenderSettings.ambientLight = Color.white;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        gdata.isShow = false;

        // 恢复阳光
        RenderSettings.ambientLight = Utils.currAmbientLight;

        // Free runs before gdata and guiRes are dropped; the screen needs Init again before it can
        // be shown.
        Free();

        gdata = null;
        if (guiRes != null) { guiRes.Free(); guiRes = null; }
    }

    /// <summary>
    /// 每帧执行
    /// </summary>
    public void Action()
    {
        if (gdata != null && gdata.isShow && gdata.isFocus)
        {
            if (modelView != null)
            {
                modelView.Update();
            }

            // 点击到空白地，则关闭该GUI
            if (Control.inputManager.GetMouseButtonDown(0))
            {
                // Checked in Action on each focused frame. A left press outside outRect closes the
                // screen through GUIEvent, which still applies its focus and guide checks.
                Vector2 pos = Control.inputManager.ScaledScreenMousePosition;
                if (!outRect.Contains(pos))
                {
                    GUIEvent((int)PetViewGUIBtnType.Close);
                }
            }
        }
    }

    /// <summary>
    /// GUI绘图
    /// </summary>
    public void Draw()
    {
        if (gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));

            Window(gdata.id);
           
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// 绘制窗口
    /// </summary>
    /// <param name="windowId"></param>
    private void Window(int windowId)
    {
        // The background comes first, then the name, the description and the model render on top.
        GUI.DrawTexture(guiRes.rects[4], guiRes.images[4]);
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        GUI.DrawTexture(guiRes.rects[3], guiRes.images[3]);

        // 名字
        GUI.Label(guiRes.rects[17], selectedPet.strName, CommonText.str26middleStyles[4]);
        
        // 描述
        GUI.Label(guiRes.rects[8], selectedPet.strDes, CommonText.str16middleStyles[0]);

        // 模型
        if (modelView.RenderTarget != null)
        {
            GUI.DrawTexture(guiRes.rects[91], modelView.RenderTarget);
        }
    }

    /// <summary>
    /// 绘制技能
    /// </summary>
    /// <param name="skills"></param>
    private void DrawSkill(SkillItem[] skills)
    {
        if (skills == null)
        {
            return;
        }

        // Unlike the main pet screen, skills start at index 0 and the loop index is also the slot.
        // The loop stops at whichever of petSkillRect and skills is shorter.
        for (int i = 0; i < petSkillRect.Length; ++i)
        {
            if (skills.Length <= i)
            {
                break;
            }

            GUI.DrawTexture(petSkillRect[i], guiRes.images[4]);
            GUI.DrawTexture(petSkillRect[i], skills[i].texPicture);
            if (i == iSelectSkill)
            {
                GUI.DrawTexture(petSkillRect[i], guiRes.images[6]);
            }

            if (GUI.Button(petSkillRect[i], string.Empty, GUIStyle.none))
            {
                iClickSkill = i;
                GUIEvent((int)PetViewGUIBtnType.SelectSkill);
            }
        }

        // 显示技能信息
        if (selectSkill != null)
        {
            GUI.Label(guiRes.rects[7], selectSkill.strName, CommonText.str16leftStyles[(int)TextColorType.LightYellow]);
            GUI.Label(guiRes.rects[8], selectSkill.strDes, CommonText.str16upperleftStyles[(int)TextColorType.LightYellow]);
        }
    }

    /// <summary>
    /// 获得当前点击按钮
    /// </summary>
    /// <returns></returns>
    public int CurrentClickButton()
    {
        return -1;
    }

    /// <summary>
    /// 绘制提示框
    /// </summary>
    /// <param name="targetposition"></param>
    /// <param name="showme"></param>
    /// <param name="type"></param>
    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {

    }

    /// <summary>
    /// 获得GUI数据
    /// </summary>
    /// <returns></returns>
    public GuiData GetGUIData()
    {
        return gdata;
    }


    /// <summary>
    /// 设置当前宠物
    /// </summary>
    public void SetCurrPet()
    {
        if (selectedPet == null)
            return;

        // 设置造型
        modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0f);

        // Selects the first skill when the pet has any; with no skills, the selection fields keep
        // their previous values.
        if (selectedPet.hadSkillItems.Length > 0)
        {
            iSelectSkill = 0;
            selectSkill = selectedPet.hadSkillItems[iSelectSkill];
        }
    }

    /// <summary>
    /// 开启、关闭后GUI按钮事件
    /// </summary>
    /// <param name="eventType">见PetViewGUIBtnType类型定义</param>
    public void GUIEvent(int eventType)
    {
        // The same gating as the main pet screen: the type is recorded first, and the click is
        // then ignored unless this screen has focus and the guide allows it.
        Control.guiManager.currentEventType = eventType;

        // 如果此UI是置顶的话才能点击按钮
        if (!gdata.isFocus)
            return;

        if (!Control.myGuideManager.CanTriggerUiEvent(false))
            return;

        if (eventType < (int)CommonButtonEvent.FocusIndex)
        {
            Control.audioManager.PlaySound("ui/anjian");
        }

        switch (eventType)
        {
            case (int)PetViewGUIBtnType.Close:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case (int)PetViewGUIBtnType.SelectSkill:
                if (iClickSkill != iSelectSkill && selectedPet != null)
                {
                    iSelectSkill = iClickSkill;
                    selectSkill = selectedPet.hadSkillItems[iSelectSkill];
                }
                break;
        }
    }

    /// <summary>
    /// 设置焦点
    /// </summary>
    /// <param name="ok"></param>
    public void SetFoucs(bool ok)
    {
        // Sets only the focus flag; this screen has no slides to disable.
        gdata.isFocus = ok;
    }

    /// <summary>
    /// 设置GUI资源列表
    /// </summary>
    public void SetGUIResourceList()
    {

    }
#endregion

}

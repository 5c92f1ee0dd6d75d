/*
 * Runs the pet screen: a sideways-sliding strip of all pets, the selected pet's model, a level-up
 * or unlock panel, two skill slots and an up-down-sliding list of attribute gains. Init sorts
 * PetManager.AllPets, selects index 0 and loads the icons and objects. Each frame, buttons inside
 * the draw code store what was clicked in fields such as iClickPet, iClickSkill, clickNeed or
 * clickGoods, then call GUIEvent, which reads those fields. SetCurrPet copies the selected pet's
 * model, attributes and skill choice into the view state. Close restores the scene light and frees
 * the resources, so Init has to run again before the screen is reused.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 宠物界面类
/// </summary>
public class PetGUI : IGUI, IPropModify
{

    public PetGUI(bool songui = false)
    {
        isSonGUI = songui;
    }

    /// <summary>
    /// 设置展现宠物造型
    /// </summary>
    /// <param name="guid">宠物编号</param>
    /// <param name="ob">宠物造型</param>
    public void SetModel(int guid, GameObject ob)
    {
        // Searches every pet for the matching id, stores the model on it and stops at the first
        // match. The model view is refreshed only when that pet is the one on display; a model for
        // any other pet is shown once SetCurrPet selects that pet.
        foreach (PetData pet in PetManager.AllPets)
        {
            if (pet.iGuid == guid)
            {
                pet.model = ob;
                if (selectedPet != null && pet.iGuid == selectedPet.iGuid)
                {
                    modelView.SetModel(pet.model, pet.fPos_Y, pet.fPos_Z, 0f);
                }
                break;
            }
        }
    }

#region IGUI实现

    private GuiData gdata;
    private GUIResource guiRes;
    /// <summary>
    /// Index into PetManager.AllPets of the pet on display; it stays -1 unless Init finds at least
    /// one pet.
    /// </summary>
    int iSelectedPet = -1;
    PetData selectedPet;
    Goods goods;

    Slide petSlide;
    Slide attrSlide;
    Rect attrSlideRect;
    private Dictionary<string, string> currPetAttr;
    // The scene light before this screen turned it white; the pop-ups over it save theirs in Utils.
    private Color sceneAmbientLight;

    /// <summary>
    /// iClickSkill and iClickPet hold the index just clicked in the draw code; GUIEvent compares
    /// each with the current selection and changes the selection only when they differ.
    /// </summary>
    int iClickSkill;
    int iSelectSkill;
    SkillItem selectSkill;
    /// <summary>
    /// Set by the draw code right before GUIEvent handles GetGoods or HadPetGetGoods, so those
    /// cases act on the need whose button was pressed this frame.
    /// </summary>
    UpNeed clickNeed;
    Goods clickGoods;
    bool isSonGUI;
    int iClickPet;
    Rect[] petSkillRect;
    ModelView modelView;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_PetGUI;
        guiRes = new GUIResource("PetGUI");
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.isDrawEconomic = true;

        // Two skill slots. Slot 0 sits at rects[6], and slot 1 is shifted by the gap between
        // rects[5] and rects[6], so for i = 1 its x becomes rects[6].x + (rects[5].x - rects[6].x)
        // = rects[5].x.
        petSkillRect = new Rect[2];
        for (int i = 0; i < 2; ++i)
        {
            petSkillRect[i] = guiRes.rects[6];
            petSkillRect[i].x += (guiRes.rects[5].x - guiRes.rects[6].x) * i;  
        }
        // 38 - 17 is rect 21, the same rect DrawAllPet uses as its clip group. On the next line,
        // 43 - 1 is rect 42, the rect SetCurrPet starts attrSlideRect from.
        petSlide = new Slide(guiRes.rects[38 - 17], Control.inputManager, -1, SlideType.LeftRight, 1000);
        attrSlide = new Slide(guiRes.rects[43 - 1], Control.inputManager, -1, SlideType.UpDown, 1000);
        modelView = new ModelView(guiRes.rects[91], null, 0.50f , 1.30f , ViewMode.RenderBufferMode, 0.7f, 512, 512);

        // The strip can slide one tile width per pet; for example, 6 pets with tiles 100 wide give
        // a length of 600.
        petSlide.MaxLength = guiRes.rects[38].width * PetManager.AllPets.Count;

        if (PetManager.AllPets.Count > 0)
        {
            // 对宠物列表进行排序，有的放在前面，有上阵的放在前面
            PetManager.AllPets.Sort();

            // Sorting comes first, so index 0 names the first pet in the same order the strip
            // draws.
            iSelectedPet = 0;
            SetCurrPet();
        }

        PetManager.LoadIcons();
        PetManager.LoadObjects();

        // 判定是否有宠物可升级
        PetManager.CheckAllNeed();
    }

    /// <summary>
    /// 释放
    /// </summary>
    private void Free()
    {
        // Called only from Close; it releases the pet icons and objects loaded in Init and the
        // model view's resources.
        petSkillRect = null;
        PetManager.FreeIcons();
        PetManager.FreeObjects();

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
        sceneAmbientLight = RenderSettings.ambientLight;
        // Sets the ambient light to white while the screen is open; Close writes back the value
        // saved on the line above, so Close has to follow Open on the same instance.
        RenderSettings.ambientLight = Color.white;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        gdata.isShow = false;

        // 恢复阳光
        RenderSettings.ambientLight = sceneAmbientLight;

        // Free runs before gdata and guiRes are cleared. Draw and GUIEvent both read gdata, so
        // Init is needed again before the screen can be shown.
        Free();

        gdata = null;
        if (guiRes != null) { guiRes.Free(); guiRes = null; }
    }

    /// <summary>
    /// 每帧执行
    /// </summary>
    public void Action()
    {
        // The slides and the model view take input and advance only while this screen is shown and
        // on top; SetFoucs also disables both slides when focus moves away.
        if (gdata != null && gdata.isShow && gdata.isFocus)
        {
            if (modelView != null)
            {
                modelView.Update();
            }

            petSlide.Update();
            attrSlide.Update();  
        }
    }

    /// <summary>
    /// GUI绘图
    /// </summary>
    public void Draw()
    {
        if (gdata.isShow)
        {
            // The group origin is the window position, so every guiRes rect drawn in Window is
            // relative to the window.
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));

            Window(gdata.id);

            GUI.EndGroup();
        }
    }

    private void Window(int windowId)
    {
        // Later draw calls paint over earlier ones, so the backgrounds come first and the model
        // render and close button come last.
        GUI.DrawTexture(guiRes.rects[2], guiRes.images[2]);
        GUI.DrawTexture(guiRes.rects[1], guiRes.images[1]);
        GUI.DrawTexture(guiRes.rects[10], guiRes.images[10]);

        // 绘制宠物列表
        DrawAllPet(PetManager.AllPets);

        if (selectedPet != null)
        {
            // 名字
            GUI.Label(guiRes.rects[17], selectedPet.strName, CommonText.str18leftStyles[4]);
            GUI.Label(guiRes.rects[29], string.Format("Lv.{0}", selectedPet.iLevel), CommonText.str18leftStyles[0]);

            // Owned pets show the next level and its cost; pets not yet owned show how to unlock
            // them.
            if (selectedPet.isHad)
            {
                DrawLevelData();
            }
            else
            {
                DrawGetData();
            }

            // 技能
            DrawSkill(selectedPet.hadSkillItems);
        }

        // 提升属性
        DrawUpAttr();

        // 布阵
        if (MyGUI.Button(guiRes.rects[77], S._("布 阵"), CommonStyle.greenSquareBtnStyle))
        {
            GUIEvent((int)PetGUIBtnType.OpenBattle);
        }

        // 模型
        if (modelView.RenderTarget != null)
        {
            GUI.DrawTexture(guiRes.rects[91], modelView.RenderTarget);
        }

        // 关闭
        if (GUI.Button(guiRes.rects[87], string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent((int)PetGUIBtnType.Close);
        }
    }

    /// <summary>
    /// 获得点击按钮
    /// </summary>
    /// <returns></returns>
    public int CurrentClickButton()
    {
        // Always -1 on this screen.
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
        // Called from Init and from the SelectPet event; in both, iSelectedPet must already be a
        // valid index into AllPets.
        selectedPet = PetManager.AllPets[iSelectedPet];

        if (selectedPet == null)
            return;

        // 设置造型
        modelView.SetModel(selectedPet.model, selectedPet.fPos_Y, selectedPet.fPos_Z, 0f);

        // currPetAttr refers to the same dictionary the pet holds, so DrawUpAttr lists that pet's
        // entries each frame.
        currPetAttr = selectedPet.currUpAttr;

        // Skill index 0 is skipped on this screen; the first shown skill is index 1. With only one
        // skill, no skill is selected.
        if (selectedPet.hadSkillItems.Length > 1)
        {
            iSelectSkill = 1;
            selectSkill = selectedPet.hadSkillItems[iSelectSkill];
        }
        else
        {
            iSelectSkill = -1;
            selectSkill = null;
        }

        if (currPetAttr != null)
        {
            // The attribute group starts at rect 42 and can slide one row height per entry. With
            // fewer than 4 entries, it is moved down by one row: for example, 3 entries with
            // 30-pixel rows give a MaxLength of 90 and a group 30 lower.
            attrSlideRect = guiRes.rects[43 - 1];
            attrSlide.MaxLength = currPetAttr.Count * guiRes.rects[43].height;
            if (currPetAttr.Count < 4)
            {
                attrSlideRect.y += guiRes.rects[43].height;
            }
        }
    }

    /// <summary>
    /// 开启、关闭后GUI按钮事件
    /// </summary>
    /// <param name="eventType">见PetGUIBtnType类型定义</param>
    public void GUIEvent(int eventType)
    {
        // The event type is recorded before the focus and guide checks, so it is stored even when
        // the click is then ignored.
        Control.guiManager.currentEventType = eventType;

        // 如果此UI是置顶的话才能点击按钮
        if (!gdata.isFocus)
            return;

        if (!Control.myGuideManager.CanTriggerUiEvent(false))
            return;

        // Only events below CommonButtonEvent.FocusIndex play the button sound; the switch still
        // runs for all the others.
        if (eventType < (int)CommonButtonEvent.FocusIndex)
        {
            Control.audioManager.PlaySound("ui/anjian");
        }

        switch (eventType)
        {
            case (int)PetGUIBtnType.Close:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case (int)PetGUIBtnType.SelectPet:
                // Clicking the pet already shown does nothing, so its skill choice is not reset by
                // SetCurrPet.
                if (iClickPet != iSelectedPet)
                {
                    iSelectedPet = iClickPet;
                    SetCurrPet();
                }
                break;
            case (int)PetGUIBtnType.SelectSkill:
                if (iClickSkill != iSelectSkill && selectedPet != null)
                {
                    iSelectSkill = iClickSkill;
                    selectSkill = selectedPet.hadSkillItems[iSelectSkill];
                }
                break;
            case (int)PetGUIBtnType.OpenBattle:
                PetBattleGUI petbattle = new PetBattleGUI();
                Control.guiManager.OpenGUI(petbattle);
                break;
            case (int)PetGUIBtnType.LevelUp:
                {
                    // The coin cost is the level-up need's count. The old icon is freed before
                    // LevelUpPet, which takes selectedPet by ref and so can replace it; the icon
                    // is then loaded for whatever selectedPet holds afterwards.
                    if (selectedPet != null)
                    {
                        // A pet cannot go above the player's level; in that case only the tip is
                        // shown and nothing is spent.
                        if (selectedPet.iLevel >= PlayerManager.player.Level)
                        {
                            Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("宠物等级无法超过角色等级")));
                            return;
                        }

                        // 金币消耗
                        PlayerManager.currRecord.ModifyCoins(-selectedPet.levelUpNeed.goods.NeedCount, false);

                        // 释放图片
                        PetManager.FreeIcon(selectedPet);
                        
                        // 宠物升级
                        PetManager.LevelUpPet(ref selectedPet);

                        // 加载图片
                        PetManager.LoadIcon(selectedPet);

                        // 音效
                        Control.audioManager.PlaySound("ui/shengjichenggong2");

                        // 每日任务
                        RewardManager.CheckDayMiisionCondition(DayMissionType.ELevelUpPet, 1);

                        Control.guiManager.OpenGUI(new TipsInfoGUI(2f, S._("升级成功")));

                        // 判定是否有宠物可升级
                        PetManager.CheckAllNeed();
                    }
                }
                break;
            case (int)PetGUIBtnType.GetGoods:
                {
                    if (clickNeed != null)
                    {
                        // clickNeed was set by DrawLevelData or DrawGetData just before this
                        // event; the need itself handles getting the goods, given this screen's
                        // id.
                        clickNeed.HandleToGetGoods(gdata.id);
                    }
                }
                break;
            case (int)PetGUIBtnType.HadPetGetGoods:
                {
                    // 升级道具需求
                    if (clickNeed != null && selectedPet != null)
                    {
                        // Unlocking spends the need's goods, then marks the pet as owned and swaps
                        // its icon, in the same free-then-load order as level-up.
                        clickNeed.HandleUseGoods();

                        // 释放图片
                        PetManager.FreeIcon(selectedPet);
                    
                        // 设置为已有该宠物
                        PetManager.SetHadPet(selectedPet, 1);

                        // 加载图片
                        PetManager.LoadIcon(selectedPet);

                        // 判定是否有宠物可升级
                        PetManager.CheckAllNeed();
                    }
                }
                break;
            case (int)PetGUIBtnType.ShowGoodsInfo:
                {
                    if (clickGoods != null)
                    {
                        // clickGoods is set by the invisible button over the cost icon in
                        // DrawLevelData and DrawGetData.
                        Control.guiManager.OpenGUI(new PropsInfoGUI(clickGoods.icon, clickGoods.strDes, clickGoods.strName, clickGoods.bQuality));
                    }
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
        // Both slides are disabled along with focus, so they stop reacting to input while another
        // screen is on top.
        gdata.isFocus = ok;
        attrSlide.Enable = ok;
        petSlide.Enable = ok;
    }

    /// <summary>
    /// 设置GUI资源列表
    /// </summary>
    public void SetGUIResourceList()
    {

    }
#endregion


#region 辅助
    /// <summary>
    /// 绘制宠物列表
    /// </summary>
    private void DrawAllPet(List<PetData> allPets)
    {
        if (allPets == null || allPets.Count <= 0)
        {
            return;
        }

        // The x offset moves with the slide position. Each tile is rect 11 shifted by this offset,
        // which grows by one rect-38 width per pet.
        Vector2 offset = new Vector2(petSlide.CurrSlidePos - guiRes.rects[38].x, -guiRes.rects[38].y);

        GUI.BeginGroup(guiRes.rects[21]);

        for (int i = 0; i < allPets.Count; ++i)
        {
            Rect offsetRect = Slide.OffsetRect(guiRes.rects[11], offset);

            // 画底
            GUI.DrawTexture(offsetRect, guiRes.images[4]);

            // Pets come in three looks. A pet not owned gets the lock overlay, plus a badge when
            // it can be obtained. An owned pet with Pos of 0 or more gets an extra frame. Any
            // other owned pet shows only the photo. Owned pets get a badge when they can level up,
            // and no badge is ever drawn on the selected tile.
            if (!allPets[i].isHad)
            {
                //画宠物头像
                GUI.DrawTexture(offsetRect, allPets[i].texPhoto);

                GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[28], offset), guiRes.images[28]);

                // 当前显示是否有额外要绘制的图标
                if (i != iSelectedPet && allPets[i].canGet)
                {
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[40], offset), guiRes.images[40]);
                }
            }
            else if (allPets[i].Pos >= 0)
            {
                //画宠物头像
                GUI.DrawTexture(offsetRect, allPets[i].texPhoto);

                // 画frame
                GUI.DrawTexture(offsetRect, guiRes.images[18]);

                // 当前显示是否有额外要绘制的图标
                if (i != iSelectedPet && allPets[i].canLevelUp)
                {
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[40], offset), guiRes.images[40]);
                }
            }
            else
            {
                //画宠物头像
                GUI.DrawTexture(offsetRect, allPets[i].texPhoto);

                // 当前显示是否有额外要绘制的图标
                if (i != iSelectedPet && allPets[i].canLevelUp)
                {
                    GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[40], offset), guiRes.images[40]);
                }
            }
            // 遮盖
            if (i == iSelectedPet)
            {
                // The highlight is drawn after the tile's other layers, so it stays on top.
                GUI.DrawTexture(offsetRect, guiRes.images[6]);
            }

            if (GUI.Button(offsetRect, string.Empty, GUIStyle.none))
            {
                // A tile selects its pet only when petSlide.IsClick is true; a press the slide
                // does not count as a click leaves the selection alone.
                if (petSlide.IsClick)
                {
                    iClickPet = i;
                    GUIEvent((int)PetGUIBtnType.SelectPet);
                }
            }

            offset.x += guiRes.rects[38].width;
        }

        GUI.EndGroup();
    }

    /// <summary>
    /// 绘制宠物升级数据
    /// </summary>
    private void DrawLevelData()
    {
        // A pet with no further level data shows its current level and a gray max-level button
        // whose click is not handled.
        if (selectedPet.existLevelUpData)
        {
            GUI.Label(guiRes.rects[70], string.Format("Lv.{0}", selectedPet.iLevel + 1), CommonText.str20middleStyles[13]);

            // 绘制金币需求
            GUI.DrawTexture(guiRes.rects[82], guiRes.images[82]);
            GUI.DrawTexture(guiRes.rects[84], guiRes.images[84]);
            GUI.DrawTexture(guiRes.rects[31], guiRes.images[31]);
            GUI.Label(guiRes.rects[39], S._("升级消耗:"), CommonText.str16leftStyles[0]);

            // Without enough to level up, the count uses style 7 and the button routes to GetGoods
            // with the level-up need. With enough, the count uses style 1, the button routes to
            // LevelUp, and image 69 is drawn over the button.
            if (!selectedPet.canLevelUp)
            {
                GUI.Label(guiRes.rects[85], selectedPet.levelUpNeed.goods.strCount, CommonText.str18middleStyles[7]);

                // 获取
                if (MyGUI.Button(guiRes.rects[32], S._("获   取"), CommonStyle.bigBlueSquareBtnStyle))
                {
                    clickNeed = selectedPet.levelUpNeed;
                    GUIEvent((int)PetGUIBtnType.GetGoods);
                }
            }
            else
            {
                GUI.Label(guiRes.rects[85], selectedPet.levelUpNeed.goods.strCount, CommonText.str18middleStyles[1]);

                // 升级
                if (MyGUI.Button(guiRes.rects[32], S._("升   级"), CommonStyle.bigBlueSquareBtnStyle))
                {
                    GUIEvent((int)PetGUIBtnType.LevelUp);
                }
                
                GUI.DrawTexture(guiRes.rects[69], guiRes.images[69]);
            }

            // An invisible button over the cost icon opens that item's info.
            if (GUI.Button(guiRes.rects[82], string.Empty, GUIStyle.none))
            {
                clickGoods = selectedPet.levelUpNeed.goods;
                GUIEvent((int)PetGUIBtnType.ShowGoodsInfo);
            }
        }
        else
        {
            GUI.Label(guiRes.rects[70], string.Format("Lv.{0}", selectedPet.iLevel), CommonText.str20middleStyles[13]);
            GUI.Button(guiRes.rects[32], S._("已满级"), CommonStyle.buttonGrayStyle);
        }
    }

    /// <summary>
    /// 绘制宠物未拥有时的获得数据
    /// </summary>
    private void DrawGetData()
    {
        // 未拥有等级
        GUI.Label(guiRes.rects[70], string.Format("Lv.{0}", selectedPet.iLevel), CommonText.str20middleStyles[13]);

        if (selectedPet.toGetNeed != null && selectedPet.toGetNeed.goods != null)
        {
            // goods is a field reused each frame for the unlock need's item; it keeps the last
            // value drawn.
            goods = selectedPet.toGetNeed.goods;

            // Ids strictly between 10 and 1000 show the pet's own text on how to get it; all other
            // ids show the item and its count as an unlock cost. For example, 500 shows the text,
            // while 10 or 1000 shows the cost.
            if (goods.iPropId < 1000 && goods.iPropId > 10)
            {
                // 普通获取方式
                GUI.Label(guiRes.rects[36], selectedPet.strGet, CommonText.str16middleStyles[0]);
            }
            else
            {
                // 特殊道具获取方式
                GUI.Label(guiRes.rects[39], S._("解锁消耗:"), CommonText.str16leftStyles[0]);
                GUI.DrawTexture(guiRes.rects[82], CommonTexture2.PropsColorBGSquare[goods.bQuality]);
                GUI.DrawTexture(guiRes.rects[82], goods.icon);
                GUI.DrawTexture(guiRes.rects[84], guiRes.images[84]);
                GUI.Label(guiRes.rects[85], goods.strCount, CommonText.str18middleStyles[0]);
            }

            // An obtainable pet unlocks through HadPetGetGoods. If the item's system is not open,
            // the gray button does nothing. Otherwise the get button routes to GetGoods with the
            // unlock need.
            if (selectedPet.canGet)
            {
                // 获得
                if (MyGUI.Button(guiRes.rects[32], S._("解   锁"), CommonStyle.bigBlueSquareBtnStyle))
                {
                    clickNeed = selectedPet.toGetNeed;
                    GUIEvent((int)PetGUIBtnType.HadPetGetGoods);
                }

                GUI.DrawTexture(guiRes.rects[69], guiRes.images[69]);
            }
            else if (!goods.isOrigionSystemOpen)
            {
                MyGUI.Button(guiRes.rects[32], S._("暂未开放"), CommonStyle.bigGrayBtnStyle);
            }
            else
            {
                if (MyGUI.Button(guiRes.rects[32], S._("获   取"), CommonStyle.bigBlueSquareBtnStyle))
                {
                    clickNeed = selectedPet.toGetNeed;
                    GUIEvent((int)PetGUIBtnType.GetGoods);
                }
            }

            if (GUI.Button(guiRes.rects[82], string.Empty, GUIStyle.none))
            {
                clickGoods = goods;
                GUIEvent((int)PetGUIBtnType.ShowGoodsInfo);
            }
        }
    }

    /// <summary>
    /// 绘制提升属性
    /// </summary>
    private void DrawUpAttr()
    {
        if (currPetAttr == null || currPetAttr.Count <= 0)
        {
            return;
        }

        // Rows start at rect 43's position inside the group and move with the up-down slide. Each
        // entry adds one rect-43 height, so rows follow the dictionary's enumeration order.
        Vector2 offset = new Vector2(-guiRes.rects[43].x, attrSlide.CurrSlidePos - guiRes.rects[43].y);

        GUI.BeginGroup(attrSlideRect);

        foreach (KeyValuePair<string, string> attr in currPetAttr)
        {
            GUI.Label(Slide.OffsetRect(guiRes.rects[133], offset), attr.Key, CommonText.str16rightStyles[(int)TextColorType.LightYellow]);
            GUI.DrawTexture(Slide.OffsetRect(guiRes.rects[33], offset), guiRes.images[107]);
            GUI.Label(Slide.OffsetRect(guiRes.rects[134], offset), attr.Value, CommonText.str16leftStyles[0]);
            offset.y += guiRes.rects[43].height;
        }

        GUI.EndGroup();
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

        int count = 0;
        // Skill 0 is not shown. i walks the skills from index 1, while count picks the slot, so
        // slot 0 shows skill 1 and slot 1 shows skill 2, and a pet with four skills never shows
        // skill 3. iClickSkill stores the skill index, not the slot.
        for (int i = 1; i < skills.Length; ++i)
        {
            if (count >= petSkillRect.Length)
            {
                break;
            }

            GUI.DrawTexture(petSkillRect[count], guiRes.images[4]);
            GUI.DrawTexture(petSkillRect[count], skills[i].texPicture);
            if (i == iSelectSkill)
            {
                GUI.DrawTexture(petSkillRect[count], guiRes.images[6]);
            }

            if (GUI.Button(petSkillRect[count], string.Empty, GUIStyle.none))
            {
                iClickSkill = i;
                GUIEvent((int)PetGUIBtnType.SelectSkill);
            }

            count++;
        }

        // 显示技能信息
        if (selectSkill != null)
        {
            // Shows the chosen skill's name and description. Nothing is shown for a pet with one
            // skill or none, since SetCurrPet then leaves selectSkill null and no slot is drawn to
            // pick one.
            GUI.Label(guiRes.rects[7], selectSkill.strName, CommonText.str16leftStyles[(int)TextColorType.LightYellow]);
            GUI.Label(guiRes.rects[8], selectSkill.strDes, CommonText.str16upperleftStyles[(int)TextColorType.LightYellow]);
        }

    }

#endregion

    /// <summary>
    /// 道具变化事件
    /// </summary>
    public void PropModifyEvent()
    {
        // 判定是否有宠物可升级
        PetManager.CheckAllNeed();
    }
}

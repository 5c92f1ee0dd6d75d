/*
 * Lets the player arrange up to three battle pets by dragging them between a scrolling
 * three-column grid of unplaced pets and three slots. Init fills allPets with pets whose Pos is
 * negative and copies PetManager.BattlePets into battlePets; while editing, each pet's iTempPos
 * holds its slot index, or -1 in the grid. Action turns a press into selectedPet, moves dragRect
 * while held, and on release moves the pet through the grid or slot check. Nothing reaches
 * PetManager until event 1 saves it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetBattleGUI : IGUI
{
    /// <summary>
    /// With more than this many unplaced pets the grid scrolls; with none, this many empty cells
    /// are drawn.
    /// </summary>
    private const int MIN_PET = 12;
    private const int PET_COUNT_PER_LINE = 3;

    private GuiData gdata;
    private GUIResource guiRes;
    private Rect outRect;
    private List<PetData> allPets;
    private PetData[] battlePets;
    private Slide slide;
    /// <summary>
    /// Screen rects of the three slots; index i of battlePetRects and of battlePets refers to the
    /// same slot.
    /// </summary>
    private Rect[] battlePetRects;
    private PetData selectedPet;
    private PetData dragPet;
    private Rect dragRect;
    /// <summary>
    /// Offset of the lock icon from the top-left of a grid cell, taken from layout rects 28 and 4.
    /// </summary>
    private float fx;
    private float fy;
    public PetBattleGUI() { }
    public void Init() // 初始化游戏窗口
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_PetBattleGUI;

        guiRes = new GUIResource("PetBattleGUI", true, 0, 0, false);
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        // A press outside this frame closes the window.
        outRect = guiRes.rects[13];
        outRect.x += gdata.x;
        outRect.y += gdata.y;
        battlePetRects = new Rect[3];
        battlePetRects[0] = guiRes.rects[50];
        battlePetRects[1] = guiRes.rects[51];
        battlePetRects[2] = guiRes.rects[52];

        slide = new Slide(guiRes.rects[5], Control.inputManager, -1f, SlideType.UpDown, 1000f);

        allPets = new List<PetData>();
        if (PetManager.AllPets != null)
        {
            foreach (PetData pet in PetManager.AllPets)
            {
                // A pet with a negative Pos is unplaced and goes to the grid with iTempPos -1;
                // placed pets carry their current slot in iTempPos.
                if (pet.Pos < 0)
                {
                    pet.iTempPos = -1;
                    allPets.Add(pet);
                }
                else
                {
                    pet.iTempPos = pet.Pos;
                }
            }
        }
        // Sorted by PetData's own ordering; every later insert into allPets is followed by another
        // Sort, so the grid keeps that order.
        allPets.Sort();

        fx = guiRes.rects[28].x - guiRes.rects[4].x;
        fy = guiRes.rects[28].y - guiRes.rects[4].y;
        dragRect = guiRes.rects[38];
        battlePets = new PetData[3];
        for (int i = 0; i < 3; i++)
        {
            // A new array holding the same pet references, so slot changes here do not touch
            // PetManager.BattlePets until the confirm event saves them.
            battlePets[i] = PetManager.BattlePets[i];
        }
        PetManager.LoadIcons();
    }

    private void Free()
    {
        PetManager.FreeIcons();
    }
    public void Open()
    {
        gdata.isShow = true;
        // The previous ambient light is kept in Utils.currAmbientLight and put back in Close.
        Utils.currAmbientLight = RenderSettings.ambientLight;
        RenderSettings.ambientLight = Color.white;
    }

    public void Close()
    {
        gdata.isShow = false;
        RenderSettings.ambientLight = Utils.currAmbientLight;
        Free();
        gdata = null;

        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
    }

    public void Action()
    {
        if (gdata == null || !gdata.isShow || !gdata.isFocus)
        {
            return;
        }
        Vector2 touchPos = Control.inputManager.ScaledScreenMousePosition;

        if (Control.inputManager.GetMouseButtonDown(0))
        {
            if (!outRect.Contains(touchPos))
            {
                GUIEvent(0);
                return;
            }
            // Presses on the confirm button (rect 3) are left for the button drawn in Window.
            if (guiRes.rects[3].Contains(touchPos))
            {
                return;
            }
			if (!Control.myGuideManager.CanTriggerUiEvent())
			{
				return;
			}
            // On a press the grid is tested before the slots; whichever is hit sets selectedPet.
            if (CheckAllPetArea(touchPos, true))
            {
                return;
            }
            if (CheckBattlePetArea(touchPos, true))
            {
                return;
            }
        }
        else if (Control.inputManager.GetMouseButton(0))
        {
            if (selectedPet == null)
            {
                return;
            }
            // Keeps the dragged icon centred on the pointer.
            dragRect.x = touchPos.x - dragRect.width * 0.5f;
            dragRect.y = touchPos.y - dragRect.height * 0.5f;
        }
        else if (Control.inputManager.GetMouseButtonUp(0))
        {
            if (selectedPet == null)
            {
                return;
            }
            if (guiRes.rects[3].Contains(touchPos))
            {
                return;
            }
			if (!Control.myGuideManager.CanTriggerUiEvent())
			{
				return;
			}
            // On release the grid is tested before the slots; a release over neither drops the
            // selection and leaves every pet where it was.
            if (CheckAllPetArea(touchPos, false))
            {
                return;
            }
            if (CheckBattlePetArea(touchPos, false))
            {
                return;
            }
            selectedPet = null;
        }

        // Scrolling only runs when the grid holds more than MIN_PET pets.
        if (allPets != null && allPets.Count > MIN_PET)
        {
            slide.Update();
        }
    }

    public void Draw()
    {
        if (gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            Window(gdata.id);
            GUI.EndGroup();
        }
    }

    private void Window(int windowId)
    {

        Graphics.DrawTextureWithPixBorder(guiRes.rects[13], guiRes.images[13], 60);
        Graphics.DrawTextureWithPixBorder(guiRes.rects[2], guiRes.images[2], 10);
        GUI.DrawTexture(guiRes.rects[40], guiRes.images[40]);
        GUI.DrawTexture(guiRes.rects[50], guiRes.images[50]);
        GUI.DrawTexture(guiRes.rects[41], guiRes.images[41]);
        GUI.DrawTexture(guiRes.rects[51], guiRes.images[50]);
        GUI.DrawTexture(guiRes.rects[52], guiRes.images[50]);
        GUI.DrawTexture(guiRes.rects[12], guiRes.images[12]);
        GUI.Label(guiRes.rects[133], S._("将宠物拖拽到右边任意格子内布阵"), CommonText.str16middleStyles[4]);
        GUI.DrawTexture(guiRes.rects[14], guiRes.images[14]);
        if (GUI.Button(guiRes.rects[3], S._("确    定"), CommonStyle.orangeSquareBtnStyle))
        {
            GUIEvent(1);
        }

        DrawAllPets();
        DrawBattlePets();
        // The dragged pet's picture is drawn last, so it sits on top of the grid and the slots.
        if (selectedPet != null)
        {
            GUI.DrawTexture(dragRect, selectedPet.texPhoto);
        }
    }

    private void DrawBattlePets()
    {
        if (battlePets == null)
        {
            return;
        }
        // Empty slots are skipped; their background comes from Window.
        for (int i = 0; i < battlePets.Length; i++)
        {
            if (battlePets[i] == null)
            {
                continue;
            }
            if (i >= battlePetRects.Length)
            {
                break;
            }
            GUI.DrawTexture(battlePetRects[i], battlePets[i].texPhoto);
        }
    }

    private void DrawAllPets()
    {
        // With no unplaced pets, the grid shows 12 empty cells in 4 rows and gets a scroll length
        // of 4 rows.
        if (allPets == null || allPets.Count <= 0)
        {
            GUI.BeginGroup(guiRes.rects[5]);
            Rect rect = new Rect(guiRes.rects[4]);
            for (int i = 0; i < MIN_PET; i++)
            {
                // Cell i sits at column i % 3 and row i / 3, shifted by the slide position; for
                // example, cell 7 is column 1, row 2.
                rect.x = (i % 3) * guiRes.rects[38].width;
                rect.y = (i / 3) * guiRes.rects[38].height + slide.CurrSlidePos;
                GUI.DrawTexture(rect, guiRes.images[4]);
            }
            slide.MaxLength = guiRes.rects[38].height * 4;
            GUI.EndGroup();
            return;
        }
        GUI.BeginGroup(guiRes.rects[5]);
        Rect outRect = new Rect(guiRes.rects[4]);
        Rect lockRect = guiRes.rects[28];
        if (allPets.Count < MIN_PET)
        {
            for (int i = 0; i < allPets.Count; i++)
            {
                outRect.x = (i % 3) * guiRes.rects[38].width;
                outRect.y = (i / 3) * guiRes.rects[38].height + slide.CurrSlidePos;
                GUI.DrawTexture(outRect, guiRes.images[4]);
                if (allPets[i].texPhoto)
                {
                    GUI.DrawTexture(outRect, allPets[i].texPhoto);
                }
                if (!allPets[i].isHad)
                {
                    lockRect.x = outRect.x + fx;
                    lockRect.y = outRect.y + fy;
                    GUI.DrawTexture(lockRect, guiRes.images[28]);
                }
            }
            // Fewer than MIN_PET pets use a fixed scroll length of two rows.
            slide.MaxLength = guiRes.rects[38].height * 2;
        }
        else
        {
            int idx = 0;
            foreach (PetData pet in allPets)
            {
                outRect.x = (idx % 3) * guiRes.rects[38].width;
                outRect.y = (idx / 3) * guiRes.rects[38].height + slide.CurrSlidePos;
                GUI.DrawTexture(outRect, guiRes.images[4]);
                if (pet.texPhoto)
                {
                    GUI.DrawTexture(outRect, pet.texPhoto);
                }
                if (!allPets[idx].isHad)
                {
                    lockRect.x = outRect.x + fx;
                    lockRect.y = outRect.y + fy;
                    GUI.DrawTexture(lockRect, guiRes.images[28]);
                }
                idx++;
            }
            // Scroll length is the row count rounded up, times the cell height; 14 pets give 4
            // full rows plus 1, so 5 rows.
            slide.MaxLength = (idx / 3 + (idx % 3 > 0 ? 1 : 0)) * guiRes.rects[38].height;
        }
        GUI.EndGroup();
    }

    private bool CheckAllPetArea(Vector2 touchPos, bool down)
    {
        // With an empty grid this returns false at once, so a release there falls through to the
        // slot check.
        if (allPets.Count <= 0)
        {
            return false;
        }
        if (!guiRes.rects[5].Contains(touchPos))
        {
            return false;
        }
        // A release inside the grid returns a pet taken from a slot to the grid and re-sorts; a
        // pet that was already in the grid just stays. Either way the selection ends and the
        // release is consumed.
        if (!down)
        {
            // 放下测试
            if (selectedPet.iTempPos >= 0)
            {
                battlePets[selectedPet.iTempPos] = null;
                selectedPet.iTempPos = -1;
                allPets.Add(selectedPet);
                allPets.Sort();
            }
            selectedPet = null;
            return true;
        }
        // 单机测试
        Rect outRect = new Rect(guiRes.rects[4]);
        if (allPets.Count < MIN_PET)
        {
            for (int i = 0; i < allPets.Count; i++) 
            {
                outRect.x = (i % 3) * guiRes.rects[38].width;
                outRect.y = (i / 3) * guiRes.rects[38].height + slide.CurrSlidePos;
                // Cell rects are group-local, so rect 5's origin is added before comparing with
                // the screen position.
                outRect.x += guiRes.rects[5].x;
                outRect.y += guiRes.rects[5].y;
                if (outRect.Contains(touchPos))
                {
                    // Pets with isHad false cannot be picked up; a tip window opens instead.
                    if (!allPets[i].isHad)
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("未拥有的宠物无法上阵!")));
                        return true;
                    } 
                    selectedPet = allPets[i];
                    return true;
                }
            }
        }
        else
        {
            int idx = 0;
            foreach (PetData pet in allPets)
            {
                outRect.x = (idx % 3) * guiRes.rects[38].width;
                outRect.y = (idx / 3) * guiRes.rects[38].height + slide.CurrSlidePos;
                outRect.x += guiRes.rects[5].x;
                outRect.y += guiRes.rects[5].y;
                if (outRect.Contains(touchPos))
                {
                    if (!allPets[idx].isHad)
                    {
                        Control.guiManager.OpenGUI(new TipsInfoGUI(2, S._("未拥有的宠物无法上阵!")));
                        return true;
                    }
                    selectedPet = allPets[idx];
                    return true;
                }
                idx++;
            }
        }
        return false;
    }

    private bool CheckBattlePetArea(Vector2 touchPos, bool down)
    {
        for(int i=0;i<battlePetRects.Length;i++)
        {
            if (battlePetRects[i].Contains(touchPos))
            {
                if (down)
                {
                    // A press on an empty slot sets selectedPet to null, so nothing is dragged.
                    selectedPet = battlePets[i];
                }
                else
                {
                    // Moving between slots: if the target is taken, the two pets swap. For
                    // example, A from slot 0 dropped onto B in slot 2 leaves B in slot 0 and A in
                    // slot 2, each with a matching iTempPos. Otherwise the source slot is emptied.
                    if (selectedPet.iTempPos >= 0)
                    {
                        if (battlePets[i] != null)
                        {
                            battlePets[selectedPet.iTempPos] = battlePets[i];
                            battlePets[selectedPet.iTempPos].iTempPos = selectedPet.iTempPos;
                            selectedPet.iTempPos = i;
                            battlePets[i] = selectedPet;
                        }
                        else
                        {
                            battlePets[selectedPet.iTempPos] = null;
                            selectedPet.iTempPos = i;
                            battlePets[i] = selectedPet;
                        }
                    }
                    else
                    {
                        // Moving from the grid: any pet already in the slot goes back to the grid
                        // with iTempPos -1, and the dragged pet leaves the grid.
                        selectedPet.iTempPos = i;
                        if (battlePets[i] != null)
                        {
                            battlePets[i].iTempPos = -1;
                            allPets.Add(battlePets[i]);
                        }
                        battlePets[i] = selectedPet;
                        allPets.Remove(selectedPet);
                        allPets.Sort();
                    }
                    selectedPet = null;
                }
                return true;
            }
        }
        return false;
    }

    public int CurrentClickButton()
    {
        return -1;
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
        // The code is stored on the GUI manager before the focus and guide checks, so ignored
        // clicks still set it.
        Control.guiManager.currentEventType = eventType;
        if (!gdata.isFocus)
        {
            return;
        }
		if (!Control.myGuideManager.CanTriggerUiEvent())
		{
			return;
		}
        if (eventType < 101)
        {
            Control.audioManager.PlaySound("ui/anjian", 0, 0);
        }
        switch (eventType)
        {
            case 0:
                Control.guiManager.CloseGUI(gdata.id);
                break;
            case 1:
                    // Confirm saves the three slots through PetManager, re-sorts
                    // PetManager.AllPets, sets Pos to -1 on every pet still in the grid and closes
                    // the window.
                    if (battlePets != null)
                    {
                        PetManager.SaveBattlePet(battlePets);
                        PetManager.AllPets.Sort();
                    }
                    for (int i = 0; i < allPets.Count; i++)
                    {
                        allPets[i].Pos = -1;
                    }
                    Control.guiManager.CloseGUI(gdata.id);
                break;
        }
    }

    public void SetFoucs(bool ok)
    {
        gdata.isFocus = ok;
    }

    public void SetGUIResourceList()
    {
    }

}

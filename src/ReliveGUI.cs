/*
 * Shows the knockout dialog that offers to revive the player, either for free or for an ingot cost
 * read from SceneManager.sceneCore. The constructor works out the remaining revive count and the
 * cost, Init formats the two info lines once, and Window draws the revive button, a close button
 * and the text. GUIEvent revives through the player manager and charges ingots when paid. If the
 * player cannot pay, it opens a store prompt. On close it shows the failed-stage result and closes
 * the dialog.
 */
using UnityEngine;

public class ReliveGUI : IGUI
{
    private GuiData gdata;
    private GUIResource guiRes;

    private string strConsumeInfo;
    private string strReliveTimeInfo;

    private int iSurTime;    //剩余复活次数
    private int iMaxTime;    //最大复活次数
    private int iConsume;     //元宝消耗数量

    bool freeRelive;
    public ReliveGUI(bool free = false)
    {
       
        this.iMaxTime = SceneManager.sceneCore.iReliveCount;                                          
        // Remaining revives are the stage total minus those already used, read once at
        // construction. For example, 3 allowed and 1 used shows 2/3.
        this.iSurTime = iMaxTime - Control.sceneManager.ReliveTime ;
        this.iConsume = SceneManager.sceneCore.iReliveConsume;
        freeRelive = free;
        // A free revive sets the cost to 0, so the cost line formatted in Init shows 0.
        if (freeRelive)
        {
            iConsume = 0;
        }
    }

    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_ReliveGUI;

        guiRes = new GUIResource("ReliveGUI");
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        // The dialog is centred on the screen instead of placed at the layout origin.
        gdata.x = (Screen.width - gdata.width) / 2;
        gdata.y = (Screen.height - gdata.height) / 2;
        
        strConsumeInfo = string.Format(S._("<color={0}>马上要通关了，是否花费<color={1}>{2}</color>元宝立即复活？</color>"),
            CommonText.strTextColors[16],CommonText.strTextColors[4],iConsume);
        strReliveTimeInfo = string.Format(S._("<color={0}>本关卡剩余复活次数:<color={1}>{2}</color>/{3}</color>"), CommonText.strTextColors[16], CommonText.strTextColors[4], iSurTime,iMaxTime);
    }

    void Free()
    {    
        gdata = null;    
        guiRes.Free();      
    }
    public void Open()
    {
        gdata.isShow = true;
    }

    public void Close()
    {
        Free();
    }

    public void Action()
    {
        if (gdata != null && gdata.isShow)
        { }
    }

    public void Draw()
    {
        if (gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            QuestionWindow(gdata.id);
            GUI.EndGroup();
        }
    }
    private void QuestionWindow(int windowId)
    {
        GUI.DrawTexture(guiRes.rects[5], guiRes.images[5]);
        // The free variant sends event 2, which revives without checking or charging ingots. The
        // paid variant sends event 1.
        if (freeRelive)
        {
            if (MyGUI.Button(guiRes.rects[2], S._("免 费 复 活"), CommonStyle.orangeSquareBtnStyle))
            {
                GUIEvent(2);                            
            }

        }
        else
        {
            if (MyGUI.Button(guiRes.rects[2], S._("立 刻 复 活"), CommonStyle.orangeSquareBtnStyle))
            {
                GUIEvent(1);                             
            }
        }
        if (GUI.Button(guiRes.rects[76], string.Empty, CommonStyle.closeBtnStyle))
        {
            GUIEvent(0);
			// Drawing stops right after the close event, so the text is not drawn in the frame the
			// dialog is being closed.
			return;
        }
        GUI.Label(guiRes.rects[6],S._("十分遗憾，你已被击倒！"), CommonText.str24middleStyles[16]);
        GUI.Label(guiRes.rects[3],strConsumeInfo, CommonText.str16middleStyles[0]);
        GUI.Label(guiRes.rects[7], strReliveTimeInfo, CommonText.str16middleStyles[0]);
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
        // currentEventType is set before the focus and guide checks, so it changes even when the
        // event is then ignored.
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

        if (eventType < 101)
        {
            Control.audioManager.PlaySound("ui/anjian");
        }
        switch (eventType)
        {
            case 0:
                Control.sceneManager.DisplayFailedFuben();
                Control.guiManager.CloseGUI(gdata.id);   
                break;

            case 1:          //点击立刻复活按钮
                // The player must hold at least iConsume ingots. The revive runs first and the
                // cost is deducted after it, so 50 ingots at a cost of 20 leaves 30.
                if (iConsume <= PlayerManager.currRecord.Ingot)
                {      
                    Control.playerManager.HandleRelivePlayer();            
                    PlayerManager.currRecord.ModifyIngot(-iConsume);
                }
                else
                {
                    // When the player is short of ingots, a focus tip opens with TurnToStore
                    // passed as its callback, which opens the ingot store.
                    Control.guiManager.OpenGUI(new FocusTipsInfoGUI(0.5f, S._("元宝不足,跳转商城.."), false, TurnToStore));
                }
                break;
            case 2:
                // Neither revive case closes this dialog itself.
                Control.playerManager.HandleRelivePlayer();
                break;
        }
    }

    public void TurnToStore()
    {
        Control.guiManager.OpenGUI(new StoreGUI(EStoreType.EIngot));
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

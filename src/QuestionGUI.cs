/*
 * Shows a confirmation dialog with a question and two buttons, and passes the choice to the
 * IGUIEvent given to the constructor. The OK button sends event 1, which calls ProcessOK. The
 * cancel button sends event 2, which calls ProcessCancel. Event 0 also calls ProcessCancel, or
 * closes the dialog itself when no handler was given. On OK or cancel the dialog does not close
 * itself, so the handler must react. Close releases the resource and all references through Free.
 */
using UnityEngine;

public class QuestionGUI : IGUI
{
    #region 私有字段
    private GUIResource guiRes;
    private GuiData gdata;
    private IGUIEvent guievent;
    private string question;
    private string strCancelBtn;
    private string strOKBtn;
    private GUIStyle strQuestionStyle;
    private GUIStyle okBtnStyle;
    private GUIStyle canleBtnStyle;
    private bool isGrayOkBtn;
    #endregion

    #region 构造函数
    /// <summary>
    /// 确认界面
    /// 在当前游戏界面中弹出提示信息，分“确定”、“取消”两个选项。
    /// 点击“确认”，执行任务执行类传入的ProcessOK()方法；
    /// 点击“取消”，执行任务执行类传入的ProcessCancel()方法。
    /// 点击任意界面的关闭，也代表选择“取消”操作。
    /// </summary>
    public QuestionGUI(string question, IGUIEvent guievent, bool grayOkBtn = false, GUIStyle strStyle = null)
    {
        this.question = question;
        this.guievent = guievent;
        strCancelBtn = S._("取  消");
        strOKBtn = S._("确  定");
        this.strQuestionStyle = strStyle;
        isGrayOkBtn = grayOkBtn;

        if (strQuestionStyle == null)
            strQuestionStyle = CommonText.str26middleStyles[9];
    }
    /// <summary>
    /// Works like the first constructor but takes a caller-chosen OK label. A null style falls back
    /// to str26middleStyles[9].
    /// </summary>
    public QuestionGUI(string question, string okBtnName, IGUIEvent guievent, bool grayOkBtn = false, GUIStyle strStyle = null)
    {
        this.question = question;
        this.guievent = guievent;
        strOKBtn = okBtnName;
        this.strQuestionStyle = strStyle;
        strCancelBtn = S._("取  消");
        if (strQuestionStyle == null)
            strQuestionStyle = CommonText.str26middleStyles[9];
        isGrayOkBtn = grayOkBtn;
    }
    #endregion

    #region 接口实现
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_QuestionGUI;

        guiRes = new GUIResource("QuestionGUI");
        gdata.width = guiRes.width;
        gdata.height = guiRes.height;
        gdata.x = guiRes.ox;
        gdata.y = guiRes.oy;
        if (strQuestionStyle == null)
            strQuestionStyle = CommonText.str26middleStyles[16];

        if (isGrayOkBtn)
        {
            okBtnStyle = CommonStyle.bigGreenSquareBtnStyle;              //中间没有背景的按钮，使用默认按钮
            canleBtnStyle = CommonStyle.orangeSquareBtnStyle;
        }
        else
        {
            okBtnStyle = CommonStyle.bigGreenSquareBtnStyle;              //中间没有背景的按钮，使用默认按钮
            canleBtnStyle = CommonStyle.orangeSquareBtnStyle;
        }
    }
    /// <summary>
    /// Releases the layout resource and drops the question, style, handler and gdata. Draw then
    /// does nothing because it checks gdata for null.
    /// </summary>
    void Free()
    {
        if (guiRes != null)
        {
            guiRes.Free();
            guiRes = null;
        }
        question = null;
        gdata = null;
        guievent = null;
        strQuestionStyle = null;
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
    }

    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            QuestionWindow(gdata.id);
            GUI.EndGroup();
        }
    }

    private void QuestionWindow(int windowId)
    {
        Graphics.DrawTextureWithPixBorder(guiRes.rects[2], guiRes.images[2], 60);

        MyGUI.Label(guiRes.rects[15], question, strQuestionStyle, 1.0f);
        if (MyGUI.Button(guiRes.rects[4], strCancelBtn, canleBtnStyle))
        {
            GUIEvent(2);                             //虚拟提交按钮点击事件
			// Drawing stops right after the cancel event, so the OK button is not drawn or tested
			// in the same frame after the handler has run.
			return;
        }
        if (MyGUI.Button(guiRes.rects[23], strOKBtn, okBtnStyle))
        {
            GUIEvent(1);                             //虚拟提交按钮点击事件
        }
    }

    public int CurrentClickButton()
    {
        // Returns -1 here, the initial value of currentclientbtnIndex, which this class never
        // changes.
        return currentclientbtnIndex;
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
        // Only focus and the guide manager are checked here; the input manager's state is not
        // consulted, unlike in the other panels.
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
        if (eventType == 0)
        {
            // With no handler, event 0 closes the dialog directly. With a handler, closing is left
            // to ProcessCancel.
            if (guievent != null)
            {
                guievent.ProcessCancel();
            }
            else
            {
                Control.guiManager.CloseGUI(gdata.id);
            }
        }
        else if (eventType == 1)
        {
            if (guievent != null)
                guievent.ProcessOK();

        }
        else if (eventType == 2)
        {
            // A cancel with no handler does nothing, so a dialog built without one can only be
            // left through event 0.
            if (guievent != null)
            {
                guievent.ProcessCancel();
            }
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

    private int currentclientbtnIndex = -1;
}

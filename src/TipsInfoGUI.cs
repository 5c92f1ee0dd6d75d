/*
 * Shows a timed text pop-up that slides upward briefly and then asks to be closed. A constructor
 * stores the text, colour and duration; Init builds two label styles, strips markup for a black
 * shadow copy, and sizes and places the box from an estimated line count. Each frame Action counts
 * down and, on expiry, routes the close through GUIEvent(0), which lets the guide manager veto,
 * then asks the GUI manager to close this pop-up and runs the optional end callback. Draw paints
 * the background and the text three times: two black copies one pixel apart and the coloured text
 * on top.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class TipsInfoGUI : IGUI
{
    public delegate void TipsEnd();

    /// <summary>
    /// Width of the text column, scaled horizontally; Init also treats it as the wrap width when
    /// estimating how many lines the text needs.
    /// </summary>
    private float fDefaultLen = 400f * Utils.scaleX;

    /// <summary>
    /// Total upward slide; Action spreads it over fDefaultMoveTime, so at scaleY 1 the box moves 50
    /// / 0.3, about 167 pixels per second.
    /// </summary>
    private float fDefaultMoveDis = 50f * Utils.scaleY;

    private float fDefaultMoveTime = 0.3f;

    private GuiData gdata;

    private GUIStyle strMiddleStyle;

    private GUIStyle strMiddleBlackStyle;

    private Color descColor;

    private string content;

    /// <summary>
    /// Copy of content with markup removed, used by the black shadow labels; filled in Init.
    /// </summary>
    private string contentToBlack;

    /// <summary>
    /// Clock origin for both the countdown and the slide; set in Init and reset by Action when the
    /// countdown expires.
    /// </summary>
    private float startTime;

    private bool isShowLeftTime;

    /// <summary>
    /// Seconds remaining, recomputed each Action and drawn truncated to a whole number when
    /// isShowLeftTime is set.
    /// </summary>
    private float leftTime;

    /// <summary>
    /// Lifetime in seconds; both timed constructors turn zero or negative input into 3.
    /// </summary>
    private float time;

    private TipsInfoGUI.TipsEnd endEvent;

    /// <summary>
    /// endEvent may be null, since GUIEvent checks it before calling; the text colour is
    /// CommonText.textColors[10].
    /// </summary>
    public TipsInfoGUI(float time, string content, bool isShowLeftTime = false, TipsInfoGUI.TipsEnd endEvent = null)
    {
        this.isShowLeftTime = isShowLeftTime;
        this.content = content;
        this.descColor = CommonText.textColors[10];
        this.time = time;
        this.endEvent = endEvent;
        // e.g. time 0 or -2 becomes 3 seconds; passing -1 here also becomes 3, so only the
        // content-only constructor keeps -1.
        if (this.time <= 0f)
        {
            this.time = 3f;
        }
    }

    /// <summary>
    /// Same as the first constructor but with a caller-chosen text colour; this overload takes no
    /// end callback.
    /// </summary>
    public TipsInfoGUI(float time, string content, Color color, bool isShowLeftTime = false)
    {
        this.isShowLeftTime = isShowLeftTime;
        this.content = content;
        this.descColor = color;
        this.time = time;
        if (this.time <= 0f)
        {
            this.time = 3f;
        }
    }

    /// <summary>
    /// Time -1 is the marker Action checks to skip the countdown, so this tip never closes on its
    /// own. descColor uses the same text colour as the default constructor.
    /// </summary>
    public TipsInfoGUI(string content)
    {
        this.isShowLeftTime = false;
        this.content = content;
        this.descColor = CommonText.textColors[10];
        this.time = -1f;
    }

    public void SetGUIResourceList()
    {
    }

    /// <summary>
    /// Must run before Open and SetFoucs, which dereference gdata. The two styles share font, size,
    /// wrapping and alignment and differ only in text colour.
    /// </summary>
    public void Init()
    {
        this.gdata = new GuiData();
        this.gdata.isShow = false;
        this.gdata.id = GUIDef.GUI_TipsInfoGUI;
        this.strMiddleStyle = new GUIStyle();
        this.strMiddleStyle.font = CommonFont.commonFont;
        this.strMiddleStyle.fontSize = CommonFont.Size22;
        this.strMiddleStyle.normal.textColor = this.descColor;
        this.strMiddleStyle.alignment = TextAnchor.MiddleCenter;
        this.strMiddleStyle.wordWrap = true;
        this.strMiddleBlackStyle = new GUIStyle();
        this.strMiddleBlackStyle.normal.textColor = Color.black;
        this.strMiddleBlackStyle.alignment = TextAnchor.MiddleCenter;
        this.strMiddleBlackStyle.font = CommonFont.commonFont;
        this.strMiddleBlackStyle.fontSize = CommonFont.Size22;
        this.strMiddleBlackStyle.wordWrap = true;
        // Removes every run from an opening to the next closing angle bracket, e.g. "<b>Hi</b>"
        // becomes "Hi".
        this.contentToBlack = Regex.Replace(this.content, "<[^>]+>", string.Empty);
        Vector2 textSize = this.strMiddleStyle.CalcSize(new GUIContent(this.content));
        // Estimates wrapped lines from the single-line width: 900 pixels of text in a 400-pixel
        // column gives Ceil(2.25) = 3.
        int lineCount = (int)Mathf.Ceil(textSize.x / this.fDefaultLen);
        // Wrapped text is left-aligned in both styles; a single line stays centred.
        if (lineCount > 1)
        {
            this.strMiddleStyle.alignment = TextAnchor.MiddleLeft;
            this.strMiddleBlackStyle.alignment = TextAnchor.MiddleLeft;
        }
        // Explicit newlines add count + 1 lines on top of the width estimate, e.g. two newlines
        // add 3.
        int count = Regex.Matches(this.content, "\\n").Count;
        if (count > 0)
        {
            lineCount += count + 1;
        }
        lineCount++;
        this.gdata.width = this.fDefaultLen + 20f * Utils.scaleX;
        // Height is lineCount font-size steps plus 5 scaled pixels between lines; e.g. 3 wrapped
        // lines, no newlines, fontSize 22, scaleY 1: lineCount becomes 4 after the padding line,
        // height 4 * 22 + 15 = 103.
        this.gdata.height = (float)lineCount * this.strMiddleStyle.fontSize + (float)((lineCount - 1) * 5) * Utils.scaleY;
        // Centred horizontally; the top starts 300 scaled pixels down and the slide in Action then
        // raises it.
        this.gdata.x = ((float)Screen.width - this.gdata.width) * 0.5f;
        this.gdata.y = 300f * Utils.scaleY;
        // The countdown and the slide start here at Init, not at Open.
        this.startTime = Time.time;
    }

    /// <summary>
    /// Draw, StringWindow and the slide step in Action check gdata for null, so they do nothing
    /// after this.
    /// </summary>
    private void Free()
    {
        this.gdata = null;
        this.content = null;
        this.strMiddleStyle = null;
        this.strMiddleBlackStyle = null;
    }

    public void Open()
    {
        this.gdata.isShow = true;
    }

    public void Close()
    {
        this.Free();
    }

    /// <summary>
    /// Called every frame. Resetting startTime before GUIEvent(0) restarts the clock, so if the
    /// guide manager blocks the close the tip tries again after another full period.
    /// </summary>
    public void Action()
    {
        if (this.time != -1f)
        {
            if (Time.time - this.startTime >= this.time)
            {
                this.startTime = Time.time;
                this.GUIEvent(0);
                return;
            }
            // e.g. time 3 with 1.2 seconds elapsed gives leftTime 1.8, drawn as (1).
            this.leftTime = this.time - (Time.time - this.startTime);
        }
        // The slide also runs for tips without a countdown, since it is outside the time check.
        if (this.gdata != null && Time.time - this.startTime <= this.fDefaultMoveTime)
        {
            // Per-frame distance is rate times deltaTime, so the total comes to about
            // fDefaultMoveDis at any frame rate.
            this.gdata.y -= this.fDefaultMoveDis / this.fDefaultMoveTime * Time.deltaTime;
        }
    }

    public void Draw()
    {
        if (this.gdata != null && this.gdata.isShow)
        {
            // The group makes StringWindow's rectangles relative to the box's top-left corner.
            GUI.BeginGroup(new Rect(this.gdata.x, this.gdata.y, this.gdata.width, this.gdata.height));
            this.StringWindow(this.gdata.id);
            GUI.EndGroup();
        }
    }

    private void StringWindow(int id)
    {
        if (this.gdata == null)
        {
            return;
        }
        // Without the background texture only the text is drawn.
        if (CommonTexture2.TipsInfoBG != null)
        {
            Graphics.DrawTextureWithPixBorder(new Rect(0f, 0f, this.gdata.width, this.gdata.height), CommonTexture2.TipsInfoBG, 20);
        }
        // The countdown variant appends the remaining whole seconds in parentheses to all three
        // labels.
        if (this.isShowLeftTime)
        {
            // Two black copies offset one pixel up-left and down-right outline the text; the
            // coloured label drawn last sits on top. The column x is (420 - 400) / 2 = 10 at scale
            // 1.
            GUI.Label(new Rect((this.gdata.width - this.fDefaultLen) / 2f - 1f, -1f, this.fDefaultLen, this.gdata.height), this.contentToBlack + "(" + (int)this.leftTime + ")", this.strMiddleBlackStyle);
            GUI.Label(new Rect((this.gdata.width - this.fDefaultLen) / 2f + 1f, 1f, this.fDefaultLen, this.gdata.height), this.contentToBlack + "(" + (int)this.leftTime + ")", this.strMiddleBlackStyle);
            GUI.Label(new Rect((this.gdata.width - this.fDefaultLen) / 2f, 0f, this.fDefaultLen, this.gdata.height), this.content + "(" + (int)this.leftTime + ")", this.strMiddleStyle);
            
        }
        else
        {
            GUI.Label(new Rect((this.gdata.width - this.fDefaultLen) / 2f - 1f, -1f, this.fDefaultLen, this.gdata.height), this.contentToBlack, this.strMiddleBlackStyle);
            GUI.Label(new Rect((this.gdata.width - this.fDefaultLen) / 2f + 1f, 1f, this.fDefaultLen, this.gdata.height), this.contentToBlack, this.strMiddleBlackStyle);
            GUI.Label(new Rect((this.gdata.width - this.fDefaultLen) / 2f, 0f, this.fDefaultLen, this.gdata.height), this.content, this.strMiddleStyle);
        }
    }

    /// <summary>
    /// Records the event type on the GUI manager before the guide manager check; a veto leaves the
    /// tip open and skips endEvent.
    /// </summary>
    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIEventType = eventType;
        if (!Control.myGuideManager.CanTriggerUiEvent(false))
        {
            return;
        }
        if (eventType == 0)
        {
            // GUI_TipsInfoGUI is the id Init gives this pop-up. endEvent runs only after the close.
            Control.guiManager.CloseGUI(GUIDef.GUI_TipsInfoGUI);
            if (this.endEvent != null)
            {
                this.endEvent();
            }
        }
    }

    /// <summary>
    /// Needs gdata, so it is only valid between Init and Close.
    /// </summary>
    public void SetFoucs(bool ok)
    {
        this.gdata.isFocus = ok;
    }

    /// <summary>
    /// Always 0; the pop-up draws only labels and has no buttons.
    /// </summary>
    public int CurrentClickButton()
    {
        return 0;
    }

    public void DrawHintBox(Rect targetposition, bool showme, HintType type)
    {
    }

    public GuiData GetGUIData()
    {
        return this.gdata;
    }
}

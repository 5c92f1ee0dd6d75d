/*
 * Shows a timed tip box: word-wrapped text drawn over an optional bordered background, with a
 * black shadow behind it. Init measures the text to size the box, centers it horizontally and
 * records the start time. Each frame, Action slides the box upward during its first
 * fDefaultMoveTime seconds and, for a positive duration, counts down. When the duration ends it
 * sends a close event through GUIEvent, which asks the GUI manager to close this tip and then runs
 * the optional TipsEnd callback. Init must run before Open, Action or Draw, because they use gdata
 * and the styles it creates.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class FocusTipsInfoGUI : IGUI
{
    private GuiData gdata;
    /// <summary>
    /// Width of the text column in scaled pixels. Init makes the box 20 scaled pixels wider, and
    /// StringWindow offsets each label by half the difference, 10 * Utils.scaleX, to center it.
    /// </summary>
    private float fDefaultLen = 400f * Utils.scaleX;
    private float fDefaultMoveDis = 50f * Utils.scaleY;
    /// <summary>
    /// With fDefaultMoveDis this sets the rise speed Action uses: distance over time, per second.
    /// At scaleY 1 the box climbs about 50 px during its first 0.3 s.
    /// </summary>
    private float fDefaultMoveTime = 0.3f;
    private GUIStyle strMiddleStyle;
    private GUIStyle strMiddleBlackStyle;
    private Color descColor;
    private string content;
    /// <summary>
    /// Init builds this by removing every &lt;...&gt; tag from content. It is drawn in black one
    /// pixel up-left and one pixel down-right, behind the colored text.
    /// </summary>
    private string contentToBlack;
    private float startTime;
    private bool isShowLeftTime;
    private float leftTime;
    /// <summary>
    /// Display duration in seconds. A value of -1 turns off both the timed close and the countdown
    /// update in Action.
    /// </summary>
    private float time;
    private TipsEnd endEvent;

    public FocusTipsInfoGUI(float time, string content, bool isShowLeftTime = false, TipsEnd endEvent = null)
    {
        this.isShowLeftTime = isShowLeftTime;
        this.content = content;
        this.descColor = CommonText.textColors[10];
        this.time = time;
        this.endEvent = endEvent;
        // A zero or negative duration becomes 3 seconds, so -1 can only come from the content-only
        // constructor.
        if (this.time<=0)
        {
            this.time = 3;
        }
    }
    /// <summary>
    /// Works like the first constructor, but takes a caller-chosen color and sets no end callback.
    /// </summary>
    public FocusTipsInfoGUI(float time, string content, Color color, bool isShowLeftTime = false)
    {
        this.isShowLeftTime = isShowLeftTime;
        this.content = content;
        this.descColor = color;
        this.time = time;
        if (this.time <= 0)
        {
            this.time = 3;
        }
    }
    public FocusTipsInfoGUI(string content)
    {
        this.isShowLeftTime = false;
        this.content = content;
        // No timer is set, so the tip stays until something else closes it. descColor keeps its
        // default value.
        this.time = -1;
    }
    public void SetGUIResourceList()
    {

    }
    public void Init()
    {
        gdata = new GuiData();
        gdata.isShow = false;
        gdata.id = GUIDef.GUI_FocusTipsInfoGUI;
        strMiddleStyle = new GUIStyle();
        strMiddleStyle.font = CommonFont.commonFont;
        strMiddleStyle.fontSize = CommonFont.Size22;
        strMiddleStyle.normal.textColor = descColor;
        strMiddleStyle.alignment = TextAnchor.UpperCenter;
        strMiddleStyle.wordWrap = true;
        strMiddleBlackStyle = new GUIStyle();
        strMiddleBlackStyle.normal.textColor = Color.black;
        strMiddleBlackStyle.alignment = TextAnchor.UpperCenter;
        strMiddleBlackStyle.font = CommonFont.commonFont;
        strMiddleBlackStyle.fontSize = CommonFont.Size22;
        strMiddleBlackStyle.wordWrap = true;
      
        contentToBlack = Regex.Replace(content, "<[^>]+>", string.Empty);
        // Estimates the line count as the unwrapped text width divided by the column width,
        // rounded up. For example, 1000 px of text in a 400 px column gives ceil(2.5) = 3 lines.
        // Any wrapping switches both styles to left alignment.
        var Size = strMiddleStyle.CalcSize(new GUIContent(content));
        int fundNum = (int)Mathf.Ceil(Size.x / fDefaultLen);
        if (fundNum > 1)
        {
            strMiddleStyle.alignment = TextAnchor.UpperLeft;
            strMiddleBlackStyle.alignment = TextAnchor.UpperLeft;
        }
        // Newlines add their count plus one more line, so two newlines add 3. One padding line is
        // then added in every case.
        int matchNum = Regex.Matches(content, "\\n").Count;
        if (matchNum > 0)
            fundNum += matchNum + 1;
        fundNum += 1;
        gdata.width = fDefaultLen + 20f * Utils.scaleX;
        // Height is the line count times the font size, plus a 5 * scaleY gap between lines. For
        // example, 4 lines at size 22 with scaleY 1 give 88 + 15 = 103.
        gdata.height = fundNum * strMiddleStyle.fontSize + (fundNum - 1) * 5 * Utils.scaleY;
        gdata.x = (Screen.width - gdata.width) * 0.5f;
        gdata.y = 300 * Utils.scaleY;    
        // startTime anchors both the auto-close timer and the upward slide in Action.
        startTime = Time.time;
    }
    private void Free()
    {
        gdata = null;
        content = null;
        strMiddleStyle = null;
        strMiddleBlackStyle = null;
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
        if (time!=-1)
        {
            // The timer restarts before the close event goes out. If the guide manager blocks the
            // event, another full duration passes before the next attempt.
            if (Time.time - startTime >= time)
            {
                startTime = Time.time;
                GUIEvent((int)GUIEventType.guiClose);
                return;
            }
            // For example, time 3 with 1.2 s elapsed leaves 1.8, which is shown as "(1)" because
            // StringWindow truncates it to int.
            leftTime = time - (Time.time - startTime);
        }
        // The box moves up only while still within fDefaultMoveTime of startTime. The gdata check
        // covers the case after Close, which sets gdata to null.
        if (gdata != null && Time.time - startTime <= fDefaultMoveTime)
        {
            gdata.y -= fDefaultMoveDis/fDefaultMoveTime*Time.deltaTime;
        }
    }
    public void Draw()
    {
        if (gdata != null && gdata.isShow)
        {
            GUI.BeginGroup(new Rect(gdata.x, gdata.y, gdata.width, gdata.height));
            StringWindow(gdata.id);
            GUI.EndGroup();
        }
    }
    private void StringWindow(int id)
    {
        if (gdata == null)
            return;
        if (CommonTexture2.TipsInfoBG!=null)
        {
            Graphics.DrawTextureWithPixBorder(new Rect(0, 0, gdata.width, gdata.height), CommonTexture2.TipsInfoBG,20);
        }
        if (isShowLeftTime)
        {
            // Two black copies offset by one pixel each way are drawn first, then the colored text
            // on top, giving the shadow. The bracketed countdown is appended to all three copies.
            GUI.Label(new Rect((gdata.width - fDefaultLen) / 2 - 1, -1, fDefaultLen, gdata.height), contentToBlack + "(" + (int)leftTime + ")", strMiddleBlackStyle);
            GUI.Label(new Rect((gdata.width - fDefaultLen) / 2+1 , 1, fDefaultLen, gdata.height), contentToBlack + "(" + (int)leftTime + ")", strMiddleBlackStyle);
            GUI.Label(new Rect((gdata.width - fDefaultLen) / 2 , 0, fDefaultLen, gdata.height), content + "(" + (int)leftTime + ")", strMiddleStyle);
        }
        else
        {
            GUI.Label(new Rect((gdata.width - fDefaultLen) / 2-1, -1, fDefaultLen, gdata.height), contentToBlack, strMiddleBlackStyle);
            GUI.Label(new Rect((gdata.width - fDefaultLen) / 2 + 1, 1, fDefaultLen, gdata.height), contentToBlack, strMiddleBlackStyle);
            GUI.Label(new Rect((gdata.width - fDefaultLen) / 2, 0, fDefaultLen, gdata.height), content, strMiddleStyle);       
        }
    }

    public void GUIEvent(int eventType)
    {
        Control.guiManager.currentGUIEventType = eventType;
        // The event type is stored first, so the GUI manager sees it even when the guide manager
        // vetoes the event.
        if (!Control.myGuideManager.CanTriggerUiEvent())
            return;
        switch (eventType)
        {
            case (int)GUIEventType.guiClose:
                // The tip is closed before the end callback runs.
                Control.guiManager.CloseGUI(GUIDef.GUI_FocusTipsInfoGUI);
                if (this.endEvent!=null)
                {
                    this.endEvent();
                }
                break;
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

    public delegate void TipsEnd();
}

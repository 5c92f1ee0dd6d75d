/*
 * Shows a waiting indicator while a request is pending: a rotating image and a message whose
 * trailing dots cycle. The constructor records which protocol id to wait for and an optional error
 * callback, and Init loads the layout from a GUIResource and centres it on screen. CallBack closes
 * the indicator when the matching id arrives; otherwise Action closes it after WAIT_REQ_TIME
 * seconds, clears netManager.isReq if set, and runs the error callback.
 */
using System;
using UnityEngine;

public class WaitForReqGUI : IGUI
{
    public delegate void ReqError();

    /// <summary>
    /// Timeout in seconds; Init copies it into fDuration, which Action counts down.
    /// </summary>
    private const float WAIT_REQ_TIME = 3f;

    /// <summary>
    /// Id values a caller can pass to the constructor and then to CallBack for matching.
    /// </summary>
    public const int PROTOCOL_PAY = 1;

    public const int PROTOCOL_EXCHANGE = 2;

    /// <summary>
    /// Three message frames that differ only in their number of trailing dots; Action cycles
    /// through them.
    /// </summary>
    private static string[] tips = new string[]
    {
        S.@_("请稍等，正在处理支付结果."),
        S.@_("请稍等，正在处理支付结果.."),
        S.@_("请稍等，正在处理支付结果...")
    };

    private GUIResource guiRes;

    private GuiData gdata;

    private float fDuration;

    private int reqMessageProtocol;

    /// <summary>
    /// Centre of rects[1], the image that rotates; computed in Init.
    /// </summary>
    private Vector2 pivot;

    /// <summary>
    /// Rotation in degrees, raised by 5 each frame and wrapped back to 0 at 360.
    /// </summary>
    private float fAngle;

    private WaitForReqGUI.ReqError reqError;

    /// <summary>
    /// Accumulated time scaled by fSpeed; its integer part selects the message frame.
    /// </summary>
    private float fInter;

    private float fSpeed = 5f;

    private string tip;

    public WaitForReqGUI(int id, WaitForReqGUI.ReqError error = null)
    {
        this.reqMessageProtocol = id;
        this.reqError = error;
    }

    /// <summary>
    /// Ignores ids other than the one given to the constructor. It reads gdata, so it must come
    /// after Init and before Close.
    /// </summary>
    public void CallBack(int id)
    {
        if (this.reqMessageProtocol == id)
        {
            Control.guiManager.CloseGUI(this.gdata.id);
        }
    }

    public void Init()
    {
        this.gdata = new GuiData();
        this.gdata.isShow = false;
        this.gdata.id = GUIDef.GUI_WaitForReqGUI;
        // Layout and textures come from this resource: rects[1] and images[1] for the rotating
        // image, rects[13] for the message.
        this.guiRes = new GUIResource("WaitForReqGUI", true, -1, -1, false);
        this.gdata.width = (float)this.guiRes.width;
        this.gdata.height = (float)this.guiRes.height;
        this.gdata.x = ((float)Screen.width - this.gdata.width) / 2f;
        this.gdata.y = ((float)Screen.height - this.gdata.height) / 2f;
        this.fDuration = WAIT_REQ_TIME;
        // e.g. rects[1] at (100, 50) with size 64 by 64 gives pivot (132, 82).
        this.pivot = new Vector2(this.guiRes.rects[1].x + this.guiRes.rects[1].width * 0.5f, this.guiRes.rects[1].y + this.guiRes.rects[1].height * 0.5f);
        this.tip = WaitForReqGUI.tips[0];
    }

    private void Free()
    {
        if (this.guiRes != null)
        {
            this.guiRes.Free();
            this.guiRes = null;
        }
        this.gdata = null;
    }

    public void Open()
    {
        this.gdata.isShow = true;
    }

    public void Close()
    {
        this.Free();
    }

    public void Action()
    {
        if (this.gdata != null && this.gdata.isShow)
        {
            // Rotation advances per frame, not per second, so its speed follows the frame rate.
            this.fAngle += 5f;
            if (this.fAngle >= 360f)
            {
                this.fAngle = 0f;
            }
            // Counts down only while positive, so the timeout branch runs once.
            if (this.fDuration > 0f)
            {
                this.fDuration -= Time.deltaTime;
                // On timeout the GUI is closed first, then the request flag is cleared, then the
                // caller is told.
                if (this.fDuration <= 0f)
                {
                    Control.guiManager.CloseGUI(this.gdata.id);
                    if (Control.netManager.isReq)
                    {
                        Control.netManager.isReq = false;
                    }
                    if (this.reqError != null)
                    {
                        this.reqError();
                    }
                }
            }
            this.fInter += Time.deltaTime * this.fSpeed;
            // e.g. fSpeed 5 and 0.5 seconds elapsed give fInter 2.5, so tips[2 % 3] is shown; the
            // frame changes five times a second.
            this.tip = WaitForReqGUI.tips[(int)this.fInter % WaitForReqGUI.tips.Length];
        }
    }

    public void Draw()
    {
        if (this.gdata != null && this.gdata.isShow)
        {
            GUI.BeginGroup(new Rect(this.gdata.x, this.gdata.y, this.gdata.width, this.gdata.height));
            this.QuestionWindow(this.gdata.id);
            GUI.EndGroup();
        }
    }

    private void QuestionWindow(int windowId)
    {
        // GUI.matrix is saved before rotating and restored right after, so only the image turns
        // and the label stays upright.
        Matrix4x4 matrix = GUI.matrix;
        GUIUtility.RotateAroundPivot(this.fAngle, this.pivot);
        GUI.DrawTexture(this.guiRes.rects[1], this.guiRes.images[1]);
        GUI.matrix = matrix;
        GUI.Label(this.guiRes.rects[13], this.tip, CommonText.str28middleStyles[0]);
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
        return this.gdata;
    }

    public void GUIEvent(int eventType)
    {
        if (!this.gdata.isFocus)
        {
            return;
        }
    }

    public void SetFoucs(bool ok)
    {
        this.gdata.isFocus = ok;
    }

    public void SetGUIResourceList()
    {
    }
}

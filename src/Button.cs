/*
 * An on-screen round button drawn with Unity's immediate-mode GUI. Each frame the caller passes
 * the same rect to Update, which reads input through Control.inputManager and returns true on
 * frames that count as a click, and then to Draw, which picks a texture from the press or toggle
 * state. A press counts as a click when it starts, and also at repeated intervals while held if
 * needTouchClick is set. A choice button also switches between open and close when released over
 * the circle. Update uses only the multi-touch path; UpdatePc is a mouse path that works on the
 * same state.
 */
using UnityEngine;

/// <summary>
/// 按钮
/// </summary>
public class Button
{
    public static int TYPE_NORMAL = 0;//正常按钮
    public static int TYPE_CHOICE = 1;//开关按钮
    public static int TYPE_NULL = 2;//占位按钮
    public static int STATUS_OPEN = 1;//开
    public static int STATUS_CLOSE = 2;//关

    /// <summary>
    /// With needTouchClick set, a held press gives one extra click each time this many seconds of
    /// Time.time pass, about five per second.
    /// </summary>
    private const float TOUCH_CLICK_INTER = 0.18f;//按住时每隔一段时间认为点击一次
    private GUIStyle style;//文字样式
    private int type;//按钮类型
    private int status;//开关状态
    private int fontSize;//字体大小
    private Texture2D upImage;//抬起图片
    private Texture2D downImage;//按下图片
    private bool isEnable;//按钮是否可用
    private bool isClick;//按钮是否按下

    /// <summary>
    /// Time of the last repeat click. hadRecordTouchTime is reset on every new press, so the first
    /// repeat comes a full interval after holding is first seen.
    /// </summary>
    private float fStartTime;
    private bool hadRecordTouchTime;
    public bool needTouchClick = false;//触摸时的点击事件
    private Vector2 pivot;//圆形按钮的圆心

    public Button(int btnType, Texture2D upImg, Texture2D downImg, bool needTouchClick=false)//构造方法
    {
        type = btnType;
        upImage = upImg;
        downImage = downImg;
        status = STATUS_OPEN;
        isEnable = true;
        isClick = false;
        this.needTouchClick = needTouchClick;
    }

    public void SetTex(Texture2D upImg, Texture2D downImg)//设置按钮的显示
    {
        upImage = upImg;
        downImage = downImg;
    }

    public void SetEnable(bool ok)//设置按钮是否可用
    {
        isEnable = ok;
    }

    public void SetStatus(bool status)//设置按钮的开闭
    {
        if (status)
        {
            this.status = STATUS_OPEN;
        }
        else
        {
            this.status = STATUS_CLOSE;
        }
    }

    /// <summary>
    /// A disabled button returns false without reading input, so isClick keeps its last value.
    /// </summary>
    public bool Update(Rect rect)//刷新按钮
    {
        if (isEnable)
        {
            return UpdateMobile(rect);
        }else{
            return false;
        }
    }

    /// <summary>
    /// 圆形按钮
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="point"></param>
    /// <returns></returns>
    private bool IsPointInCircleRect(Rect rect,Vector2 point) {

        // The hit area is a circle centred in the rect with radius half its width. For rect
        // (100,200,80,80) the centre is (140,240) and the radius is 40; point (170,240) is 30 away
        // and hits, while the corner (100,200) is about 56.6 away and misses.
        pivot.x = rect.x + rect.width * 0.5f;
        pivot.y = rect.y + rect.height * 0.5f;

        return Vector2.Distance(point,pivot) < rect.width * 0.5f;
    }

    public bool UpdatePc(Rect rect)//电脑上单点触摸
    {
        bool clicked = false;//是否按下了按钮中
        Vector2 loc = Control.inputManager.ScaledScreenMousePosition;//获取pc鼠标经过缩放后的坐标
        //先判断是否按下
        if (Control.inputManager.GetMouseButtonDown(0))
        {
            if (IsPointInCircleRect(rect, loc))
            {
                isClick = true;
                clicked = true;
                hadRecordTouchTime = false;
            }
            else{
                isClick = false;
            }
        }
        else if (Control.inputManager.GetMouseButtonUp(0))//松开鼠标
        {
            if (IsPointInCircleRect(rect, loc))
            {
                // The toggle happens on release inside the circle, wherever the press began.
                if (type == TYPE_CHOICE)//开关按钮
                {
                    status = (status == STATUS_OPEN) ? STATUS_CLOSE : STATUS_OPEN;
                }
            }
            hadRecordTouchTime = false;
            isClick = false;

        }else if(Control.inputManager.GetMouseButton(0) && needTouchClick && isClick)//按下了，需要间隔点击，
        {
            if (!hadRecordTouchTime)
            {
                fStartTime = Time.time;
                hadRecordTouchTime = true;
            }
            // Example: holding is first seen at t=1.00, the first repeat fires on the first frame
            // with t>=1.18, and the next fires 0.18 seconds after that.
            if (Time.time - fStartTime >= TOUCH_CLICK_INTER)
            {
                fStartTime = Time.time;
                clicked = true;
            }
        }

        return clicked;
    }

    public bool UpdateMobile(Rect rect)//multiTouch ,support per square touch 支持多点触控识别
    {
        bool clicked = false;//是否按下了按钮中
        int touchCount = Control.inputManager.GetTouchCount(); 
        if (touchCount > 0)//先判断是否按下
        {
            bool allUp = true;
            bool releasedOver = false;
            for (int i = 0;i< touchCount;i++ )
            {
                Touch touch = Control.inputManager.GetTouch(i);
                Vector2 loc = Control.inputManager.GetScaledTouchPos(i);//与pc不同
                if(IsPointInCircleRect(rect,loc)){
                    switch (touch.phase)
                    {
                        case TouchPhase.Began://按下事件
                            // A second finger landing while the button is already held does not
                            // count as a new click.
                            if (!isClick)
                            {
                                isClick = true;
                                clicked = true;
                                hadRecordTouchTime = false;
                            }
                            allUp = false;
                            break;
                        // An ended touch leaves allUp unchanged, so the toggle below happens only
                        // if no other touch is still pressing inside the circle in this frame.
                        case TouchPhase.Ended:
                            releasedOver = true;
                            break;
                        case TouchPhase.Canceled:
                            isEnable = true;
                            break;
                        case TouchPhase.Moved://移动条事件
                        case TouchPhase.Stationary://静止状态事件
                            if (needTouchClick && isClick)
                            {
                                if (!hadRecordTouchTime)
                                {
                                    fStartTime = Time.time;
                                    hadRecordTouchTime = true;
                                }
                                if (Time.time - fStartTime >= TOUCH_CLICK_INTER)
                                {
                                    fStartTime = Time.time;
                                    clicked = true;
                                }
                            }
                            allUp = false;
                            break;
                    }
                }
            }
            // allUp is also true when no touch lands inside the circle at all, so while fingers
            // rest elsewhere this branch runs every frame; a choice button flips status only when
            // a touch ended inside the circle.
            if (allUp)
            {
                isClick = false;
                if (type == TYPE_CHOICE && releasedOver)//开关按钮
                {
                    status = (status == STATUS_OPEN) ? STATUS_CLOSE : STATUS_OPEN;
                }
            }
        }else{
            // With no touches at all, the press state clears and no toggle happens.
            isClick = false;
        }
        return clicked;
    }

    public void Draw(Rect rect, string strContent)//绘制按钮
    {
        if (isEnable)
        {
            if (type == TYPE_NORMAL)//正常按钮
            {
                if (isClick)
                {
                    GUI.DrawTexture(rect, downImage);
                }
                else
                {
                    if (upImage){
                        GUI.DrawTexture(rect, upImage);
                   }
                }

                if (strContent != null && style != null) {
                    // Centring assumes each character is fontSize pixels wide. With rect width
                    // 200, fontSize 20 and a 4-character string, x = rect.x + (200-80)/2 = rect.x
                    // + 60.
                    float x = rect.x + (rect.width - strContent.Length * fontSize) / 2;//计算文字起始绘制坐标
                    float y = rect.y + (rect.height - fontSize) / 2;
                    GUI.Label(new Rect(x, y, rect.width, rect.height), strContent, style);
                }
            }
            else if (type == TYPE_CHOICE)//开关按钮
            {
                // A choice button ignores isClick and strContent and shows upImage while open and
                // downImage while closed.
                if (status == STATUS_OPEN)
                {
                    GUI.DrawTexture(rect, upImage);
                }
                else
                {
                    GUI.DrawTexture(rect, downImage);
                }
            }
        }else{
            
            // A disabled button shows upImage whatever its type, with the label if a style is set.
            GUI.DrawTexture(rect, upImage);

            if (strContent != null && style != null) {
                float x = rect.x + (rect.width - strContent.Length * fontSize) / 2;
                float y = rect.y + (rect.height - fontSize) / 2;
                GUI.Label(new Rect(x, y, rect.width, rect.height), strContent, style);
            }
        }
    }

    /// <summary>
    /// Only the texture references are dropped; type, status and press state stay as they were.
    /// </summary>
    public void Free()//释放按钮
    {
        upImage = null;
        downImage = null;
    }
}

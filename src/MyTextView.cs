/*
 * Turns a string carrying <Attr ...> markup into styled, measured text pieces and draws them with
 * Unity's immediate-mode GUI. The constructor runs ComputeContent, which walks the string, keeps a
 * stack of indices into attrArray, and hands each visible character to DoSetChar with the index on
 * top of the stack. DoSetString then merges neighbouring characters that share an index into
 * MyString segments, measures them, and breaks lines when a fixed width fills up. Draw places
 * those segments from the start position on every call and reports which button segment was
 * clicked; until SetStartPos is called, drawing starts at (0, 0).
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 自定义用于绘制字符串文本的帮助类
/// 容器：通过对文本进行预处理（Format）的方式向用户提供丰富多彩的显示效果。
/// </summary>
/// <remarks>
/// <para>
/// 标签 说明
/// 标签必须是连续书写, 并且标签的规则不区分大小写. 例如：其中类似<Btn THE>, '<', '>', 'THE'这三个字符为可显示字符
/// 
/// <Attr...> 属性标签。由标签头 <Attr 起始, > 结束。
/// 颜色  : <Attr C001ff00> 其中"C001d800"为"AARRGGBB"格式的颜色值。用<Attr CB>--黑色, <Attr CC>--青色. <Attr CG>--绿色, <Attr CL>--兰色, <Attr CM>--粉色, <Attr CR>--红色, <Attr CW>--白色, <Attr CY>--黄色,代替<Attr C...>。
/// 对齐  : <Attr A1>..<Attr A9>  (控制文本的左中右和顶中底的对齐方式, 1~3为底, 4~6为中, 7~9为顶). 
/// 大小  : <Attr S20> (控制字号大小)。
/// 索引  : <Attr E123> (记录被选中的索引)。
/// 字体  : <Attr BI> (控制粗体和斜体, 粗体只有简体汉字能实现, 繁体转简体路线图: <Attr BI><Attr CC><Attr S30> 青色 斜体  30大小)
/// </para>
/// </remarks>
public class MyTextView
{
    /// <summary>
    /// One visible character and the index of the attribute in attrArray that styles it; these
    /// exist only between ComputeContent and DoSetString.
    /// </summary>
    private class MyChar // 字符类
    {
        public char c;
        public int attrId;
    }

    /// <summary>
    /// A run of consecutive characters that share one attribute, measured with that attribute's
    /// style. Draw starts a new line after a run marked toNewLine.
    /// </summary>
    private class MyString // 字符串类
    {
        public string txt; // 字符串
        public int attrId; // 属性索引
        public float width;
        public float height;
        public int type;
        public bool toNewLine = false;
        public int iButtonEvent;
    }

    /// <summary>
    /// Style for a run of text. The tag parser clones the current attribute and edits the copy, so
    /// a nested tag inherits everything it does not change. An iButtonEvent of -1 means plain text,
    /// while 0 or more makes Draw render the run as a button.
    /// </summary>
    private class Attribute // 属性类
    {
        public Color textColor = Color.white;
        public int iSize = 0;
        public TextAnchor textAnchor = TextAnchor.MiddleCenter;
        public FontStyle fontStyle = FontStyle.Normal;
        public int iButtonEvent = -1;

        public Attribute(Color defaultColor, int size)
        {
            textColor = defaultColor;
            iSize = size;
            textAnchor = TextAnchor.MiddleCenter;
        }

        /// <summary>
        /// Copies all five fields into a new object, so edits to the copy never reach the attribute
        /// it came from; null gives null.
        /// </summary>
        public static Attribute Clone(Attribute attr)
        {
            if (attr == null)
                return null;

            return new Attribute(attr.textColor, attr.iSize)
            {
                textColor = attr.textColor, iSize = attr.iSize,
                textAnchor = attr.textAnchor, fontStyle = attr.fontStyle,
                iButtonEvent = attr.iButtonEvent
            };
        }
    }

    private string content; // 原始字符串

    /// <summary>
    /// Draw lays out and draws only while this is false; the constructor sets it false and nothing
    /// here changes it.
    /// </summary>
    private bool isFixedRange;
    // 格式化相关
    private bool isMultiColor;
    // 显示属性
    private float fWidth;
    /// <summary>
    /// Negative heights become 0. When the height is free, DoSetString grows it by each line's
    /// height.
    /// </summary>
    private float fHeight;
    /// <summary>
    /// Sum of line heights whether or not the height is fixed; RealRect reports it when the height
    /// is free.
    /// </summary>
    private float fRealHeight;
    private float fStartY;
    private float fStartX;
    private bool isFixedWidth;
    private bool isFixedHeight;

    private GUIStyle myStyle;

    private List<MyChar> charData;
    private List<MyString> stringData;
    private List<Attribute> attrArray;

    private int iFontSize;

    /// <summary>
    /// A width or height of -1 means that dimension is sized from the text, and a size of -1 picks
    /// CommonFont.Size28. Layout is computed once here, and no member changes the text, colour or
    /// sizes afterwards.
    /// </summary>
    public MyTextView(string text, Color color, float width = -1, float height = -1, int size = -1)
    {
        content = text;
        InitGUIStyle(color);

        if (size == -1)
        {
            size = CommonFont.Size28;
        }
        iFontSize = size;

        charData = new List<MyChar>();
        stringData = new List<MyString>();
        attrArray = new List<Attribute>();
        // Index 0 is the base of the attribute stack in ComputeContent and must exist before
        // parsing.
        attrArray.Add(new Attribute(color, iFontSize)); // 默认的属性, 中央对齐.

        fWidth = width;
        fHeight = height;

        if (fHeight < 0)
        {
            fHeight = 0;
        }

        isFixedRange = false;
        isFixedWidth = (fWidth != -1);
        // The test uses the original argument, so a negative height other than -1, such as -5,
        // counts as fixed and has already been clamped to 0 above.
        isFixedHeight = (height != -1);

        // Must run last, because it needs the style, font size and default attribute set above.
        ComputeContent(); // 格式化文字
    }

    /// <summary>
    /// 绘制字符串。
    /// </summary>
    /// <return>
    /// 按钮被触碰到的事件代号
    /// </return>
    public int Draw() // 绘制
    {
        // Without text nothing is drawn and -1 is returned.
        if (content == null)
            return -1;

        int iBtnEventId = -1;

        if (false == isFixedRange)
        {
            // Segments are laid out left to right from the start position. A segment marked
            // toNewLine moves the pen back to fStartX and down by curHeight, the tallest segment
            // height met so far.
            float curX = fStartX;
            float curY = fStartY;
            float curHeight = 0;

            for (int i = 0; i < stringData.Count; ++i)
            {
                Color recordColor = myStyle.normal.textColor;

                // Colour, size, style and alignment come from the segment's attribute; only the
                // colour is put back afterwards.
                myStyle.normal.textColor = attrArray[stringData[i].attrId].textColor;
                myStyle.fontSize = attrArray[stringData[i].attrId].iSize;
                myStyle.fontStyle = attrArray[stringData[i].attrId].fontStyle;
                myStyle.alignment = attrArray[stringData[i].attrId].textAnchor;

                // 绘制一段字符串
                Rect r = new Rect(curX, curY, stringData[i].width, stringData[i].height); // r1:标签区域

                GUI.Label(r, stringData[i].txt, myStyle);

                // A segment with an event id of 0 or more becomes a GUI.Button over the same
                // rectangle. Its id is returned when it is clicked, and if several are clicked,
                // the last one drawn wins.
                if (stringData[i].iButtonEvent >= 0)
                {
                    if (GUI.Button(r, stringData[i].txt, myStyle))
                    {
                        iBtnEventId = stringData[i].iButtonEvent;
                    }
                }
                else
                {
                    GUI.Label(r, stringData[i].txt, myStyle);
                }

                myStyle.normal.textColor = recordColor;

                curX += stringData[i].width;
                if (curHeight < stringData[i].height)
                    curHeight = stringData[i].height;

                if (stringData[i].toNewLine)
                {
                    curY += curHeight;
                    curX = fStartX;

                    if (isFixedHeight && (curY + curHeight - fStartY) > fHeight)
                        break; // 如果新的一行画不下，就结束绘制
                }
            }
        }

        // Still -1 unless a button segment was clicked during this call.
        return iBtnEventId;
    }

    /// <summary>
    /// 设置开始画的位置
    /// </summary>
    public void SetStartPos(float x, float y)
    {
        // Only moves the origin; the layout built in the constructor is reused as is.
        fStartX = x;
        fStartY = y;
    }

    public Rect RealRect
    {
        get
        {
            // The origin plus the laid-out width. The height is fHeight when fixed and the summed
            // line heights otherwise.
            Rect r = new Rect(fStartX, fStartY, fWidth, fHeight);
            if (false == isFixedHeight)
                r.height = fRealHeight;
            return r;
        }
    }

    public float Width
    {
        get
        {
            // The fixed width, or, when the width was free, the starting value grown by each
            // segment's width.
            return fWidth;
        }
    }

    public float Height
    {
        get
        {
            // The fixed (clamped) height, or the sum of line heights when the height is free.
            return fHeight;
        }
    }

    /// <summary>
    /// 初始化GUIStyle。
    /// </summary>
    private void InitGUIStyle(Color color)
    {
        // Base style; Draw overwrites its colour, size, style and alignment for each segment.
        myStyle = new GUIStyle();
        myStyle.font = CommonFont.commonFont;
        myStyle.fontSize = CommonFont.Size28;
        myStyle.normal.textColor = color;
        myStyle.alignment = TextAnchor.MiddleCenter;
        myStyle.fontStyle = FontStyle.Normal;
    }

    /// <summary>
    /// 格式化文本。
    /// </summary>
    private void ComputeContent()
    {
        // Null text leaves the view empty.
        if (content == null)
            return;

        // Stack of attrArray indices: an opening tag pushes its new attribute, </Attr> pops, and
        // the top of the stack styles each character. Index 0 stays at the bottom.
        List<int> attrIdList = new List<int>();
        attrIdList.Add(0); // 放入默认的属性

        int tp = content.Length;
        int i = 0;

        while (i < tp)
        {
            // A '<' counts as a tag start only with at least six more characters after it; nearer
            // the end it is plain text. Only the exact spelling "<Attr " opens a tag, while the
            // option letters inside it match in either case.
            if (content.Substring(i, 1) == "<" &&
                (i + 6) < tp)
            {
                int k = i;

                if (content[i + 1] == 'A' && content[i + 2] == 't' &&
                    content[i + 3] == 't' && content[i + 4] == 'r' &&
                    content[i + 5] == ' ')
                {// <Attr...
                    i = i + 6;

                    // The new attribute starts as a copy of the current top, so <Attr CR> inside
                    // <Attr S40> keeps size 40.
                    Attribute attr = Attribute.Clone(attrArray[attrIdList[attrIdList.Count - 1]]);
                    bool isEndOfTag = false; // ">"
                    bool isTagValid = false; // <Attr...>

                    // Reads option letters up to '>'. Unknown characters are skipped, and options
                    // can be mixed in one tag, as in "<Attr BCRS30>", which gives bold, red and
                    // size 30.
                    for (; i < tp && !isEndOfTag; ++i)
                    {
                        char c = content[i];

                        switch (c)
                        {
                            case '>':
                                isEndOfTag = true;
                                break;
                            case 'A': // 对齐方式 -- 1,2,3...9
                            case 'a':
                                // Digits after 'A' form a number, and 1–9 pick the anchor: the
                                // lower row for 1–3, the middle row for 4–6 and the upper row for
                                // 7–9, each row in the order centre, left, right. A5 gives
                                // MiddleLeft; 0 or more than 9 leaves the anchor unchanged and
                                // does not validate the tag.
                                int j = 0;
                                ++i;
                                while (i < tp)
                                {
                                    if (IsDigit(content[i]))
                                    {
                                        j = j * 10 + content[i] - '0';
                                        ++i;
                                        continue;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                if (j > 0 && j < 10)
                                {
                                    switch (j)
                                    {
                                        case 1:
                                            attr.textAnchor = TextAnchor.LowerCenter;
                                            break;
                                        case 2:
                                            attr.textAnchor = TextAnchor.LowerLeft;
                                            break;
                                        case 3:
                                            attr.textAnchor = TextAnchor.LowerRight;
                                            break;
                                        case 4:
                                            attr.textAnchor = TextAnchor.MiddleCenter;
                                            break;
                                        case 5:
                                            attr.textAnchor = TextAnchor.MiddleLeft;
                                            break;
                                        case 6:
                                            attr.textAnchor = TextAnchor.MiddleRight;
                                            break;
                                        case 7:
                                            attr.textAnchor = TextAnchor.UpperCenter;
                                            break;
                                        case 8:
                                            attr.textAnchor = TextAnchor.UpperLeft;
                                            break;
                                        case 9:
                                            attr.textAnchor = TextAnchor.UpperRight;
                                            break;
                                        default:
                                            break;
                                    }

                                    isTagValid = true;
                                }

                                // Steps back onto the last digit because the for loop's ++i moves
                                // past it; without this step, the character after the number would
                                // be skipped.
                                --i;
                                break;
                            case 'B': // 粗体
                            case 'b':
                                // Bold and italic replace each other, so the later letter wins
                                // instead of the two combining.
                                attr.fontStyle = FontStyle.Bold;
                                isTagValid = true;
                                break;
                            case 'I': // 斜体
                            case 'i':
                                attr.fontStyle = FontStyle.Italic;
                                isTagValid = true;
                                break;
                            // U validates the tag but changes no style.
                            case 'U': // 下划线
                            case 'u':
                                isTagValid = true;
                                break;
                            case 'E':
                            case 'e'://索引
                                // Digits after E become the button event id, so "E12" gives 12. A
                                // number too large for Int32 makes Parse throw; the catch steps
                                // back and sets isTagValid to false, and the last value that
                                // parsed is kept.
                                ++i;
                                // A tag ending right after "E", or text ending there, sets nothing.
                                if (i >= tp || content[i] == '>')
                                {
                                    --i;
                                    break;
                                }
                                else
                                {
                                    string iNum = string.Empty;
                                    while (i < tp)
                                    {
                                        if (IsDigit(content[i]))
                                        {
                                            try
                                            {
                                                isTagValid = true;
                                                iNum += content[i];
                                                attr.iButtonEvent = Int32.Parse(iNum);
                                            }
                                            catch (System.Exception e)
                                            {
                                                --i;
                                                isTagValid = false;
                                                break;
                                            }
                                            ++i;
                                        }
                                        else
                                        {
                                            --i;
                                            break;
                                        }
                                    }
                                }
                                break;
                            case 'C':
                            case 'c':
                                //颜色值
                                {
                                    // isSetted tells the hex check below whether a named colour
                                    // has already applied.
                                    bool isSetted = false;
                                    ++i;
                                    if (i >= tp || content[i] == '>')
                                    {
                                        --i;
                                        break;
                                    }
                                    // 如果是数字, 说明后面是自定义颜色值. Cffffffff
                                    if (!IsDigit(content[i]))
                                    { // 下面是预定义的颜色值
                                        switch (content[i])
                                        {
                                            // Black and cyan need ">" right after the letter (text
                                            // ending there sets nothing); the other named colours
                                            // do not check what follows.
                                            case 'B':
                                            case 'b':
                                                if (i + 1 < tp && content[i + 1] == '>')
                                                {
                                                    attr.textColor = Color.black;
                                                    isTagValid = true;
                                                    isSetted = true;
                                                }
                                                break;
                                            case 'C':
                                            case 'c':
                                                if (i + 1 < tp && content[i + 1] == '>')
                                                {
                                                    attr.textColor = Color.cyan;
                                                    isTagValid = true;
                                                    isSetted = true;
                                                }
                                                break;
                                            case 'G':
                                            case 'g':
                                                attr.textColor = Color.green;
                                                isTagValid = true;
                                                isSetted = true;
                                                break;
                                            case 'L':
                                            case 'l':
                                                attr.textColor = Color.blue;
                                                isTagValid = true;
                                                isSetted = true;
                                                break;
                                            case 'M':
                                            case 'm':
                                                attr.textColor = Color.magenta;
                                                isTagValid = true;
                                                isSetted = true;
                                                break;
                                            case 'R':
                                            case 'r':
                                                attr.textColor = Color.red;
                                                isTagValid = true;
                                                isSetted = true;
                                                break;
                                            case 'W':
                                            case 'w':
                                                attr.textColor = Color.white;
                                                isTagValid = true;
                                                isSetted = true;
                                                break;
                                            case 'Y':
                                            case 'y':
                                                attr.textColor = Color.yellow;
                                                isTagValid = true;
                                                isSetted = true;
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                    // When no named colour applied, eight hex digits in AARRGGBB
                                    // order are read, each pair scaled from 0–255 to 0–1:
                                    // "Cff00ff00" gives alpha 1, red 0, green 1 and blue 0. A
                                    // letter that failed as a named colour can still start a hex
                                    // value, so "Cbadc0ffe" is read as hex.
                                    if ((i + 7) < tp && !isSetted // 紧跟其后的是8个(position:0~7)
                                     && IsHex(content[i])
                                        && IsHex(content[i + 1])
                                        && IsHex(content[i + 2])
                                        && IsHex(content[i + 3])
                                        && IsHex(content[i + 4])
                                        && IsHex(content[i + 5])
                                        && IsHex(content[i + 6])
                                        && IsHex(content[i + 7])
                                            )
                                    {
                                        // 说明后面的8个字符全是颜色值
                                        string strA = content.Substring(i, 2);
                                        string strR = content.Substring(i + 2, 2);
                                        string strG = content.Substring(i + 4, 2);
                                        string strB = content.Substring(i + 6, 2);

                                        float a = (float)HexStringToInt(strA) / 255.0f;
                                        float r = (float)HexStringToInt(strR) / 255.0f;
                                        float g = (float)HexStringToInt(strG) / 255.0f;
                                        float b = (float)HexStringToInt(strB) / 255.0f;

                                        if (a < 0 || r < 0 | g < 0 || b < 0)// 表示解释出现错误，返回。
                                            return;

                                        attr.textColor = new Color(r, g, b, a);
                                        // Leaves i on the last hex digit; the for loop's ++i moves
                                        // past it.
                                        i = i + 7;
                                        isTagValid = true;
                                    }


                                    break;
                                }
                            case 'S':
                            case 's':// 文字大小
                                int iSize = 0;
                                ++i;

                                while (i < tp)
                                {
                                    if (IsDigit(content[i]))
                                    {
                                        iSize = iSize * 10 + content[i] - '0';
                                        ++i;
                                        continue;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // S0, or S with no digits, leaves the size unchanged and does not
                                // validate the tag.
                                if (iSize != 0)
                                {
                                    attr.iSize = iSize;
                                    isTagValid = true;
                                }

                                --i;
                                break;
                            default:
                                break;
                        }
                    }

                    // A closed, valid tag pushes its attribute. A closed tag that set nothing,
                    // such as "<Attr X>", is written out as visible text in the current style.
                    if (isEndOfTag)
                    { // 标签有'>'结尾
                        if (isTagValid)
                        {
                            attrIdList.Add(attrArray.Count);
                            attrArray.Add(attr);
                            attr = null;
                            isTagValid = false;
                        }
                        else
                        {
                            for (int j = k; j < i + 1; ++j)
                            {
                                DoSetChar(content[j], attrIdList[attrIdList.Count - 1]);
                            }
                        }
                    }
                    else
                    {
                        // No '>' was found before the end, so the tag is dropped; since the scan
                        // has reached the end, the text after it is dropped too.
                        attr = null;
                    }

                    continue;
                }
                else if (content[i + 1] == '/' && content[i + 2] == 'A'
                    && content[i + 3] == 't' && content[i + 4] == 't' && content[i + 5] == 'r' && content[i + 6] == '>')
                {
                    // </Attr> pops one level. The base attribute is never popped, so extra closing
                    // tags are consumed and ignored.
                    i += 7;
                    if (attrIdList.Count > 1)
                        attrIdList.RemoveAt(attrIdList.Count - 1);

                    continue;
                }
            }

            DoSetChar(content[i], attrIdList[attrIdList.Count - 1]);
            ++i;
        }

        attrIdList = null;

        // Grouping and measuring need the complete character list, so this runs once, at the end.
        DoSetString();
    }

    private void DoSetChar(char _c, int _aAttrId)
    {
        // Control characters below space are dropped. The exception is '\n', which is kept as a
        // character; DoSetString breaks lines only by width, not at the newline.
        if (_c < ' ' && _c != '\n')
        {
            return;
        }


        MyChar c = new MyChar();
        c.c = _c;
        c.attrId = _aAttrId;

        charData.Add(c);
    }

    private void DoSetString()
    {
        // With no visible characters there are no segments, and width and height stay as the
        // constructor set them.
        if (charData.Count <= 0)
            return;
        // temp is the open segment. It starts with the first character, and each loop step decides
        // whether character i joins it or starts a new segment.
        string temp = string.Empty + charData[0].c;
        int tempPos = 0;
        GUIStyle _style = new GUIStyle();
        _style.font = CommonFont.commonFont;
        float strLen = 0;
        float rHeight = 0;
        float rHeight_Add = 0;
        Vector2 s;

        s = new Vector2();
        // rHeight_Add holds the width of the segments already closed on the current line; rHeight
        // tracks segment heights for the line totals.
        for (int i = 1; i < charData.Count; ++i)
        {
            bool isNewLine = false;

            int tempId = charData[i - 1].attrId;

            _style.fontSize = attrArray[tempId].iSize;
            _style.alignment = attrArray[tempId].textAnchor;
            _style.fontStyle = attrArray[tempId].fontStyle;
            // Measured with the style of the open segment (character i-1), without character i.
            s = _style.CalcSize(new GUIContent(temp));

            strLen = (rHeight_Add + s.x);
            // A line is full once the closed segments plus the open text reach fWidth. With a free
            // width this never happens, so all the text stays on one line.
            isNewLine = isFixedWidth && (strLen >= fWidth);

            if (charData[i].attrId != charData[i - 1].attrId || isNewLine)
            {// 如果与前一个字符的attrId不一样, 就(多)加一条字符串.
                // On overshoot, the last character is taken back: i steps back and temp loses that
                // character, so it opens the next line. With fWidth 100 and "abcd" measuring 104,
                // the line closes as "abc" and 'd' starts the next one.
                if (strLen > fWidth && isFixedWidth)
                { // 如果超出预定宽度
                    --i;
                    temp = temp.Substring(0, temp.Length - 1);
                    s = _style.CalcSize(new GUIContent(temp));
                }

                tempPos = i;
                MyString mstr = new MyString();
                mstr.txt = temp;
                mstr.attrId = tempId;
                mstr.width = s.x;
                mstr.height = s.y;
                mstr.iButtonEvent = attrArray[tempId].iButtonEvent;

                if (rHeight < mstr.height)
                    rHeight = mstr.height;

                // A full line marks the segment toNewLine, resets the line width and adds the line
                // height to fRealHeight; otherwise the segment's width is added to the line.
                if (isNewLine)
                {
                    mstr.toNewLine = true;
                    rHeight_Add = 0;
                    strLen = 0;
                    fRealHeight += rHeight;
                }
                else
                {
                    rHeight_Add += mstr.width;
                }

                // With a free width, every segment's width is added, giving the single line's
                // total.
                if (false == isFixedWidth)
                    fWidth += mstr.width;

                if (!isFixedHeight && isNewLine)
                {
                    fHeight += rHeight;
                    rHeight = 0;
                }

                stringData.Add(mstr);

                // Character i, or the character taken back, opens the next segment.
                temp = string.Empty + charData[i].c;
            }
            else
            { // 否则就加入当前字符串.
                temp += charData[i].c;
            }
        }

        // 如果temp没有提交
        if (temp.Length > 0)
        {
            // Whatever is left open is closed with the last character's attribute and measured the
            // same way.
            MyString mStr2 = new MyString();
            mStr2.txt = temp;
            mStr2.attrId = charData[charData.Count - 1].attrId;
            _style.fontSize = attrArray[mStr2.attrId].iSize;
            _style.alignment = attrArray[mStr2.attrId].textAnchor;
            _style.fontStyle = attrArray[mStr2.attrId].fontStyle;
            mStr2.iButtonEvent = attrArray[mStr2.attrId].iButtonEvent;
            Vector2 s2 = _style.CalcSize(new GUIContent(mStr2.txt));
            mStr2.width = s2.x;
            mStr2.height = s2.y;

            if (rHeight < mStr2.height)
                rHeight = mStr2.height;

            // The last line's height is added only when the height is free.
            if (!isFixedHeight)
                fHeight += rHeight;
            fRealHeight += rHeight;

            if (!isFixedWidth)
                fWidth += mStr2.width;

            stringData.Add(mStr2);
        }

        // The characters are not needed after grouping; only stringData is kept for Draw.
        charData.Clear();
    }

    private bool IsDigit(char c)
    {
        // ASCII digits only; other Unicode digits do not count.
        if (c >= '0' && c <= '9')
            return true;
        else
            return false;
    }

    private bool IsHex(char c)
    {
        // Accepts 0–9 and A–F in either case.
        if (c >= 'A' && c <= 'F')
            return true;
        if (c >= 'a' && c <= 'f')
            return true;

        return IsDigit(c);
    }

    private int HexStringToInt(string hexString)
    {
        // Reads right to left, multiplying each digit by a growing power of 16: "ff" is 15 + 15*16
        // = 255. Any non-hex character returns -1.
        int iValue = 0;
        int iHex = 1;
        // Upper-casing lets lower-case a–f match the A–F range below.
        hexString = hexString.ToUpper();
        char[] hexArray = hexString.ToCharArray(0, hexString.Length);
        for (int i = hexString.Length - 1; i >= 0; --i)
        {
            int iH;
            if (hexArray[i] >= '0' && hexArray[i] <= '9')
                iH = hexArray[i] - '0';
            else if (hexArray[i] >= 'A' && hexArray[i] <= 'F')
                iH = hexArray[i] - 'A' + 10;
            else
                return -1;

            iValue += iH * iHex;

            iHex *= 16;
        }

        return iValue;
    }
}

/*
 * Builds the shared text palette and a grid of ready-made IMGUI text styles, all in one static
 * Load call, and exposes them through public static fields. Load works in dependency order. It
 * first fills textColors with 18 RGB colours, then derives strTextColors from them index by index
 * through Utils.ColorToHex. Next it builds nameColors with one colour per NameType value. Last,
 * for each font size from 14 to 30 in steps of 2, it creates one GUIStyle array per alignment,
 * sized to textColors.Length, so index i of any style array draws in textColors[i]. Every field is
 * null until Load runs, and each call replaces all of them with new objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Works as a static holder: every member besides the empty constructor is static, so callers read
/// CommonText.textColors, nameColors and the style arrays directly once Load has run.
/// </summary>
public class CommonText
{
    public CommonText()
    {
    }

    /// <summary>
    /// Base palette of 18 colours with alpha 1, since Load uses the three-argument Color
    /// constructor. Its Length sets the size of every style array, so an entry added here also
    /// gains a style at that index in each size and alignment group.
    /// </summary>
    public static UnityEngine.Color[] textColors;
    /// <summary>
    /// Runs parallel to textColors: strTextColors[i] holds Utils.ColorToHex(textColors[i]) as
    /// computed when Load ran. Later writes to a textColors entry do not update the matching
    /// string.
    /// </summary>
    public static string[] strTextColors;
    /// <summary>
    /// Maps each NameType to its own colour. Load adds all 13 enum values, so an indexer lookup for
    /// any of them finds an entry after Load. Before Load the field is null.
    /// </summary>
    public static Dictionary<NameType,Color> nameColors;

    /// <summary>
    /// Keys for nameColors. The enum has 13 values and Load gives each exactly one entry. A value
    /// added here without a matching Add in Load makes nameColors[value] throw
    /// KeyNotFoundException.
    /// </summary>
    public enum NameType
    {
        Player,
        OtherPlayer,
        TongZYPlayer,
        TongZYPet,
        DiDuiZYPlayer,
        DiDuiZYPet,
        PuTongGuaiWu,
        JingYingGuaiWu,
        BOSS,
        GongHui,
        ZhenYingZhiWei,
        ChengHao,
        NPC
    }

    /// <summary>
    /// Styles indexed by colour. The number in each name is the size group, read from the matching
    /// CommonFont.SizeNN, and the suffix is the TextAnchor: left is MiddleLeft, middle is
    /// MiddleCenter, right is MiddleRight, lowerright is LowerRight, upperleft is UpperLeft,
    /// uppercenter is UpperCenter and lowermiddle is LowerCenter. Each array holds
    /// textColors.Length styles, so str18rightStyles[7] draws with textColors[7]. Only the 20 group
    /// has a lowermiddle array.
    /// </summary>
    public static GUIStyle[]
        str14leftStyles,
        str14middleStyles,
        str14rightStyles, 
        str14lowerrightStyles,
        str14upperleftStyles,
        str14uppercenterStyles,
        str16leftStyles,
        str16middleStyles,
        str16rightStyles,
        str16lowerrightStyles,
        str16upperleftStyles,
        str16uppercenterStyles,
        str18leftStyles,
        str18middleStyles,
        str18rightStyles,
        str18lowerrightStyles,
        str18upperleftStyles,
        str18uppercenterStyles,
        str20leftStyles,
        str20middleStyles,
        str20rightStyles,
        str20lowerrightStyles,
        str20upperleftStyles,
        str20uppercenterStyles,
        str20lowermiddleStyles,
        str22leftStyles,
        str22middleStyles,
        str22rightStyles,
        str22lowerrightStyles,
        str22upperleftStyles,
        str22uppercenterStyles,
        str24leftStyles,
        str24middleStyles,
        str24rightStyles,
        str24lowerrightStyles,
        str24upperleftStyles,
        str24uppercenterStyles,
        str26leftStyles,
        str26middleStyles,
        str26rightStyles,
        str26lowerrightStyles,
        str26upperleftStyles,
        str26uppercenterStyles,
        str28leftStyles,
        str28middleStyles,
        str28rightStyles,
        str28lowerrightStyles,
        str28upperleftStyles,
        str28uppercenterStyles,
        str30leftStyles,
        str30middleStyles,
        str30rightStyles,
        str30lowerrightStyles,
        str30upperleftStyles,
        str30uppercenterStyles;

    /// <summary>
    /// Rebuilds all static state in order: colours first, then the hex strings and style arrays
    /// that read them. Styles copy CommonFont.commonFont and the size values as they are at call
    /// time, so CommonFont must be ready before this runs. Each call allocates new arrays, a new
    /// dictionary and new GUIStyle objects, so any array reference a caller kept from an earlier
    /// call still points at the old styles.
    /// </summary>
    public static void Load(bool isLoad)
    {
        // Fixed at 18 slots. Every later array in Load takes its length from here, except
        // strTextColors, which repeats the number by hand.
        textColors = new Color[18];
        // This is about 1/255, turning 0–255 channel values into Unity's 0–1 range. For example,
        // 244 * fNumber ≈ 0.957 and 255 * fNumber ≈ 1.0.
        float fNumber = 0.00392156862745098f;
        // Channels are given as 0–255 values scaled by fNumber. Three equal channels of 244 give
        // about (0.957, 0.957, 0.957).
        textColors[0] = new UnityEngine.Color(244.0f * fNumber, 244.0f * fNumber, 244.0f * fNumber); 
        textColors[1] = new UnityEngine.Color(63.0f * fNumber, 174.0f * fNumber, 76.0f * fNumber);
        textColors[2] = new UnityEngine.Color(103.0f * fNumber, 118.0f * fNumber, 229.0f * fNumber);
        textColors[3] = new UnityEngine.Color(141.0f * fNumber, 50.0f * fNumber, 171.0f * fNumber);
        // C# has no octal literals, so 03.0f is plain decimal 3, about 0.012 after scaling. The
        // same holds for every zero-padded literal below.
        textColors[4] = new UnityEngine.Color(245.0f * fNumber, 128.0f * fNumber, 03.0f * fNumber);
        textColors[5] = new UnityEngine.Color(219.0f * fNumber, 212.0f * fNumber, 07.0f * fNumber);
        textColors[6] = new UnityEngine.Color(254.0f * fNumber, 112.0f * fNumber, 249.0f * fNumber);
        // Only the red channel is non-zero here, at about 0.886; 00.0f is simply zero.
        textColors[7] = new UnityEngine.Color(226.0f * fNumber, 0.0f * fNumber, 00.0f * fNumber);
        textColors[8] = new UnityEngine.Color(45.0f * fNumber, 45.0f * fNumber, 45.0f * fNumber);
        textColors[9] = new UnityEngine.Color(138.0f * fNumber, 138.0f * fNumber, 138.0f * fNumber);
        textColors[10] = new UnityEngine.Color(191.0f * fNumber, 191.0f * fNumber, 191.0f * fNumber);
        // From here on the short Color name, brought in by the UnityEngine using, is used. It is
        // the same struct as the fully qualified UnityEngine.Color above.
        textColors[11] = new Color(131.0f * fNumber, 208.0f * fNumber, 69.0f * fNumber);
        textColors[12] = new Color(228.0f * fNumber, 201.0f * fNumber, 127.0f * fNumber);
        textColors[13] = new Color(140.0f * fNumber, 250.0f * fNumber, 207.0f * fNumber);
        textColors[14] = new Color(199.0f * fNumber, 160.0f * fNumber, 139.0f * fNumber);
        // 085.0f is decimal 85, giving about (0.592, 0.333, 0.333).
        textColors[15] = new Color(151.0f * fNumber, 085.0f * fNumber, 085.0f * fNumber);
        textColors[16] = new Color(086.0f * fNumber, 056.0f * fNumber, 030.0f * fNumber);
        // Index 17 is the last slot of the 18-element array. A new colour needs the array size
        // above raised, and strTextColors sized to match.
        textColors[17] = new Color(255.0f * fNumber, 213.0f * fNumber, 16.0f * fNumber);

        // Sized by hand to 18, not from textColors.Length. The two sizes must change together, or
        // the copy loop below would leave hex entries missing or index out of range.
        strTextColors = new string[18];
        // Each hex string is taken from the finished textColors entry at the same index, so all
        // colours must be assigned before this block.
        strTextColors[0] = Utils.ColorToHex(textColors[0]);
        strTextColors[1] = Utils.ColorToHex(textColors[1]);
        strTextColors[2] = Utils.ColorToHex(textColors[2]);
        strTextColors[3] = Utils.ColorToHex(textColors[3]);
        strTextColors[4] = Utils.ColorToHex(textColors[4]);
        strTextColors[5] = Utils.ColorToHex(textColors[5]);
        strTextColors[6] = Utils.ColorToHex(textColors[6]);
        strTextColors[7] = Utils.ColorToHex(textColors[7]);
        strTextColors[8] = Utils.ColorToHex(textColors[8]);
        strTextColors[9] = Utils.ColorToHex(textColors[9]);
        strTextColors[10] = Utils.ColorToHex(textColors[10]);
        strTextColors[11] = Utils.ColorToHex(textColors[11]);
        strTextColors[12] = Utils.ColorToHex(textColors[12]);
        strTextColors[13] = Utils.ColorToHex(textColors[13]);
        strTextColors[14] = Utils.ColorToHex(textColors[14]);
        strTextColors[15] = Utils.ColorToHex(textColors[15]);
        strTextColors[16] = Utils.ColorToHex(textColors[16]);
        strTextColors[17] = Utils.ColorToHex(textColors[17]);

        // A new dictionary is created on every call. This also stops Add from throwing
        // ArgumentException on keys left over from an earlier Load.
        nameColors = new Dictionary<NameType, Color>();
        // Same RGB as textColors[0]. OtherPlayer matches textColors[10], ZhenYingZhiWei
        // textColors[5], ChengHao textColors[3] and NPC textColors[17]. Color is a struct, so
        // these are separate values, and editing the palette does not change them.
        nameColors.Add(NameType.Player, new Color(244.0f * fNumber, 244.0f *fNumber, 244.0f * fNumber));
        nameColors.Add(NameType.OtherPlayer, new Color(191.0f * fNumber, 191.0f *fNumber, 191.0f * fNumber));
        nameColors.Add(NameType.TongZYPlayer, new Color(35.0f * fNumber, 159.0f * fNumber,255.0f * fNumber ));
        // 09.0f and 097.0f are decimal 9 and 97, giving about (0.035, 0.380, 0.851).
        nameColors.Add(NameType.TongZYPet, new Color(09.0f * fNumber, 097.0f * fNumber, 217.0f * fNumber));
        nameColors.Add(NameType.DiDuiZYPlayer, new Color(236.0f * fNumber,030.0f * fNumber,030.0f * fNumber));
        nameColors.Add(NameType.DiDuiZYPet, new Color(182.0f * fNumber, 17.0f * fNumber, 17.0f * fNumber));
        nameColors.Add(NameType.PuTongGuaiWu, new Color( 160.0f * fNumber, 160.0f * fNumber, 160.0f * fNumber));
        nameColors.Add(NameType.JingYingGuaiWu, new Color(174.0f * fNumber, 46.0f * fNumber, 145.0f * fNumber));
        nameColors.Add(NameType.BOSS, new Color(235.0f * fNumber, 144.0f * fNumber, 037.0f * fNumber));
        // 255f * fNumber gives about 1.0, the top of the green channel. 019f is decimal 19, about
        // 0.075.
        nameColors.Add(NameType.GongHui, new Color(145.0f * fNumber, 255f * fNumber, 019f * fNumber));
        nameColors.Add(NameType.ZhenYingZhiWei, new Color(219.0f * fNumber, 212.0f * fNumber, 07.0f * fNumber));
        nameColors.Add(NameType.ChengHao, new Color(141.0f * fNumber, 50.0f * fNumber, 171.0f * fNumber));
		// Last of the 13 keys. A second Add with a key already present in this dictionary would
		// throw ArgumentException, so each NameType appears once.
		nameColors.Add(NameType.NPC, new Color(255.0f * fNumber,213.0f * fNumber, 16.0f * fNumber));

        // All six arrays of this group are sized from textColors.Length (18), so style index i and
        // colour index i line up.
        str14leftStyles = new GUIStyle[textColors.Length];
        str14rightStyles = new GUIStyle[textColors.Length];
        str14middleStyles = new GUIStyle[textColors.Length];
        str14lowerrightStyles = new GUIStyle[textColors.Length];
        str14upperleftStyles = new GUIStyle[textColors.Length];
        str14uppercenterStyles = new GUIStyle[textColors.Length];

        // The bound uses str14leftStyles.Length, which equals textColors.Length because all six
        // arrays were just allocated with it. Each pass builds the six alignment variants for
        // colour i.
        for (int i = 0; i < str14leftStyles.Length; i++)
        {
            // Each style is a fresh GUIStyle set up field by field: the shared font, the group's
            // size, its anchor, word wrap on, and the text colour of the normal state only. Other
            // states such as hover keep the GUIStyle defaults.
            str14leftStyles[i] = new GUIStyle();
            // Copies the font reference held in CommonFont.commonFont at this moment. Reassigning
            // that field later does not reach styles already built.
            str14leftStyles[i].font = CommonFont.commonFont;
            str14leftStyles[i].fontSize = CommonFont.Size14;
            str14leftStyles[i].alignment = TextAnchor.MiddleLeft;
            // With wordWrap on, text longer than the rectangle's width breaks onto further lines
            // instead of running past the edge.
            str14leftStyles[i].wordWrap = true;
            str14leftStyles[i].normal.textColor = textColors[i];
    


            // MiddleCenter centres text both horizontally and vertically within the given
            // rectangle.
            str14middleStyles[i] = new GUIStyle();
            str14middleStyles[i].font = CommonFont.commonFont;
            str14middleStyles[i].fontSize = CommonFont.Size14;
            str14middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str14middleStyles[i].wordWrap = true;
            str14middleStyles[i].normal.textColor = textColors[i];
            str14rightStyles[i] = new GUIStyle();
            str14rightStyles[i].font = CommonFont.commonFont;
            str14rightStyles[i].fontSize = CommonFont.Size14;
            str14rightStyles[i].alignment = TextAnchor.MiddleRight;
            str14rightStyles[i].wordWrap = true;
            str14rightStyles[i].normal.textColor = textColors[i];


            // LowerRight pins the text block to the bottom and right edges of the rectangle.
            str14lowerrightStyles[i] = new GUIStyle();
            str14lowerrightStyles[i].font = CommonFont.commonFont;
            str14lowerrightStyles[i].fontSize = CommonFont.Size14;
            str14lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str14lowerrightStyles[i].wordWrap = true;
            str14lowerrightStyles[i].normal.textColor = textColors[i];


            // UpperLeft pins text to the top-left corner, so wrapped lines flow downward from the
            // top edge.
            str14upperleftStyles[i] = new GUIStyle();
            str14upperleftStyles[i].font = CommonFont.commonFont;
            str14upperleftStyles[i].fontSize = CommonFont.Size14;
            str14upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str14upperleftStyles[i].wordWrap = true;
            str14upperleftStyles[i].normal.textColor = textColors[i];

            // UpperCenter centres text horizontally and keeps it against the top edge.
            str14uppercenterStyles[i] = new GUIStyle();
            str14uppercenterStyles[i].font = CommonFont.commonFont;
            str14uppercenterStyles[i].fontSize = CommonFont.Size14;
            str14uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str14uppercenterStyles[i].wordWrap = true;
            str14uppercenterStyles[i].normal.textColor = textColors[i];
        }

        // Same pattern as the 14 group, with CommonFont.Size16 as the font size. The six arrays
        // are again sized from textColors.Length.
        str16leftStyles = new GUIStyle[textColors.Length];
        str16rightStyles = new GUIStyle[textColors.Length];
        str16middleStyles = new GUIStyle[textColors.Length];
        str16lowerrightStyles = new GUIStyle[textColors.Length];
        str16upperleftStyles = new GUIStyle[textColors.Length];
        str16uppercenterStyles = new GUIStyle[textColors.Length];

        // Builds six styles per colour at size 16, one per alignment, all with textColors[i] as
        // the normal text colour.
        for (int i = 0; i < str16leftStyles.Length; i++)
        {
            str16leftStyles[i] = new GUIStyle();
            str16leftStyles[i].font = CommonFont.commonFont;
            str16leftStyles[i].fontSize = CommonFont.Size16;
            str16leftStyles[i].alignment = TextAnchor.MiddleLeft;
            str16leftStyles[i].wordWrap = true;
            str16leftStyles[i].normal.textColor = textColors[i];

            str16middleStyles[i] = new GUIStyle();
            str16middleStyles[i].font = CommonFont.commonFont;
            str16middleStyles[i].fontSize = CommonFont.Size16;
            str16middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str16middleStyles[i].wordWrap = true;
            str16middleStyles[i].normal.textColor = textColors[i];


            str16rightStyles[i] = new GUIStyle();
            str16rightStyles[i].font = CommonFont.commonFont;
            str16rightStyles[i].fontSize = CommonFont.Size16;
            str16rightStyles[i].alignment = TextAnchor.MiddleRight;
            str16rightStyles[i].wordWrap = true;
            str16rightStyles[i].normal.textColor = textColors[i];


            str16lowerrightStyles[i] = new GUIStyle();
            str16lowerrightStyles[i].font = CommonFont.commonFont;
            str16lowerrightStyles[i].fontSize = CommonFont.Size16;
            str16lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str16lowerrightStyles[i].wordWrap = true;
            str16lowerrightStyles[i].normal.textColor = textColors[i];


            str16upperleftStyles[i] = new GUIStyle();
            str16upperleftStyles[i].font = CommonFont.commonFont;
            str16upperleftStyles[i].fontSize = CommonFont.Size16;
            str16upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str16upperleftStyles[i].wordWrap = true;
            str16upperleftStyles[i].normal.textColor = textColors[i];

            str16uppercenterStyles[i] = new GUIStyle();
            str16uppercenterStyles[i].font = CommonFont.commonFont;
            str16uppercenterStyles[i].fontSize = CommonFont.Size16;
            str16uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str16uppercenterStyles[i].wordWrap = true;
            str16uppercenterStyles[i].normal.textColor = textColors[i];


        }

        // Size 18 group: six arrays of textColors.Length styles, filled in the loop below.
        str18leftStyles = new GUIStyle[textColors.Length];
        str18rightStyles = new GUIStyle[textColors.Length];
        str18middleStyles = new GUIStyle[textColors.Length];
        str18lowerrightStyles = new GUIStyle[textColors.Length];
        str18upperleftStyles = new GUIStyle[textColors.Length];
        str18uppercenterStyles = new GUIStyle[textColors.Length];

        // The bound comes from str18leftStyles, which has the same length as the other five arrays
        // of this group.
        for (int i = 0; i < str18leftStyles.Length; i++)
        {
            str18leftStyles[i] = new GUIStyle();
            str18leftStyles[i].font = CommonFont.commonFont;
            str18leftStyles[i].fontSize = CommonFont.Size18;
            str18leftStyles[i].alignment = TextAnchor.MiddleLeft;
            str18leftStyles[i].wordWrap = true;
            str18leftStyles[i].normal.textColor = textColors[i];

            str18middleStyles[i] = new GUIStyle();
            str18middleStyles[i].font = CommonFont.commonFont;
            str18middleStyles[i].fontSize = CommonFont.Size18;
            str18middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str18middleStyles[i].wordWrap = true;
            str18middleStyles[i].normal.textColor = textColors[i];
            
            

            str18rightStyles[i] = new GUIStyle();
            str18rightStyles[i].font = CommonFont.commonFont;
            str18rightStyles[i].fontSize = CommonFont.Size18;
            str18rightStyles[i].alignment = TextAnchor.MiddleRight;
            str18rightStyles[i].wordWrap = true;
            str18rightStyles[i].normal.textColor = textColors[i];


            str18lowerrightStyles[i] = new GUIStyle();
            str18lowerrightStyles[i].font = CommonFont.commonFont;
            str18lowerrightStyles[i].fontSize = CommonFont.Size18;
            str18lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str18lowerrightStyles[i].wordWrap = true;
            str18lowerrightStyles[i].normal.textColor = textColors[i];


            str18upperleftStyles[i] = new GUIStyle();
            str18upperleftStyles[i].font = CommonFont.commonFont;
            str18upperleftStyles[i].fontSize = CommonFont.Size18;
            str18upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str18upperleftStyles[i].wordWrap = true;
            str18upperleftStyles[i].normal.textColor = textColors[i];

            str18uppercenterStyles[i] = new GUIStyle();
            str18uppercenterStyles[i].font = CommonFont.commonFont;
            str18uppercenterStyles[i].fontSize = CommonFont.Size18;
            str18uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str18uppercenterStyles[i].wordWrap = true;
            str18uppercenterStyles[i].normal.textColor = textColors[i];


        }

        // The 20 group allocates a seventh array, str20lowermiddleStyles, which no other size has.
        str20leftStyles = new GUIStyle[textColors.Length];
        str20rightStyles = new GUIStyle[textColors.Length];
        str20middleStyles = new GUIStyle[textColors.Length];
        str20lowerrightStyles = new GUIStyle[textColors.Length];
        str20upperleftStyles = new GUIStyle[textColors.Length];
        str20uppercenterStyles = new GUIStyle[textColors.Length];
        str20lowermiddleStyles = new GUIStyle[textColors.Length];

        // Each pass here builds seven styles for colour i instead of six, because of the extra
        // LowerCenter variant.
        for (int i = 0; i < str20leftStyles.Length; i++)
        {
            str20leftStyles[i] = new GUIStyle();
            str20leftStyles[i].font = CommonFont.commonFont;
            str20leftStyles[i].fontSize = CommonFont.Size20;
            str20leftStyles[i].alignment = TextAnchor.MiddleLeft;
            str20leftStyles[i].wordWrap = true;
            str20leftStyles[i].normal.textColor = textColors[i];

            str20middleStyles[i] = new GUIStyle();
            str20middleStyles[i].font = CommonFont.commonFont;
            str20middleStyles[i].fontSize = CommonFont.Size20;
            str20middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str20middleStyles[i].wordWrap = true;
            str20middleStyles[i].normal.textColor = textColors[i];
      

            str20rightStyles[i] = new GUIStyle();
            str20rightStyles[i].font = CommonFont.commonFont;
            str20rightStyles[i].fontSize = CommonFont.Size20;
            str20rightStyles[i].alignment = TextAnchor.MiddleRight;
            str20rightStyles[i].wordWrap = true;
            str20rightStyles[i].normal.textColor = textColors[i];

            str20lowerrightStyles[i] = new GUIStyle();
            str20lowerrightStyles[i].font = CommonFont.commonFont;
            str20lowerrightStyles[i].fontSize = CommonFont.Size20;
            str20lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str20lowerrightStyles[i].wordWrap = true;
            str20lowerrightStyles[i].normal.textColor = textColors[i];

            // LowerCenter keeps text against the bottom edge and centred horizontally. This
            // variant exists only at size 20.
            str20lowermiddleStyles[i] = new GUIStyle();
            str20lowermiddleStyles[i].font = CommonFont.commonFont;
            str20lowermiddleStyles[i].fontSize = CommonFont.Size20;
            str20lowermiddleStyles[i].alignment = TextAnchor.LowerCenter;
            str20lowermiddleStyles[i].wordWrap = true;
            str20lowermiddleStyles[i].normal.textColor = textColors[i];
            

            str20upperleftStyles[i] = new GUIStyle();
            str20upperleftStyles[i].font = CommonFont.commonFont;
            str20upperleftStyles[i].fontSize = CommonFont.Size20;
            str20upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str20upperleftStyles[i].wordWrap = true;
            str20upperleftStyles[i].normal.textColor = textColors[i];

            str20uppercenterStyles[i] = new GUIStyle();
            str20uppercenterStyles[i].font = CommonFont.commonFont;
            str20uppercenterStyles[i].fontSize = CommonFont.Size20;
            str20uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str20uppercenterStyles[i].wordWrap = true;
            str20uppercenterStyles[i].normal.textColor = textColors[i];


        }

        // Size 22 group, built the same way from CommonFont.Size22 with six alignments.
        str22leftStyles = new GUIStyle[textColors.Length];
        str22rightStyles = new GUIStyle[textColors.Length];
        str22middleStyles = new GUIStyle[textColors.Length];
        str22lowerrightStyles = new GUIStyle[textColors.Length];
        str22upperleftStyles = new GUIStyle[textColors.Length];
        str22uppercenterStyles = new GUIStyle[textColors.Length];

        // Builds styles for each of the 18 colours at size 22.
        for (int i = 0; i < str22leftStyles.Length; i++)
        {
            str22leftStyles[i] = new GUIStyle();
            str22leftStyles[i].font = CommonFont.commonFont;
            str22leftStyles[i].fontSize = CommonFont.Size22;
            str22leftStyles[i].alignment = TextAnchor.MiddleLeft;
            str22leftStyles[i].wordWrap = true;
            str22leftStyles[i].normal.textColor = textColors[i];

            str22middleStyles[i] = new GUIStyle();
            str22middleStyles[i].font = CommonFont.commonFont;
            str22middleStyles[i].fontSize = CommonFont.Size22;
            str22middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str22middleStyles[i].wordWrap = true;
            str22middleStyles[i].normal.textColor = textColors[i];


            str22rightStyles[i] = new GUIStyle();
            str22rightStyles[i].font = CommonFont.commonFont;
            str22rightStyles[i].fontSize = CommonFont.Size22;
            str22rightStyles[i].alignment = TextAnchor.MiddleRight;
            str22rightStyles[i].wordWrap = true;
            str22rightStyles[i].normal.textColor = textColors[i];


            str22lowerrightStyles[i] = new GUIStyle();
            str22lowerrightStyles[i].font = CommonFont.commonFont;
            str22lowerrightStyles[i].fontSize = CommonFont.Size22;
            str22lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str22lowerrightStyles[i].wordWrap = true;
            str22lowerrightStyles[i].normal.textColor = textColors[i];


            str22upperleftStyles[i] = new GUIStyle();
            str22upperleftStyles[i].font = CommonFont.commonFont;
            str22upperleftStyles[i].fontSize = CommonFont.Size22;
            str22upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str22upperleftStyles[i].wordWrap = true;
            str22upperleftStyles[i].normal.textColor = textColors[i];

            str22uppercenterStyles[i] = new GUIStyle();
            str22uppercenterStyles[i].font = CommonFont.commonFont;
            str22uppercenterStyles[i].fontSize = CommonFont.Size22;
            str22uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str22uppercenterStyles[i].wordWrap = true;
            str22uppercenterStyles[i].normal.textColor = textColors[i];


        }

        // Size 24 group: six arrays of textColors.Length entries each.
        str24leftStyles = new GUIStyle[textColors.Length];
        str24rightStyles = new GUIStyle[textColors.Length];
        str24middleStyles = new GUIStyle[textColors.Length];
        str24lowerrightStyles = new GUIStyle[textColors.Length];
        str24upperleftStyles = new GUIStyle[textColors.Length];
        str24uppercenterStyles = new GUIStyle[textColors.Length];

        // Builds styles for each colour at size 24, mirroring the smaller groups.
        for (int i = 0; i < str24leftStyles.Length; i++)
        {
            str24leftStyles[i] = new GUIStyle();
            str24leftStyles[i].font = CommonFont.commonFont;
            str24leftStyles[i].fontSize = CommonFont.Size24;
            str24leftStyles[i].alignment = TextAnchor.MiddleLeft;
            str24leftStyles[i].wordWrap = true;
            str24leftStyles[i].normal.textColor = textColors[i];

            str24middleStyles[i] = new GUIStyle();
            str24middleStyles[i].font = CommonFont.commonFont;
            str24middleStyles[i].fontSize = CommonFont.Size24;
            str24middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str24middleStyles[i].wordWrap = true;
            str24middleStyles[i].normal.textColor = textColors[i];


            str24rightStyles[i] = new GUIStyle();
            str24rightStyles[i].font = CommonFont.commonFont;
            str24rightStyles[i].fontSize = CommonFont.Size24;
            str24rightStyles[i].alignment = TextAnchor.MiddleRight;
            str24rightStyles[i].wordWrap = true;
            str24rightStyles[i].normal.textColor = textColors[i];


            str24lowerrightStyles[i] = new GUIStyle();
            str24lowerrightStyles[i].font = CommonFont.commonFont;
            str24lowerrightStyles[i].fontSize = CommonFont.Size24;
            str24lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str24lowerrightStyles[i].wordWrap = true;
            str24lowerrightStyles[i].normal.textColor = textColors[i];


            str24upperleftStyles[i] = new GUIStyle();
            str24upperleftStyles[i].font = CommonFont.commonFont;
            str24upperleftStyles[i].fontSize = CommonFont.Size24;
            str24upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str24upperleftStyles[i].wordWrap = true;
            str24upperleftStyles[i].normal.textColor = textColors[i];

            str24uppercenterStyles[i] = new GUIStyle();
            str24uppercenterStyles[i].font = CommonFont.commonFont;
            str24uppercenterStyles[i].fontSize = CommonFont.Size24;
            str24uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str24uppercenterStyles[i].wordWrap = true;
            str24uppercenterStyles[i].normal.textColor = textColors[i];

        }

        // Size 26 group, again six alignments sized from textColors.Length.
        str26leftStyles = new GUIStyle[textColors.Length];
        str26rightStyles = new GUIStyle[textColors.Length];
        str26middleStyles = new GUIStyle[textColors.Length];
        str26lowerrightStyles = new GUIStyle[textColors.Length];
        str26upperleftStyles = new GUIStyle[textColors.Length];
        str26uppercenterStyles = new GUIStyle[textColors.Length];

        // Builds styles for each colour at size 26. Only the fontSize source differs from the
        // other groups.
        for (int i = 0; i < str26leftStyles.Length; i++)
        {
            str26leftStyles[i] = new GUIStyle();
            str26leftStyles[i].font = CommonFont.commonFont;
            str26leftStyles[i].fontSize = CommonFont.Size26;
            str26leftStyles[i].alignment = TextAnchor.MiddleLeft;
            str26leftStyles[i].wordWrap = true;
            str26leftStyles[i].normal.textColor = textColors[i];

            str26middleStyles[i] = new GUIStyle();
            str26middleStyles[i].font = CommonFont.commonFont;
            str26middleStyles[i].fontSize = CommonFont.Size26;
            str26middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str26middleStyles[i].wordWrap = true;
            str26middleStyles[i].normal.textColor = textColors[i];


            str26rightStyles[i] = new GUIStyle();
            str26rightStyles[i].font = CommonFont.commonFont;
            str26rightStyles[i].fontSize = CommonFont.Size26;
            str26rightStyles[i].alignment = TextAnchor.MiddleRight;
            str26rightStyles[i].wordWrap = true;
            str26rightStyles[i].normal.textColor = textColors[i];

            
            str26lowerrightStyles[i] = new GUIStyle();
            str26lowerrightStyles[i].font = CommonFont.commonFont;
            str26lowerrightStyles[i].fontSize = CommonFont.Size26;
            str26lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str26lowerrightStyles[i].wordWrap = true;
            str26lowerrightStyles[i].normal.textColor = textColors[i];


            str26upperleftStyles[i] = new GUIStyle();
            str26upperleftStyles[i].font = CommonFont.commonFont;
            str26upperleftStyles[i].fontSize = CommonFont.Size26;
            str26upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str26upperleftStyles[i].wordWrap = true;
            str26upperleftStyles[i].normal.textColor = textColors[i];
    

            str26uppercenterStyles[i] = new GUIStyle();
            str26uppercenterStyles[i].font = CommonFont.commonFont;
            str26uppercenterStyles[i].fontSize = CommonFont.Size26;
            str26uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str26uppercenterStyles[i].wordWrap = true;
            str26uppercenterStyles[i].normal.textColor = textColors[i];
   
        }

        // Size 28 group, six arrays sized from textColors.Length.
        str28leftStyles = new GUIStyle[textColors.Length];
        str28rightStyles = new GUIStyle[textColors.Length];
        str28middleStyles = new GUIStyle[textColors.Length];
        str28lowerrightStyles = new GUIStyle[textColors.Length];
        str28upperleftStyles = new GUIStyle[textColors.Length];
        str28uppercenterStyles = new GUIStyle[textColors.Length];

        // Builds styles for each colour at size 28.
        for (int i = 0; i < str28leftStyles.Length; i++)
        {
            str28leftStyles[i] = new GUIStyle();
            str28leftStyles[i].font = CommonFont.commonFont;
            str28leftStyles[i].fontSize = CommonFont.Size28;
            str28leftStyles[i].alignment = TextAnchor.MiddleLeft;
            str28leftStyles[i].wordWrap = true;
            str28leftStyles[i].normal.textColor = textColors[i];


            str28middleStyles[i] = new GUIStyle();
            str28middleStyles[i].font = CommonFont.commonFont;
            str28middleStyles[i].fontSize = CommonFont.Size28;
            str28middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str28middleStyles[i].wordWrap = true;
            str28middleStyles[i].normal.textColor = textColors[i];


            str28rightStyles[i] = new GUIStyle();
            str28rightStyles[i].font = CommonFont.commonFont;
            str28rightStyles[i].fontSize = CommonFont.Size28;
            str28rightStyles[i].alignment = TextAnchor.MiddleRight;
            str28rightStyles[i].wordWrap = true;
            str28rightStyles[i].normal.textColor = textColors[i];


            str28lowerrightStyles[i] = new GUIStyle();
            str28lowerrightStyles[i].font = CommonFont.commonFont;
            str28lowerrightStyles[i].fontSize = CommonFont.Size28;
            str28lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str28lowerrightStyles[i].wordWrap = true;
            str28lowerrightStyles[i].normal.textColor = textColors[i];


            str28upperleftStyles[i] = new GUIStyle();
            str28upperleftStyles[i].font = CommonFont.commonFont;
            str28upperleftStyles[i].fontSize = CommonFont.Size28;
            str28upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str28upperleftStyles[i].wordWrap = true;
            str28upperleftStyles[i].normal.textColor = textColors[i];

            str28uppercenterStyles[i] = new GUIStyle();
            str28uppercenterStyles[i].font = CommonFont.commonFont;
            str28uppercenterStyles[i].fontSize = CommonFont.Size28;
            str28uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str28uppercenterStyles[i].wordWrap = true;
            str28uppercenterStyles[i].normal.textColor = textColors[i];


        }

        // Size 30 group, the largest size built here, with six alignments.
        str30leftStyles = new GUIStyle[textColors.Length];
        str30rightStyles = new GUIStyle[textColors.Length];
        str30middleStyles = new GUIStyle[textColors.Length];
        str30lowerrightStyles = new GUIStyle[textColors.Length];
        str30upperleftStyles = new GUIStyle[textColors.Length];
        str30uppercenterStyles = new GUIStyle[textColors.Length];

        // Builds styles for each colour at size 30, reading CommonFont.Size30 as it stands when
        // Load runs.
        for (int i = 0; i < str30leftStyles.Length; i++)
        {
            str30leftStyles[i] = new GUIStyle();
            str30leftStyles[i].font = CommonFont.commonFont;
            str30leftStyles[i].fontSize = CommonFont.Size30;
            str30leftStyles[i].alignment = TextAnchor.MiddleLeft;
            str30leftStyles[i].wordWrap = true;
            str30leftStyles[i].normal.textColor = textColors[i];


            str30middleStyles[i] = new GUIStyle();
            str30middleStyles[i].font = CommonFont.commonFont;
            str30middleStyles[i].fontSize = CommonFont.Size30;
            str30middleStyles[i].alignment = TextAnchor.MiddleCenter;
            str30middleStyles[i].wordWrap = true;
            str30middleStyles[i].normal.textColor = textColors[i];


            str30rightStyles[i] = new GUIStyle();
            str30rightStyles[i].font = CommonFont.commonFont;
            str30rightStyles[i].fontSize = CommonFont.Size30;
            str30rightStyles[i].alignment = TextAnchor.MiddleRight;
            str30rightStyles[i].wordWrap = true;
            str30rightStyles[i].normal.textColor = textColors[i];


            str30lowerrightStyles[i] = new GUIStyle();
            str30lowerrightStyles[i].font = CommonFont.commonFont;
            str30lowerrightStyles[i].fontSize = CommonFont.Size30;
            str30lowerrightStyles[i].alignment = TextAnchor.LowerRight;
            str30lowerrightStyles[i].wordWrap = true;
            str30lowerrightStyles[i].normal.textColor = textColors[i];


            str30upperleftStyles[i] = new GUIStyle();
            str30upperleftStyles[i].font = CommonFont.commonFont;
            str30upperleftStyles[i].fontSize = CommonFont.Size30;
            str30upperleftStyles[i].alignment = TextAnchor.UpperLeft;
            str30upperleftStyles[i].wordWrap = true;
            str30upperleftStyles[i].normal.textColor = textColors[i];

            // Last style built by Load. After this line all 55 style arrays are filled with 18
            // styles each, 990 GUIStyle objects in all.
            str30uppercenterStyles[i] = new GUIStyle();
            str30uppercenterStyles[i].font = CommonFont.commonFont;
            str30uppercenterStyles[i].fontSize = CommonFont.Size30;
            str30uppercenterStyles[i].alignment = TextAnchor.UpperCenter;
            str30uppercenterStyles[i].wordWrap = true;
            str30uppercenterStyles[i].normal.textColor = textColors[i];


        }
    }
}

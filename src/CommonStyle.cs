/*
 * Builds the shared Unity IMGUI GUIStyle objects that screens use to draw buttons, selection
 * grids, a slider and a bordered box, and releases them again. Each Load… method takes a flag.
 * With true it creates fresh styles, using textures from Resource.LoadUI and colors and fonts from
 * CommonText and CommonFont. With false it passes those textures to Resources.UnloadAsset and sets
 * the public static fields back to null. Load runs every group with the same flag, so one call
 * prepares or tears down the whole set. Callers read the static fields directly as global state,
 * so drawing must happen between a load and its matching unload, and most release branches assume
 * their load already ran.
 */
using UnityEngine;
public class CommonStyle {
    /// <summary>
    /// Each style starts as null until its Load… method runs with true. A later load replaces the
    /// field with a brand-new GUIStyle, so callers should read the field at draw time rather than
    /// keep their own reference across a load cycle.
    /// </summary>
    public static GUIStyle orangeSquareBtnStyle;
    public static GUIStyle blueCircleBtnStyle;
    public static GUIStyle blueSquareBtnStyle;
    public static GUIStyle bigBlueSquareBtnStyle;
    public static GUIStyle greenSquareBtnStyle;
    public static GUIStyle bigGreenSquareBtnStyle;

    /// <summary>
    /// Unlike the plain buttons, the two selection-grid styles also fill the onNormal state, which
    /// IMGUI uses to draw the cell that is currently selected.
    /// </summary>
    public static GUIStyle leftSelecGridBtnStyle;
    public static GUIStyle rightSelecGridBtnStyle;

    public static GUIStyle buttonGrayStyle;
    public static GUIStyle bigGrayBtnStyle;

    /// <summary>
    /// Only the pressed (active) background is assigned later, so in its resting state a control
    /// drawn with this style shows no background at all.
    /// </summary>
    public static GUIStyle selectFrameCircle;

    public static GUIStyle leftPageBtnStyle;
    public static GUIStyle rightPageBtnStyle;
    public static GUIStyle returnBtnStyle;
    public static GUIStyle circleAddBtnStyle;
    public static GUIStyle bigSquareAddBtnStyle;
    public static GUIStyle squareAddBtnStyle;
    public static GUIStyle squareReduceBtnStyle;
    public static GUIStyle setBtnStyle;
    public static GUIStyle borderStyle;
    public static GUIStyle goFightBtnStyle;
    public static GUIStyle fightAgainBtnStyle;
    public static GUIStyle closeBtnStyle;
    public static GUIStyle sliderBarStyle;
    public static GUIStyle pauseBtnStyle;
    public static GUIStyle loginBtnStle;

	
	/// <summary>
	/// Set to true once LoadButtonStyle has built its styles. Its release branch returns early
	/// while this is false, so unloading that group before any load does nothing. No other group
	/// has such a guard; the other release branches dereference their fields directly.
	/// </summary>
	private static bool hadLoadStyle = false;
	/// <summary>
	/// Every coloured button here follows one pattern: an "_up" texture for the resting state, a
	/// matching "_down" texture for the pressed state, entry 0 of CommonText.textColors for both
	/// states, centered text and the shared font. The styles differ only in texture and font size.
	/// </summary>
	public static void LoadButtonStyle(bool isload)  //加载按钮样式
    {
        if (isload)
        {
            orangeSquareBtnStyle = new GUIStyle();
            orangeSquareBtnStyle.normal.textColor = CommonText.textColors[0];
            orangeSquareBtnStyle.normal.background = Resource.LoadUI("ui_anniucheng_up", typeof(Texture2D));
            orangeSquareBtnStyle.active.textColor = CommonText.textColors[0];
            orangeSquareBtnStyle.active.background = Resource.LoadUI("ui_anniucheng_down", typeof(Texture2D));
            orangeSquareBtnStyle.alignment = TextAnchor.MiddleCenter;
            orangeSquareBtnStyle.font = CommonFont.commonFont;
            orangeSquareBtnStyle.fontSize = CommonFont.Size24;

            bigBlueSquareBtnStyle = new GUIStyle();
            bigBlueSquareBtnStyle.normal.textColor = CommonText.textColors[0];
            bigBlueSquareBtnStyle.normal.background = Resource.LoadUI("ui_anniulan_up", typeof(Texture2D));
            bigBlueSquareBtnStyle.active.textColor = CommonText.textColors[0];
            bigBlueSquareBtnStyle.active.background = Resource.LoadUI("ui_anniulan_down", typeof(Texture2D));
            bigBlueSquareBtnStyle.alignment = TextAnchor.MiddleCenter;
            bigBlueSquareBtnStyle.font = CommonFont.commonFont;
            bigBlueSquareBtnStyle.fontSize = CommonFont.Size30;

            blueSquareBtnStyle = new GUIStyle();
            blueSquareBtnStyle.normal.textColor = CommonText.textColors[0];
            blueSquareBtnStyle.normal.background = Resource.LoadUI("ui_tgjm_anniuzise_up", typeof(Texture2D));
            blueSquareBtnStyle.active.textColor = CommonText.textColors[0];
            blueSquareBtnStyle.active.background = Resource.LoadUI("ui_tgjm_anniuzise_down", typeof(Texture2D));
            blueSquareBtnStyle.alignment = TextAnchor.MiddleCenter;
            blueSquareBtnStyle.font = CommonFont.commonFont;
            blueSquareBtnStyle.fontSize = CommonFont.Size18;

            blueCircleBtnStyle = new GUIStyle();
            blueCircleBtnStyle.normal.textColor = CommonText.textColors[0];
			blueCircleBtnStyle.normal.background = Resource.LoadUI("ui_tgjm_shuangpeijiangli_up", typeof(Texture2D));
            blueCircleBtnStyle.active.textColor = CommonText.textColors[0];
			blueCircleBtnStyle.active.background = Resource.LoadUI("ui_tgjm_shuangpeijianglizhuangtai_down", typeof(Texture2D));
            blueCircleBtnStyle.alignment = TextAnchor.MiddleCenter;
            blueCircleBtnStyle.font = CommonFont.commonFont;
            blueCircleBtnStyle.fontSize = CommonFont.Size24;

            greenSquareBtnStyle = new GUIStyle();
            greenSquareBtnStyle.normal.textColor = CommonText.textColors[0];
            greenSquareBtnStyle.normal.background = Resource.LoadUI("ui_anniulv_up", typeof(Texture2D));
            greenSquareBtnStyle.active.textColor = CommonText.textColors[0];
            greenSquareBtnStyle.active.background = Resource.LoadUI("ui_anniulv_down", typeof(Texture2D));
            greenSquareBtnStyle.alignment = TextAnchor.MiddleCenter;
            greenSquareBtnStyle.font = CommonFont.commonFont;
            greenSquareBtnStyle.fontSize = CommonFont.Size22;

            bigGreenSquareBtnStyle = new GUIStyle();
            bigGreenSquareBtnStyle.normal.textColor = CommonText.textColors[0];
            bigGreenSquareBtnStyle.normal.background = Resource.LoadUI("ui_anniulvda_up", typeof(Texture2D));
            bigGreenSquareBtnStyle.active.textColor = CommonText.textColors[0];
            bigGreenSquareBtnStyle.active.background = Resource.LoadUI("ui_anniulvda_down", typeof(Texture2D));
            bigGreenSquareBtnStyle.alignment = TextAnchor.MiddleCenter;
            bigGreenSquareBtnStyle.font = CommonFont.commonFont;
            bigGreenSquareBtnStyle.fontSize = CommonFont.Size22;

            loginBtnStle = new GUIStyle();
            loginBtnStle.normal.textColor = CommonText.textColors[0];
			loginBtnStle.normal.background = Resource.LoadUI("ui_dljm_beijingtu_up", typeof(Texture2D));
            loginBtnStle.active.textColor = CommonText.textColors[0];
			loginBtnStle.active.background = Resource.LoadUI("ui_dljm_beijingtu_down", typeof(Texture2D));
            loginBtnStle.alignment = TextAnchor.MiddleCenter;
            loginBtnStle.font = CommonFont.commonFont;
            loginBtnStle.fontSize = CommonFont.Size22;

            borderStyle = new GUIStyle();
            // Sets the nine-slice border in pixels, the edge strips IMGUI keeps unstretched when a
            // background is drawn larger. The value scales with Utils.scaleX, is truncated, then
            // gets one added, so it is at least 1 for any non-negative scale. For example, scaleX
            // 1.5 gives (int)15 + 1 = 16, and scaleX 0.08 gives (int)0.8 + 1 = 1. No background
            // texture is assigned to borderStyle here.
            int border = (int)(10*Utils.scaleX)+1;
            borderStyle.border = new RectOffset(border, border, border, border);

			// Set only after every style above has been created, so the release branch can rely on
			// those fields being non-null.
			hadLoadStyle = true;
        }
        else
        {
			if(!hadLoadStyle)
			{
				return;
			}
            // Textures are handed to Resources.UnloadAsset before the fields are cleared, because
            // once the styles are null their backgrounds can no longer be reached.
            Resources.UnloadAsset(blueCircleBtnStyle.normal.background);
            Resources.UnloadAsset(blueCircleBtnStyle.active.background);
            Resources.UnloadAsset(orangeSquareBtnStyle.normal.background);
            Resources.UnloadAsset(orangeSquareBtnStyle.active.background);
            Resources.UnloadAsset(bigBlueSquareBtnStyle.normal.background);
            Resources.UnloadAsset(bigBlueSquareBtnStyle.active.background);
            Resources.UnloadAsset(greenSquareBtnStyle.normal.background);
            Resources.UnloadAsset(greenSquareBtnStyle.active.background);
            Resources.UnloadAsset(loginBtnStle.normal.background);
            Resources.UnloadAsset(loginBtnStle.active.background);

            // Clearing the fields releases the GUIStyle objects themselves; any later draw must
            // wait for another LoadButtonStyle(true).
            blueCircleBtnStyle = null;
            orangeSquareBtnStyle = null;
            bigBlueSquareBtnStyle = null;
            greenSquareBtnStyle = null;
            borderStyle = null;
            loginBtnStle = null;
        }
    }

    /// <summary>
    /// The release branch reads selectFrameCircle without a null check, so calling this with false
    /// before any call with true throws a NullReferenceException.
    /// </summary>
    public static void LoadSelectFrameCircle(bool isLoad)
    {
        if (isLoad)
        {
            selectFrameCircle = new GUIStyle();
            selectFrameCircle.active.background = Resource.LoadUI("ui_zjmanniu_down", typeof(Texture2D));
        }
        else
        {
            Resources.UnloadAsset(selectFrameCircle.normal.background);
            Resources.UnloadAsset(selectFrameCircle.active.background);
            selectFrameCircle = null;
        }
    }
    /// <summary>
    /// Both gray styles copy the coloured-button layout: text color entry 0, centered text, shared
    /// font and size 24.
    /// </summary>
    public static void LoadButtonGrayStyle(bool isLoad)  //加载按钮灰色样式
    {
        if (isLoad)
        {
            buttonGrayStyle = new GUIStyle();
            buttonGrayStyle.normal.textColor = CommonText.textColors[0];
            // The same texture name is requested for the resting and pressed states, so pressing a
            // button in this style changes nothing visible.
            buttonGrayStyle.normal.background = Resource.LoadUI("ui_anniuhui", typeof(Texture2D));
            buttonGrayStyle.active.textColor = CommonText.textColors[0];
            buttonGrayStyle.active.background = Resource.LoadUI("ui_anniuhui", typeof(Texture2D));
            buttonGrayStyle.alignment = TextAnchor.MiddleCenter;
            buttonGrayStyle.font = CommonFont.commonFont;
            buttonGrayStyle.fontSize = CommonFont.Size24;

            bigGrayBtnStyle = new GUIStyle();
            bigGrayBtnStyle.normal.textColor = CommonText.textColors[0];
            bigGrayBtnStyle.normal.background = Resource.LoadUI("ui_sjjm_huiseanniu_up", typeof(Texture2D));
            bigGrayBtnStyle.active.textColor = CommonText.textColors[0];
            bigGrayBtnStyle.active.background = Resource.LoadUI("ui_sjjm_huiseanniu_donw", typeof(Texture2D));
            bigGrayBtnStyle.alignment = TextAnchor.MiddleCenter;
            bigGrayBtnStyle.font = CommonFont.commonFont;
            bigGrayBtnStyle.fontSize = CommonFont.Size24;
        }
        else
        {
            // Like most groups, this release branch dereferences buttonGrayStyle directly, so it
            // needs an earlier call with true.
            Resources.UnloadAsset(buttonGrayStyle.normal.background);
            Resources.UnloadAsset(buttonGrayStyle.active.background);
            buttonGrayStyle = null;
        }
    }

    /// <summary>
    /// The page arrows set backgrounds only, with no font, color or alignment. Any label drawn with
    /// them falls back to GUIStyle defaults.
    /// </summary>
    public static void LoadLeftPageButtonStyle(bool isLoad)  //翻页左
    {
        if (isLoad)
        {
            leftPageBtnStyle = new GUIStyle();
            leftPageBtnStyle.normal.background = Resource.LoadUI("ui_zuobiaofang_up", typeof(Texture2D));
            leftPageBtnStyle.active.background = Resource.LoadUI("ui_zuobiaofang_down", typeof(Texture2D));
        }
        else
        {
            Resources.UnloadAsset(leftPageBtnStyle.normal.background);
            Resources.UnloadAsset(leftPageBtnStyle.active.background);
            leftPageBtnStyle = null;
        }
    }

    public static void LoadRightPageButtonStyle(bool isLoad)  //翻页右
    {
        if (isLoad)
        {
            rightPageBtnStyle = new GUIStyle();
            rightPageBtnStyle.normal.background = Resource.LoadUI("ui_youbiaofang_up", typeof(Texture2D));
            rightPageBtnStyle.active.background = Resource.LoadUI("ui_youbiaofang_down", typeof(Texture2D));
        }
        else
        {
            Resources.UnloadAsset(rightPageBtnStyle.normal.background);
            Resources.UnloadAsset(rightPageBtnStyle.active.background);
            rightPageBtnStyle = null;
        }
    }

    //返回按钮2
    public static void LoadReturnButtonStyle2(bool isLoad)
    {
        // Same resting and pressed texture pair as the page arrows. Because returnBtnStyle is
        // dereferenced when unloading, calling with false before true throws a
        // NullReferenceException.
        if (isLoad)
        {
            returnBtnStyle = new GUIStyle();
            returnBtnStyle.normal.background = Resource.LoadUI("ui_fanhui_up", typeof(Texture2D));
            returnBtnStyle.active.background = Resource.LoadUI("ui_fanhui_down", typeof(Texture2D));
        }
        else
        {
            Resources.UnloadAsset(returnBtnStyle.normal.background);
            Resources.UnloadAsset(returnBtnStyle.active.background);
            returnBtnStyle = null;
        }
    }
    //加号按钮
    public static void LoadAddButtonStyle(bool isLoad)
    {
        // Four image-only styles, for a round plus, a large square plus, a square plus and a
        // square minus, are built together and released together. A call with false therefore
        // needs all four to exist.
        if (isLoad)
        {
            circleAddBtnStyle = new GUIStyle();
            circleAddBtnStyle.normal.background = Resource.LoadUI("ui_zjm_jiahaoyuan_up", typeof(Texture2D));
            circleAddBtnStyle.active.background = Resource.LoadUI("ui_zjm_jiahaoyuan_down", typeof(Texture2D));

            bigSquareAddBtnStyle = new GUIStyle();
            bigSquareAddBtnStyle.normal.background = Resource.LoadUI("ui_sjjm_zengjia_up", typeof(Texture2D));
            bigSquareAddBtnStyle.active.background = Resource.LoadUI("ui_sjjm_zengjia_down", typeof(Texture2D));

            squareAddBtnStyle = new GUIStyle();
            squareAddBtnStyle.normal.background = Resource.LoadUI("ui_zjm_jiahao_up", typeof(Texture2D));
            squareAddBtnStyle.active.background = Resource.LoadUI("ui_zjm_jiahao_down", typeof(Texture2D));

            squareReduceBtnStyle = new GUIStyle();
            squareReduceBtnStyle.normal.background = Resource.LoadUI("ui_sjjm_jian_up", typeof(Texture2D));
            squareReduceBtnStyle.active.background = Resource.LoadUI("ui_sjjm_jian_down", typeof(Texture2D));
        }
        else
        {
            Resources.UnloadAsset(circleAddBtnStyle.normal.background);
            Resources.UnloadAsset(circleAddBtnStyle.active.background);
            circleAddBtnStyle = null;

            Resources.UnloadAsset(bigSquareAddBtnStyle.normal.background);
            Resources.UnloadAsset(bigSquareAddBtnStyle.active.background);
            bigSquareAddBtnStyle = null;

            Resources.UnloadAsset(squareAddBtnStyle.normal.background);
            Resources.UnloadAsset(squareAddBtnStyle.active.background);
            squareAddBtnStyle = null;

            Resources.UnloadAsset(squareReduceBtnStyle.normal.background);
            Resources.UnloadAsset(squareReduceBtnStyle.active.background);
            squareReduceBtnStyle = null;
        }
    }
    /// <summary>
    /// The pause button style holds a resting and a pressed texture, with no text settings.
    /// </summary>
    public static void LoadPauseButtonStyle(bool isLoad)
    {
        if (isLoad)
        {
            pauseBtnStyle = new GUIStyle();
            pauseBtnStyle.normal.background = Resource.LoadUI("ui_zhanting_up", typeof (Texture2D));
            pauseBtnStyle.active.background = Resource.LoadUI("ui_zhanting_down", typeof (Texture2D));
        }
        else
        {
            Resources.UnloadAsset(pauseBtnStyle.normal.background);
            Resources.UnloadAsset(pauseBtnStyle.active.background);
            pauseBtnStyle = null;
        }
    }
    /// <summary>
    /// The settings button uses a plain texture for resting and a second one for pressed. The
    /// release branch expects both to have been loaded.
    /// </summary>
    public static void LoadSettingButtonStyle(bool isLoad)
    {
        if (isLoad)
        {
            setBtnStyle = new GUIStyle();
            setBtnStyle.normal.background = Resource.LoadUI("ui_zjm_shezhi", typeof (Texture2D));
            setBtnStyle.active.background = Resource.LoadUI("ui_zjm_shezhizhuangtai", typeof (Texture2D));
        }
        else
        {
            Resources.UnloadAsset(setBtnStyle.normal.background);
            Resources.UnloadAsset(setBtnStyle.active.background);
            setBtnStyle = null;
        }
    }

    /// <summary>
    /// The close button uses the same two-texture pattern and unloads the same way, so load and
    /// unload calls must be paired.
    /// </summary>
    public static void LoadCloseButtonStyle(bool isLoad)
    {
        if (isLoad)
        {
            closeBtnStyle = new GUIStyle();
            closeBtnStyle.normal.background = Resource.LoadUI("ui_fbjm_guanbi", typeof(Texture2D));
            closeBtnStyle.active.background = Resource.LoadUI("ui_fbjm_guanbizhuangtai", typeof(Texture2D));
        }
        else
        {
            Resources.UnloadAsset(closeBtnStyle.normal.background);
            Resources.UnloadAsset(closeBtnStyle.active.background);
            closeBtnStyle = null;
        }
    }

    /// <summary>
    /// The slider style gets a background and a border but no pressed state, so its look does not
    /// change while it is being dragged.
    /// </summary>
    public static void LoadSliderBarStyle(bool isLoad)
    {
        if (isLoad)
        {
            sliderBarStyle = new GUIStyle();
            // Only the top and bottom edges are protected from stretching; left and right are 0,
            // so a wider draw stretches the whole texture across. The edge height scales like
            // borderStyle's: scaleX 2 gives (int)12 + 1 = 13 pixels, and it is never below 1 for a
            // non-negative scale.
            int border = (int)(6 * Utils.scaleX) + 1;
            sliderBarStyle.border = new RectOffset(0, 0, border, border);
            sliderBarStyle.normal.background = Resource.LoadUI("huandonganniu", typeof(Texture2D));
        }
        else
        {
            // The release branch here only clears the field; it makes no Resources.UnloadAsset
            // call.
            sliderBarStyle = null;
        }
    }
    /// <summary>
    /// The "go" button is image-only. The "fight again" button also draws text in the shared font
    /// at size 24, using entry 16 of CommonText.textColors for both the resting and pressed states.
    /// </summary>
    public static void LoadFightStyle(bool isLoad)
    {
        if (isLoad)
        {
            goFightBtnStyle = new GUIStyle();
            goFightBtnStyle.normal.background = Resource.LoadUI("ui_fbjm_go", typeof(Texture2D));
            goFightBtnStyle.active.background = Resource.LoadUI("ui_fbjm_gozhuangtai", typeof(Texture2D));

            fightAgainBtnStyle = new GUIStyle();
            fightAgainBtnStyle.normal.background = Resource.LoadUI("ui_fbjm_anniu", typeof(Texture2D));
            fightAgainBtnStyle.active.background = Resource.LoadUI("ui_fbjm_anniuzhuangtai", typeof(Texture2D));
            fightAgainBtnStyle.normal.textColor = CommonText.textColors[16];
            fightAgainBtnStyle.active.textColor = CommonText.textColors[16];
            fightAgainBtnStyle.alignment = TextAnchor.MiddleCenter;
            fightAgainBtnStyle.font = CommonFont.commonFont;
            fightAgainBtnStyle.fontSize = CommonFont.Size24;
        }
        else
        {
            Resources.UnloadAsset(goFightBtnStyle.normal.background);
            Resources.UnloadAsset(goFightBtnStyle.active.background);
            goFightBtnStyle = null;

            Resources.UnloadAsset(fightAgainBtnStyle.normal.background);
            Resources.UnloadAsset(fightAgainBtnStyle.active.background);
            fightAgainBtnStyle = null;
        }
    }

    /// <summary>
    /// Both grid styles draw unselected cells with text color entry 14 and selected or pressed
    /// cells with entry 0. Each uses one texture for unselected cells and a second for selected
    /// cells.
    /// </summary>
    public static void LoadSelectionGridStyle(bool isLoad)
    {
        if (isLoad)
        {
            leftSelecGridBtnStyle = new GUIStyle();
            leftSelecGridBtnStyle.normal.textColor = CommonText.textColors[14];
            leftSelecGridBtnStyle.normal.background = Resource.LoadUI("ui_tgjm_miseanniu", typeof(Texture2D));
            leftSelecGridBtnStyle.onNormal.textColor = CommonText.textColors[0];
            // onNormal and active request the same texture, so pressing an unselected cell already
            // shows the look it will have once selected.
            leftSelecGridBtnStyle.onNormal.background = Resource.LoadUI("ui_tgjm_miseanniuzhuangtai", typeof(Texture2D));
            leftSelecGridBtnStyle.active.textColor = CommonText.textColors[0];
            leftSelecGridBtnStyle.active.background = Resource.LoadUI("ui_tgjm_miseanniuzhuangtai", typeof(Texture2D));
            leftSelecGridBtnStyle.alignment = TextAnchor.MiddleCenter;
            leftSelecGridBtnStyle.font = CommonFont.commonFont;
            leftSelecGridBtnStyle.fontSize = CommonFont.Size24;

            rightSelecGridBtnStyle = new GUIStyle();
            rightSelecGridBtnStyle.normal.textColor = CommonText.textColors[14];
            rightSelecGridBtnStyle.normal.background = Resource.LoadUI("ui_tgjm_denglong1", typeof(Texture2D));
            rightSelecGridBtnStyle.onNormal.textColor = CommonText.textColors[0];
            rightSelecGridBtnStyle.onNormal.background = Resource.LoadUI("ui_tgjm_denglong2", typeof(Texture2D));
            rightSelecGridBtnStyle.active.textColor = CommonText.textColors[0];
            rightSelecGridBtnStyle.active.background = Resource.LoadUI("ui_tgjm_denglong2", typeof(Texture2D));
            rightSelecGridBtnStyle.alignment = TextAnchor.MiddleCenter;
            rightSelecGridBtnStyle.font = CommonFont.commonFont;
            // This font size is derived directly from the screen scale rather than a CommonFont
            // constant, and the cast truncates. For example, scaleX 1.5 gives (int)57.0 = 57, and
            // scaleX 0.9 gives (int)34.2 = 34.
            rightSelecGridBtnStyle.fontSize = (int)(Utils.scaleX * 38);
        }
        else
        {
            // Only the normal and active textures are unloaded here. Clearing the field drops the
            // style along with its onNormal settings.
            Resources.UnloadAsset(leftSelecGridBtnStyle.normal.background);
            Resources.UnloadAsset(leftSelecGridBtnStyle.active.background);
            leftSelecGridBtnStyle = null;

            Resources.UnloadAsset(rightSelecGridBtnStyle.normal.background);
            Resources.UnloadAsset(rightSelecGridBtnStyle.active.background);
            rightSelecGridBtnStyle = null;
        }
    }

    /// <summary>
    /// Loads or releases every group in a fixed order, with the same flag for each. With false, any
    /// group after LoadButtonStyle that was never loaded throws a NullReferenceException at its
    /// first dereference. That stops the sequence partway, and the groups after it stay loaded.
    /// </summary>
    public static void Load(bool isLoad)
    {
        // LoadButtonStyle is the one group protected by hadLoadStyle, so it alone tolerates an
        // unload before a load.
        LoadButtonStyle(isLoad);
        LoadButtonGrayStyle(isLoad);

        LoadLeftPageButtonStyle(isLoad);
        LoadRightPageButtonStyle(isLoad);
        LoadReturnButtonStyle2(isLoad);
        LoadAddButtonStyle(isLoad);

        LoadSelectFrameCircle(isLoad);

        LoadPauseButtonStyle(isLoad);
        LoadSettingButtonStyle(isLoad);

        // The slider and fight groups are loaded and released with the same flag as the others, so
        // Load(true) rebuilds them too and replaces any earlier instances.
        LoadSliderBarStyle(isLoad);
        LoadFightStyle(isLoad);

        LoadCloseButtonStyle(isLoad);

        LoadSelectionGridStyle(isLoad);
    }
}

/*
 * Shares UI textures among callers by keeping one reference count per group. Each Load* method
 * fetches its group's textures through Resource.GetIcon only when its count moves up from 0. It
 * frees them with Resource.FreeIcon and nulls the field once the count falls below 1. Every
 * load(true) must be paired with one load(false). The static fields are null whenever their group
 * is unloaded, so code reading them should check for null before indexing.
 */
using UnityEngine;
using ComponentEngine;

public class CommonIcon
{
    public static Texture2D FullScreenBGTexture = null;
    /// <summary>
    /// Number of LoadFullScreenBGTexture(true) calls not yet matched by a false call; the texture
    /// is only non-null while this is above zero.
    /// </summary>
    public static int fullScreenBGTextureCount = 0;

    /// <summary>
    /// Slot 0 holds the "_icon" texture and slots 1 to 6 hold the six icons fetched in
    /// LoadProfessorIcon.
    /// </summary>
    public static Texture2D[] ProfessorIcon = null;
    public static int professorIconCount;

    public static Texture2D[] ProfessorBigPic = null;
    public static int professorBigPicCount;

    public static Texture2D[] EconomicIcon = null;
    public static int economicIconCount;

    public static void LoadFullScreenBGTexture(bool load)
    {
        if (load)
        {
            // Only the first holder triggers the fetch, and later loads just raise the count. For
            // example, three load(true) calls issue one GetIcon and leave the count at 3.
            if (fullScreenBGTextureCount == 0)
            {
                FullScreenBGTexture = Resource.GetIcon("UI_FullScreenBG", 1, 1, false, false);
            }
            ++fullScreenBGTextureCount;
        }
        else
        {
            --fullScreenBGTextureCount;
            // Resetting to 0 means an extra unmatched unload cannot leave the count negative, so
            // the next load still sees 0 and fetches the texture again.
            if (fullScreenBGTextureCount < 1)
            {
                fullScreenBGTextureCount = 0;
                Resource.FreeIcon("UI_FullScreenBG");
                FullScreenBGTexture = null;
            }
        }
    }

    public static void LoadProfessorIcon(bool load)
    {
        if (load)
        {
            if (professorIconCount == 0)
            {
                // The array has nine slots but only slots 0 to 6 are assigned here, so slots 7 and
                // 8 stay null.
                ProfessorIcon = new Texture2D[9];
                ProfessorIcon[0] = Resource.GetIcon("_icon", 1, 1, false, false);
                ProfessorIcon[1] = Resource.GetIcon("Icon_yx_qishi", 1, 1, false, false);
                ProfessorIcon[2] = Resource.GetIcon("Icon_yx_zhanshi", 1, 1, false, false);
                ProfessorIcon[3] = Resource.GetIcon("Icon_yx_fashi", 1, 1, false, false);
                ProfessorIcon[4] = Resource.GetIcon("Icon_yx_mushi", 1, 1, false, false);
                ProfessorIcon[5] = Resource.GetIcon("Icon_yx_lieren", 1, 1, false, false);
                ProfessorIcon[6] = Resource.GetIcon("Icon_yx_cike", 1, 1, false, false);
            }
            ++professorIconCount;
        }
        else
        {
            --professorIconCount;
            // The names freed here must match the names loaded above exactly, so adding an icon to
            // the load branch means adding its FreeIcon call here too.
            if (professorIconCount < 1)
            {
                professorIconCount = 0;
                Resource.FreeIcon("_icon");
                Resource.FreeIcon("Icon_yx_qishi");
                Resource.FreeIcon("Icon_yx_zhanshi");
                Resource.FreeIcon("Icon_yx_fashi");
                Resource.FreeIcon("Icon_yx_mushi");
                Resource.FreeIcon("Icon_yx_lieren");
                Resource.FreeIcon("Icon_yx_cike");
                ProfessorIcon = null;
            }
        }
    }

    public static void LoadProfessorBigPic(bool load)
    {
        if (load)
        {
            if (professorBigPicCount == 0)
            {
                // The layout matches ProfessorIcon: slot 0 is "_icon", slots 1 to 6 are the large
                // pictures, and slots 7 and 8 stay null.
                ProfessorBigPic = new Texture2D[9];
                ProfessorBigPic[0] = Resource.GetIcon("_icon", 1, 1, false, false);
                ProfessorBigPic[1] = Resource.GetIcon("yx_qishi_big", 1, 1, false, false);
                ProfessorBigPic[2] = Resource.GetIcon("yx_zhanshi_big", 1, 1, false, false);
                ProfessorBigPic[3] = Resource.GetIcon("yx_fashi_big", 1, 1, false, false);
                ProfessorBigPic[4] = Resource.GetIcon("yx_mushi_big", 1, 1, false, false);
                ProfessorBigPic[5] = Resource.GetIcon("yx_lieren_big", 1, 1, false, false);
                ProfessorBigPic[6] = Resource.GetIcon("yx_cike_big", 1, 1, false, false);
            }
            ++professorBigPicCount;
        }
        else
        {
            --professorBigPicCount;
            if (professorBigPicCount < 1)
            {
                professorBigPicCount = 0;
                Resource.FreeIcon("_icon");
                Resource.FreeIcon("yx_qishi_big");
                Resource.FreeIcon("yx_zhanshi_big");
                Resource.FreeIcon("yx_fashi_big");
                Resource.FreeIcon("yx_mushi_big");
                Resource.FreeIcon("yx_lieren_big");
                Resource.FreeIcon("yx_cike_big");
                ProfessorBigPic = null;
            }
        }
    }

    public static void LoadEconomicIcon(bool load)
    {
        if (load)
        {
            if (economicIconCount == 0)
            {
                // All fourteen slots are assigned. "_icon" fills slots 0, 8 and 9, and the unload
                // branch calls FreeIcon on it once per slot, three times in all.
                EconomicIcon = new Texture2D[14];
                EconomicIcon[0] = Resource.GetIcon("_icon", 1, 1, false, false);
                EconomicIcon[1] = Resource.GetIcon("ui_huobi_exp", 1, 1, false, false);
                EconomicIcon[2] = Resource.GetIcon("ui_huobi_shengwang", 1, 1, false, false);
                EconomicIcon[3] = Resource.GetIcon("ui_huobi_jifen", 1, 1, false, false);
                EconomicIcon[4] = Resource.GetIcon("ui_huobi_gongxian", 1, 1, false, false);
                EconomicIcon[5] = Resource.GetIcon("ui_huobi_rongyu", 1, 1, false, false);
                EconomicIcon[6] = Resource.GetIcon("ui_huobi_lingqi", 1, 1, false, false);
                EconomicIcon[7] = Resource.GetIcon("ui_huobi_jingjiexp", 1, 1, false, false);
                EconomicIcon[8] = Resource.GetIcon("_icon", 1, 1, false, false);
                EconomicIcon[9] = Resource.GetIcon("_icon", 1, 1, false, false);
                EconomicIcon[10] = Resource.GetIcon("ui_huobi_tili", 1, 1, false, false);
                EconomicIcon[11] = Resource.GetIcon("ui_huobi_zuanshi", 1, 1, false, false);
                EconomicIcon[12] = Resource.GetIcon("ui_huobi_jinbi", 1, 1, false, false);
                EconomicIcon[13] = Resource.GetIcon("ui_huobi_yinbi", 1, 1, false, false);
            }
            ++economicIconCount;
        }
        else
        {
            --economicIconCount;
            // As with the other groups, the whole set is released only when the last holder
            // unloads, and the count is reset to 0.
            if (economicIconCount < 1)
            {
                economicIconCount = 0;
                Resource.FreeIcon("_icon");
                Resource.FreeIcon("ui_huobi_exp");
                Resource.FreeIcon("ui_huobi_shengwang");
                Resource.FreeIcon("ui_huobi_jifen");
                Resource.FreeIcon("ui_huobi_gongxian");
                Resource.FreeIcon("ui_huobi_rongyu");
                Resource.FreeIcon("ui_huobi_lingqi");
                Resource.FreeIcon("ui_huobi_jingjiexp");
                Resource.FreeIcon("_icon");
                Resource.FreeIcon("_icon");
                Resource.FreeIcon("ui_huobi_tili");
                Resource.FreeIcon("ui_huobi_zuanshi");
                Resource.FreeIcon("ui_huobi_jinbi");
                Resource.FreeIcon("ui_huobi_yinbi");
                EconomicIcon = null;
            }
        }
    }

    /// <summary>
    /// Passes the same flag to every group, so each call moves all four counts by one. A
    /// Load(false) is needed after each Load(true) before any group is released.
    /// </summary>
    public static void Load(bool isLoad)
    {
        LoadProfessorIcon(isLoad);
        LoadProfessorBigPic(isLoad);
        LoadEconomicIcon(isLoad);
        LoadFullScreenBGTexture(isLoad);
    }
}

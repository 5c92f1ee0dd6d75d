/*
 * Holds shared UI textures in static fields, loading them through Resource.LoadUI and releasing
 * them with Resources.UnloadAsset; each LoadX(bool) method loads on true and unloads on false.
 * Load(bool) drives every group in a fixed sequence except the VIP icons, which only LoadVIPIcon
 * handles. Several groups keep a static counter so nested callers share one copy: the first load
 * reads the assets and the last matching unload releases them, while the other groups reload or
 * release on every call. The id-to-name map filled here backs GetGUIBaseInfo, so loading must run
 * before that lookup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公用的一些贴图
/// </summary>
public class CommonTexture2
{
    /// <summary>
    /// A 1x1 ARGB32 texture with no mipmaps, created once when the class is initialised;
    /// LoadVIPIcon puts this same instance into every slot of the array that VipIcon returns.
    /// </summary>
    public static Texture2D clear_texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
    /// <summary>
    /// 矩形背景 - 1
    /// </summary>
    public static Texture2D[] PropsColorBGSquare;
    /// <summary>
    /// 矩形 - 选择标志
    /// </summary>
    public static Texture2D SelectFrameSquare;
    /// <summary>
    /// 圆形 - 选中状态
    /// </summary>
    public static Texture2D SelectRound;
    /// <summary>
    /// 圆形 - 红药框
    /// </summary>
    public static Texture2D SkillBGRound;
    // 货币图标资源 - 0：_icon; 1：ui_zjm_jinyuanbao; 2：ui_zjm_tongqian; 3：ui_zjm_jinyan; 4:ui_scjm_boss; 5:ui_scjm_pvp
    public static Texture2D[] EconomicIcon;
    /// <summary>
    /// Number of LoadEconomicIcon(true) calls not yet matched by an unload; zero means EconomicIcon
    /// holds no loaded array.
    /// </summary>
    public static int economicIconCount = 0;
    /// <summary>
    /// 引导箭头背景框
    /// </summary>
    public static Texture2D GuidArrowFrame;
    /// <summary>
    /// Reference count for GuidArrowFrame, kept by the same rule as economicIconCount.
    /// </summary>
    public static int guidArrowFrameCount = 0;
    /// <summary>
    /// 引导提示背景框
    /// </summary>
    public static Texture2D GuideTagBgTex;
    public static int guidTagBgCount = 0;

    // 界面名称资源 - 61：时装，62：武器；63头饰
    private static Dictionary<int, string> GUINames;
    // 旋转图片1
    public static Texture2D rotateImage1;
    // 旋转图片2
    public static Texture2D rotateImage2;
    /// <summary>
    /// 战场士兵血条/怪物血条
    /// </summary>
    public static Texture2D[] militaryHpTexture;
    /// <summary>
    /// Filled by LoadFightTexture with three entries, indices 0 to 2.
    /// </summary>
    public static Texture2D[] monsterFlagTexture;

    #region 数字
    /// <summary>
    /// Each array holds one texture per glyph, indexed by digit 0 to 9; arrays longer than ten
    /// carry extra glyphs at indices 10 and 11, loaded by LoadFightTexture.
    /// </summary>
    public static Texture2D[] NumberStyleCure;
    public static Texture2D[] NumberStyleSCritHit;
    public static Texture2D[] NumberStyleSHit;
    public static Texture2D[] NumberStyleFCritHit;
    public static Texture2D[] NumberStyleFHit;
    public static Texture2D[] NumberStyleCritDamage;
    public static Texture2D[] NumberStyleDamage;
    public static Texture2D[] NumberStyle5;
    public static Texture2D[] NumberStyle11;
    #endregion

    #region VIP
    /// <summary>
    /// Reference count for LoadVIPIcon, which Load(bool) does not call.
    /// </summary>
    public static int vipIconCount = 0;
    private static Texture2D[] _vipIcon;
    private static Texture2D[] _vipIcon_fake;
    /// <summary>
    /// Returns the clear_texture array built beside the loaded icons, not _vipIcon, so every level
    /// yields the 1x1 texture; it is null until LoadVIPIcon(true) first runs.
    /// </summary>
    public static Texture2D[] VipIcon
    {
        get
        {
            return _vipIcon_fake;
        }
    }
    /// <summary>
    /// Highest VIP level; the icon arrays get iVipMaxLevel + 1 slots so that every level from 0 up
    /// to this value has an index.
    /// </summary>
    public static int iVipMaxLevel = 20;

    #endregion

    #region  阵营图标
    // 阵营图标资源 -  0：_icon; 1：yingtian; 2：jitian
    public static Texture2D[] CampIcon;
    public static int campIconGount = 0;
    #endregion

    #region 提示框背景图
    public static Texture2D TipsInfoBG;
    public static int tipsInfoBGCount = 0;
    public static Texture2D[] DigShowTexs;
    #endregion



    /// <summary>
    /// Counted groups gain or lose one reference per call, while uncounted groups build new arrays
    /// on each Load(true). So calling Load(true) twice rereads the uncounted groups, and the
    /// counted ones then need two Load(false) calls before they are released.
    /// </summary>
    public static void Load(bool load)
    {
        LoadPropsColorBGSquare(load);
        LoadSelectFrameSquare(load);
        LoadSelectRound(load);
        LoadSkillBGRound(load);
        LoadRoateImage(load);
        LoadFightTexture(load);
        LoadCampIcon(load);
        LoadTipsInfoBG(load);
        LoadEconomicIcon(load);
        LoadGUIIcons(load);
        LoadGuidArrowFrame(load);
        LoadGuidTagBgTexture(load);
        LoadDigShowIcon(load);
    }
    /// <summary>
    /// Not reference counted: each load replaces the five-slot array, and each unload releases all
    /// five and clears the field, so an unload must follow a load.
    /// </summary>
    public static void LoadDigShowIcon(bool load)
    {
        if (load)
        {
            DigShowTexs = new Texture2D[5];
            DigShowTexs[0] = Resource.LoadUI("ui_wbjm_hulu1", typeof(Texture2D));
            DigShowTexs[1] = Resource.LoadUI("ui_wbjm_hulu2", typeof(Texture2D));
            DigShowTexs[2] = Resource.LoadUI("ui_wbjm_hulu3", typeof(Texture2D));
            DigShowTexs[3] = Resource.LoadUI("ui_wbjm_hulu4", typeof(Texture2D));
            DigShowTexs[4] = Resource.LoadUI("ui_wbjm_hulu5", typeof(Texture2D));
        }
        else
        {
            for (int i = 0; i < DigShowTexs.Length; i++)
            {
                Resources.UnloadAsset(DigShowTexs[i]);
            }
            DigShowTexs = null;
        }
    }

    /// <summary>
    /// The first load reads the texture and every load adds one; each unload subtracts one, and the
    /// texture is released at zero. Example: load, load gives a count of 2 with one read; one
    /// unload leaves 1 and keeps the texture; a second unload reaches 0, unloads it and sets the
    /// field to null.
    /// </summary>
    public static void LoadGuidArrowFrame(bool load)
    {
        if (load)
        {
            if (guidArrowFrameCount == 0)
            {
                GuidArrowFrame = Resource.LoadUI("ui_yindao_Frame", typeof(Texture2D));
            }
            guidArrowFrameCount++;
        }
        else
        {
            guidArrowFrameCount--;
            // Testing < 1 and resetting to zero stops the counter from staying negative when
            // unloads outnumber loads.
            if (guidArrowFrameCount < 1)
            {
                guidArrowFrameCount = 0;
                Resources.UnloadAsset(GuidArrowFrame);
                GuidArrowFrame = null;
            }
        }

    }
    /// <summary>
    /// Same counted load and unload as LoadGuidArrowFrame, applied to GuideTagBgTex with
    /// guidTagBgCount.
    /// </summary>
    public static void LoadGuidTagBgTexture(bool load)
    {
        if (load)
        {
            if (guidTagBgCount == 0)
            {
                GuideTagBgTex = Resource.LoadUI("ui_yingdaodikuang", typeof(Texture2D));
            }
            guidTagBgCount++;
        }
        else
        {
            guidTagBgCount--;
            if (guidTagBgCount < 1)
            {
                guidTagBgCount = 0;
                Resources.UnloadAsset(GuideTagBgTex);
                GuideTagBgTex = null;
            }
        }

    }




    /// <summary>
    /// Counted like LoadGuidArrowFrame, but over a six-slot array; the comment above EconomicIcon
    /// lists what each index holds.
    /// </summary>
    public static void LoadEconomicIcon(bool load) {
        if (load) {
            if (economicIconCount == 0) {
                EconomicIcon = new Texture2D[6];
                EconomicIcon[0] = Resource.LoadUI("_icon", typeof(Texture2D));
                EconomicIcon[1] = Resource.LoadUI("ui_zjm_jinyuanbao", typeof(Texture2D));
                EconomicIcon[2] = Resource.LoadUI("ui_zjm_tongqian", typeof(Texture2D));
                EconomicIcon[3] = Resource.LoadUI("ui_zjm_jinyan", typeof(Texture2D));
                EconomicIcon[4] = Resource.LoadUI("ui_scjm_boss", typeof(Texture2D));
                EconomicIcon[5] = Resource.LoadUI("ui_scjm_pvp", typeof(Texture2D));
            }
            economicIconCount++;
        } else {
            economicIconCount--;
            if(economicIconCount < 1) {
                economicIconCount = 0;
                // Every slot is released before the array reference is dropped, so EconomicIcon
                // reads as null until the next first load.
                for (int i = 0; i < EconomicIcon.Length; i++) {
                    Resources.UnloadAsset(EconomicIcon[i]);
                }
                EconomicIcon = null;
            }
        }        
    }

    /// <summary>
    /// Not counted: LoadTexture rereads the asset into TipsInfoBG on every load, and
    /// tipsInfoBGCount is not touched.
    /// </summary>
    public static void LoadTipsInfoBG(bool load) {
        LoadTexture(load, "ui_tishiditu", TipsInfoBG, out TipsInfoBG);        
    }

    /// <summary>
    /// Counted three-slot form of the same pattern; slot 0 uses the same asset name as
    /// EconomicIcon[0] but is loaded into its own array.
    /// </summary>
    public static void LoadCampIcon(bool load) {
        if (load) {
            if (campIconGount == 0) {
                CampIcon = new Texture2D[3];
                CampIcon[0] = Resource.LoadUI("_icon", typeof(Texture2D));
                CampIcon[1] = Resource.LoadUI("yingtian", typeof(Texture2D));
                CampIcon[2] = Resource.LoadUI("jitian", typeof(Texture2D));
            }
            campIconGount++;
        } else {
            campIconGount--;
            if (campIconGount < 1) {
                campIconGount = 0;
                for (int i = 0; i < CampIcon.Length; i++) {
                    Resources.UnloadAsset(CampIcon[i]);
                }
                CampIcon = null;
            }
        }
    }

    public static void LoadVIPIcon(bool load)
    {
        if (load)
        {
            if (vipIconCount == 0)
            {
                // With iVipMaxLevel at 20 this allocates 21 slots and loads ui_vip0 through
                // ui_vip20.
                _vipIcon = new Texture2D[iVipMaxLevel + 1];
                _vipIcon_fake = new Texture2D[iVipMaxLevel + 1];
                for (int i = 0; i < _vipIcon.Length; i++)
                {
                    _vipIcon[i] = Resource.LoadUI(string.Format("ui_vip{0}", i), typeof(Texture2D));
                    _vipIcon_fake[i] = clear_texture;
                }
            }
            vipIconCount++;
        }
        else
        {
            vipIconCount--;
            if (vipIconCount < 1)
            {
                vipIconCount = 0;
                // Only _vipIcon is released and cleared; _vipIcon_fake keeps its clear_texture
                // entries, so VipIcon still returns that array after the last unload.
                for (int i = 0; i < _vipIcon.Length; i++)
                {
                    Resources.UnloadAsset(_vipIcon[i]);
                }
                _vipIcon = null;
            }
        }
    }


    /// <summary>
    /// Loading builds the number, health bar and monster marker arrays anew on every call, with no
    /// counter. Unloading touches only militaryHpTexture; the number arrays, monsterFlagTexture and
    /// NumberStyle11 keep their references.
    /// </summary>
    public static void LoadFightTexture(bool load) {
        if (load) {
            NumberStyleCure = new Texture2D[12];
            NumberStyleSCritHit = new Texture2D[11];
            NumberStyleSHit = new Texture2D[10];
            NumberStyleFCritHit = new Texture2D[11];
            NumberStyleFHit = new Texture2D[10];
            NumberStyleCritDamage = new Texture2D[11];
            NumberStyleDamage = new Texture2D[10];
            NumberStyle5 = new Texture2D[10];
            // Indices 0 to 9 take names built from prefix plus digit; for example, i = 7 in the
            // cure set asks for "ui_shuzi8_7" under "Number/". NumberStyle5 passes folder and name
            // as one joined string to the single-path overload.
            for (int i = 0; i < 10; i++) {
                NumberStyleCure[i] = Resource.LoadUI("Number/", "ui_shuzi8_" + i, typeof(Texture2D));
                NumberStyleSCritHit[i] = Resource.LoadUI("Number/", "ui_shuzi1_" + i, typeof(Texture2D));
                NumberStyleSHit[i] = Resource.LoadUI("Number/", "ui_shuzi2_" + i, typeof(Texture2D));
                NumberStyleFCritHit[i] = Resource.LoadUI("Number/", "ui_shuzi3_" + i, typeof(Texture2D));
                NumberStyleFHit[i] = Resource.LoadUI("Number/", "ui_shuzi4_" + i, typeof(Texture2D));
                NumberStyleCritDamage[i] = Resource.LoadUI("Number/", "ui_shuzi9_" + i, typeof(Texture2D));
                NumberStyleDamage[i] = Resource.LoadUI("Number/", "ui_shuzi10_" + i, typeof(Texture2D));
                NumberStyle5[i] = Resource.LoadUI("Number/ui_shuzi5_" + i, typeof(Texture2D));
            }
            // Only the cure set (12 slots) and the three crit sets (11 slots) get extra glyphs
            // here; the 10-slot sets are already full after the loop.
            NumberStyleCure[10] = Resource.LoadUI("Number/", "ui_shuzi8_10", typeof(Texture2D));
            NumberStyleCure[11] = Resource.LoadUI("Number/", "ui_shuzi8_11", typeof(Texture2D));
            NumberStyleSCritHit[10] = Resource.LoadUI("Number/", "ui_shuzi1_10", typeof(Texture2D));
            NumberStyleFCritHit[10] = Resource.LoadUI("Number/", "ui_shuzi3_10", typeof(Texture2D));
            NumberStyleCritDamage[10] = Resource.LoadUI("Number/", "ui_shuzi9_10", typeof(Texture2D));

            // Slots 0 to 2 and 3 to 6 form two groups, and slots 0 and 3 load the same asset name.
            militaryHpTexture = new Texture2D[7];
            militaryHpTexture[0] = Resource.LoadUI("ui_xiaoxuetiaodikuang", typeof(Texture2D));
            militaryHpTexture[1] = Resource.LoadUI("ui_xiaoxuetiao_hong", typeof(Texture2D));
            militaryHpTexture[2] = Resource.LoadUI("ui_xiaoxuetiao_lv", typeof(Texture2D));

            militaryHpTexture[3] = Resource.LoadUI("ui_xiaoxuetiaodikuang", typeof(Texture2D));
            militaryHpTexture[4] = Resource.LoadUI("ui_fyt_dikuang", typeof(Texture2D));
            militaryHpTexture[5] = Resource.LoadUI("ui_fyt_hong", typeof(Texture2D));
            militaryHpTexture[6] = Resource.LoadUI("ui_fyt_lang", typeof(Texture2D));

            monsterFlagTexture = new Texture2D[3];
            monsterFlagTexture[0] = Resource.LoadUI("ui_guaiwujiantou", typeof(Texture2D));
            monsterFlagTexture[1] = Resource.LoadUI("ui_guaiwubaowujiantou", typeof(Texture2D));
            monsterFlagTexture[2] = Resource.LoadUI("ui_huba", typeof(Texture2D));

            // A separate six-glyph set, indices 0 to 5, filled by its own loop.
            NumberStyle11 = new Texture2D[6];
            for (int i = 0; i < 6; i++)
            {
                NumberStyle11[i] = Resource.LoadUI("Number/", "ui_shuzi11_" + i, typeof(Texture2D));
            }
        } else {
            for (int i = 0; i < 2; i++) {
                militaryHpTexture[i] = null;
            }
            militaryHpTexture = null;
        }
    }


    /// <summary>
    /// Nine fixed slots, 0 to 8, not counted; the unload branch releases each slot and clears the
    /// field, so it expects a load to have run first.
    /// </summary>
    private static void LoadPropsColorBGSquare(bool load) {
        if (load) {
            PropsColorBGSquare = new Texture2D[9];
            PropsColorBGSquare[0] = Resource.LoadUI("ui_biankuang_bai", typeof(Texture2D));
            PropsColorBGSquare[1] = Resource.LoadUI("ui_biankuang_lv", typeof(Texture2D));
            PropsColorBGSquare[2] = Resource.LoadUI("ui_biankuang_lan", typeof(Texture2D));
            PropsColorBGSquare[3] = Resource.LoadUI("ui_biankuang_zi", typeof(Texture2D));
            PropsColorBGSquare[4] = Resource.LoadUI("ui_biankuang_cheng", typeof(Texture2D));
            PropsColorBGSquare[5] = Resource.LoadUI("ui_biankuang_jin", typeof(Texture2D));
            PropsColorBGSquare[6] = Resource.LoadUI("ui_biankuang_fen", typeof(Texture2D));
            PropsColorBGSquare[7] = Resource.LoadUI("ui_biankuang_hong", typeof(Texture2D));
            PropsColorBGSquare[8] = Resource.LoadUI("ui_biankuang_hei", typeof(Texture2D));
        } else {
            for (int i = 0; i < PropsColorBGSquare.Length; i++) {
                Resources.UnloadAsset(PropsColorBGSquare[i]);
            }
            PropsColorBGSquare = null;
        }
    }

    /// <summary>
    /// These wrappers pass the field both as the input texture and as the out target, so
    /// LoadTexture reads the field's current value and then overwrites the field with its result.
    /// </summary>
    private static void LoadSelectFrameSquare(bool load) {
        LoadTexture(load, "xuanzhongzhuangtaifang", SelectFrameSquare, out SelectFrameSquare);
    }

    private static void LoadSelectRound(bool load) {
        LoadTexture(load, "xuanzhongzhuangtaiyuan", SelectRound, out SelectRound);        
    }

    private static void LoadSkillBGRound(bool load) {        
        LoadTexture(load, "hongyaokuang", SkillBGRound, out SkillBGRound); 
    }

    /// <summary>
    /// Two separate textures, loaded or unloaded together in one call.
    /// </summary>
    private static void LoadRoateImage(bool load) {        
        LoadTexture(load, "texiao3", rotateImage1, out rotateImage1);
        LoadTexture(load, "texiao4", rotateImage2, out rotateImage2);
    }

    /// <summary>
    /// On load, tex1 is replaced by the newly read asset; on unload, the asset tex1 refers to is
    /// released. Either way tex1 is then copied to tex2, so after an unload the caller's field
    /// receives the same reference it passed in.
    /// </summary>
    private static void LoadTexture(bool load, string file, Texture2D tex1, out Texture2D tex2) {
        tex2 = null;
        if (load) {
            tex1 = Resource.LoadUI(file, typeof(Texture2D));
        } else {
            Resources.UnloadAsset(tex1);
        }
        // This final assignment replaces the null set at the start and is the value the caller's
        // field ends up with.
        tex2 = tex1;
    }

    /// <summary>
    /// Each load builds a new dictionary from interface ids to the strings S._ returns. The ids are
    /// distinct, and Add would throw on a repeated one.
    /// </summary>
    private static void LoadGUIIcons(bool load) {
        if (load) {
            GUINames = new Dictionary<int, string>();
            GUINames.Add(59, S._("挖宝"));
            GUINames.Add(61, S._("时装"));
            GUINames.Add(62, S._("武器"));
            GUINames.Add(63, S._("头饰"));
            GUINames.Add(51, S._("副本"));
            GUINames.Add(56, S._("奖励"));
            GUINames.Add(111, S._("宠物"));
            GUINames.Add(55, S._("技能"));
            GUINames.Add(57, S._("商城"));
            GUINames.Add(102, S._("竞技"));
            GUINames.Add(103, S._("妖界BOSS"));

        } else {
            // Clear empties the dictionary but keeps the object, so lookups after an unload find
            // no key instead of failing on null.
            GUINames.Clear();
        }
    }

    /// <summary>
    /// Sets origion.strName from GUINames when its iGUI id is a key, and leaves it unchanged for
    /// unknown ids or a null argument. GUINames exists only after LoadGUIIcons(true), so Load(true)
    /// must run before the first call. Example: iGUI 62 receives the string S._ returned for 武器,
    /// while iGUI 60 is not a key and keeps its name.
    /// </summary>
    public static void GetGUIBaseInfo(ref Origion origion) {
        if (origion == null) {
            return;
        }

        // The check keeps the indexer from throwing KeyNotFoundException for ids that are not in
        // the map.
        if (GUINames.ContainsKey(origion.iGUI)) {
            origion.strName = GUINames[origion.iGUI];
        }      
    }

}

/*
 * Maps each screen to a fixed integer id. GetGuiNameById turns an id into a display name by
 * passing a Chinese literal through S._, and IsSystemOpen reports whether a screen's feature
 * counts as open. The ids are plain int constants, so both methods can use them as switch case
 * labels, and they can be compared against GuiData.id wherever screens are identified.
 */
using UnityEngine;


public class GUIDef
{
    /// <summary>
    /// Ids are not contiguous: 0–13 and 50 onward are in use, with gaps between groups. A new
    /// screen needs a value not already taken, and a duplicate would be a compile error wherever
    /// two case labels in the same switch share it.
    /// </summary>
    public const int GUI_MainGUI = 0;

    public const int GUI_QuestionGUI = 1;
    public const int GUI_ShowInfoGUI = 2;//玩家点击UI上的东西,显示小格子提示

    public const int GUI_PauseGUI = 3;

    public const int GUI_TipsInfoGUI = 4;

    public const int GUI_GetPropsTipsGUI = 5;

    public const int GUI_WaitForReqGUI = 6;
    public const int GUI_PropsInfoGUI = 7; //宝石搜集
    public const int GUI_FullScreenGUI = 8; //不通知角色是否行动，但是点击屏幕上的任何地方会关闭,也会给出  点击了dattack里的 界面
    public const int GUI_OrigionGUI = 9;    //发光源地点点击后显示的基础界面    “同享 XXXX美好时间”
    public const int GUI_SetupGUI = 10;
    public const int GUI_ShowDesGUI = 11;//简单的文本提示

    public const int GUI_RaiseForceGUI = 12; //提升实力界面

    public const int GUI_FocusTipsInfoGUI = 13;


    /// <summary>
    /// The second group starts at 50, so 14–49 are free.
    /// </summary>
    public const int GUI_FightGUI = 50;
    public const int GUI_ChooseFubenGUI = 51;
    public const int GUI_FubenInfoGUI = 52;
    public const int GUI_CompleteFubenGUI = 53;
    public const int GUI_ActivityMainGUI = 54;
    public const int GUI_SkillGUI = 55;

    public const int GUI_AwardGUI = 56;     //奖励界面
    public const int GUI_StoreGUI = 57;     //商城界面    
    public const int GUI_ReliveGUI = 58;
    public const int GUI_DigGUI = 59;
    public const int GUI_PlayerAttrGUI = 60;
    public const int GUI_FashionClothGUI = 61;
    public const int GUI_FashionWeaponGUI = 62;
    public const int GUI_FashionHeadGUI = 63;
    public const int GUI_StoryGUI = 71;
    public const int GUI_StoryGUI_EN = 72;
    public const int GUI_OneDigAwardGUI = 76;     //单次挖奖励界面
    public const int GUI_TenDigAwardGUI = 77;     //十次挖宝六选五

    public const int GUI_DigPresentGUI = 78;     //十次挖宝赠送


    public const int GUI_GiftGUI = 81;      //限时礼包
    public const int GUI_NightGiftGUI = 82;      //夜间福利

    public const int GUI_LimitGiftGUI = 83;      //限时购买
    public const int GUI_LimitNightGiftGUI = 84;      //限时夜间福利

    /// <summary>
    /// From here the ids jump to 102, then 111, so the ranges in between are unused.
    /// </summary>
    public const int GUI_AthleticsGUI = 102;//竞技界面

    public const int GUI_WorldBoss = 103;//世界BOSS界面

    public const int GUI_PetGUI = 111; //宠物界面
    public const int GUI_PetViewGUI = 112;
    public const int GUI_PetBattleGUI = 113;

    //根据id字段匹配
    public static string GetGuiNameById(int id)
    {
        // Only the ids listed as cases get a name. Ids 1–13, 72 and 82–84, and any unknown value,
        // fall through to default.
        switch (id)
        {
            case GUI_MainGUI:
                return S._("主界面");

            case GUI_FightGUI:
                return S._("战斗界面");

            case GUI_ChooseFubenGUI:
                return S._("副本选择界面");

            case GUI_FubenInfoGUI:
                return S._("副本信息界面");

            case GUI_CompleteFubenGUI:
                return S._("副本完成界面");

            case GUI_ActivityMainGUI:
                return S._("强化总界面");

            case GUI_SkillGUI:
                return S._("技能界面");

            case GUI_AwardGUI:
                return S._("奖励界面");

            case GUI_StoreGUI:
                return S._("商城界面");

            case GUI_ReliveGUI:
                return S._("复活界面");
            case GUI_DigGUI:
                return S._("挖宝界面");
            case GUI_PlayerAttrGUI:
                return S._("角色属性界面");
            case GUI_FashionClothGUI:
                return S._("时装界面");
            case GUI_FashionWeaponGUI:
                return S._("武器界面");
            case GUI_FashionHeadGUI:
                return S._("头饰界面");
            case GUI_StoryGUI:
                return S._("剧情界面");
            case GUI_OneDigAwardGUI:
                return S._("单次挖宝界面");
            case GUI_TenDigAwardGUI:
                return S._("十次挖宝界面");
            case GUI_DigPresentGUI:
                return S._("十连挖赠送界面");
            case GUI_GiftGUI:
                return S._("礼包界面");
            case GUI_AthleticsGUI:
                return S._("竞技界面");
            case GUI_WorldBoss:
                return S._("世界BOSS界面");

            case GUI_PetGUI:
                return S._("宠物界面");
            case GUI_PetViewGUI:
                return S._("宠物获得界面");
            case GUI_PetBattleGUI:
                return S._("宠物布阵界面");
            default:
                // Callers get an empty string rather than null for an unmapped id, so the result
                // can be concatenated or logged without a null check.
                return string.Empty;
        }
    }

    /// <summary>
    /// GUI功能是否开启（测试用）
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static bool IsSystemOpen(int id)
    {
        // Only the arena (102) and world boss (103) ids report closed. Every other value,
        // including ids not defined above, reports open.
        switch (id)
        {
            case GUIDef.GUI_AthleticsGUI:
            case GUIDef.GUI_WorldBoss:
                return false;
            default:
                return true;
        }
    }
}

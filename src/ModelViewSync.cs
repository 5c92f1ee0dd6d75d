/*
 * Places a loaded preview model into a UI screen. It names, scales and reshades the model, plays
 * "daiji1", optionally swaps its skin texture, then hands it to the GUI selected by iInGUI. Each
 * matching case returns once its GUI takes the model. If the GUI is not open or iInGUI matches no
 * case, control falls through to Destroy, so no preview object is left without an owner.
 */
using System;
using UnityEngine;

public class ModelViewSync : BornSync
{
    public int iInGUI;
    public int iModelId;
    public float fSize;
    public string strSkinTex;
    public override void OnCharacterLoad(UnityEngine.GameObject character)
    {
        // A null model ends the method before anything, including Destroy, is touched.
        if (character == null)
        {
            return;
        }
        character.name = strName;
        Utils.ZoomGameObject(character.transform, fSize);
		Utils.ChangeCharacterSkinShader(character);
        Utils.PlayAniamtion(character, "daiji1");
        // No skin swap happens when the name is null, empty or the literal text "null".
        if (!string.IsNullOrEmpty(strSkinTex) && strSkinTex != "null")
        {
            Texture2D skinTex = Resource.GetIcon(strSkinTex, 60, 60, false);
            Utils.ChangeSkinTexture(character, skinTex);
        }
        // The case values are GUIDef ids; 61 to 63 are looked up by iInGUI itself.
        switch (iInGUI)
        {
            case 0:  //主界面
                MainGUI main = (MainGUI)Control.guiManager.FindGUI(GUIDef.GUI_MainGUI);
                if (main != null)
                {
                    IdleSwitch idle = character.AddComponent<IdleSwitch>();
                    idle.Init(PlayerManager.CurrWeaponFlag);
                    main.SetModel(character);
                    return;
                }
                break;
            case 61:
            case 62:
            case 63:
                // Three screen ids share one lookup, so each finds its own FashionGUI instance.
                FashionGUI fashionGUI = (FashionGUI)Control.guiManager.FindGUI(iInGUI);
                if (fashionGUI != null)
                {
                    IdleSwitch idle = character.AddComponent<IdleSwitch>();
                    idle.Init(PlayerManager.CurrWeaponFlag);
                    fashionGUI.SetModel(character);
                    return;
                }
                break;
            case 54:
                ActivityMainGUI activityMain = (ActivityMainGUI)Control.guiManager.FindGUI(GUIDef.GUI_ActivityMainGUI);
                if (activityMain != null)
                {
                    IdleSwitch idle = character.AddComponent<IdleSwitch>();
                    idle.Init(PlayerManager.CurrWeaponFlag);
                    activityMain.SetModel(character);
                    return;
                }
                break;
            case 111:  //宠物主界面
                // Pet screens take iModelId and get no IdleSwitch. If PetGUI is not open, the pet
                // panel inside ActivityMainGUI is tried next.
                PetGUI petGUI = (PetGUI)Control.guiManager.FindGUI(GUIDef.GUI_PetGUI);
                if (petGUI != null)
                {
                    petGUI.SetModel(iModelId, character);
                    return;
                }
                ActivityMainGUI activity = (ActivityMainGUI)Control.guiManager.FindGUI(GUIDef.GUI_ActivityMainGUI);
                if (activity != null && activity.petGUI != null)
                {
                    activity.petGUI.SetModel(iModelId, character);
                    return;
                }
                break;
            case 112: //宠物副界面
                PetViewGUI petViewGUI = (PetViewGUI)Control.guiManager.FindGUI(GUIDef.GUI_PetViewGUI);
                if (petViewGUI != null)
                {
                    petViewGUI.SetModel(character);
                    return;
                }
                break;
            case 55:  //技能主界面
                SkillGUI skillGUI = (SkillGUI)Control.guiManager.FindGUI(GUIDef.GUI_SkillGUI);
                if (skillGUI != null)
                {
                    skillGUI.SetModel(character);
                    // Here IdleSwitch is added after SetModel, whereas the other player cases add
                    // it before.
                    IdleSwitch idle = character.AddComponent<IdleSwitch>();
                    idle.Init(PlayerManager.CurrWeaponFlag);
                    return;
                }
                break;
        }
        // Reached when no case matched or the target GUI was not found.
        UnityEngine.Object.Destroy(character);
    }
}

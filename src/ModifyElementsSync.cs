/*
 * Rebuilds parts of an existing character from elements once they load. Skin elements are
 * regenerated into root, whose skinned meshes then get the configured shadow casting and no shadow
 * receiving. Non-skin elements become separate models on the unit, either every one of them for
 * "all" or only the one named by strCategory. Nothing happens when root is null.
 */
using System;
using UnityEngine;
using ComponentEngine;

public class ModifyElementsSync : BornSync
{
    public GameObject root;
    public string strCategory = "all";

    public DomeUnitCore unit;
    public override void OnCharacterLoad(GameObject character)
    {
        if (root != null)
        {
            // Runs for "all" and for any category not listed in notSkinElement.
            if (!CharacterElement.notSkinElement.Contains(strCategory))
            {
                CharacterDownloader.Generate(root, elements);
				foreach (SkinnedMeshRenderer render in root.GetComponentsInChildren <SkinnedMeshRenderer>())
				{
					render.castShadows = Config.isCastShadow;
					render.receiveShadows = false;
				}
            }
            
            if (strCategory == "all")
            {
                foreach (CharacterElement elem in elements.Values)
                {
                    if (!elem.isSkinElement)
                        CharacterDownloader.GenerateModel(unit, root, elem);
                }
            }
            else if (CharacterElement.notSkinElement.Contains(strCategory))
            {
                CharacterDownloader.GenerateModel(unit, root, elements[strCategory]);
            }

            // After a "wq" change on the local player's own unit, "zhandoudaiji" is played.
            if (strCategory == "wq" && unit != null && unit == PlayerManager.playerState)
            {
                unit.Action.PlaySpecifiedAnimation("zhandoudaiji", 0f);
            }
        }
    }
}

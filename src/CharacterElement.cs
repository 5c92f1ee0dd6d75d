using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One part of an avatar, keyed by its category ("wq" weapon, "cb" wings, the others clothes and
/// head parts): the prefab to show and its rim colour.
/// </summary>
public class CharacterElement
{
	/// <summary>
	/// Categories attached as separate models to a mount point; all others are skin parts.
	/// </summary>
	public static List<string> notSkinElement = new List<string> { "wq", "cb" };

	public string strCategory;
	public string strAssetBundleName = string.Empty;
	public Color rimColor;

	public bool isSkinElement
	{
		get { return !notSkinElement.Contains(strCategory); }
	}

	public static CharacterElement Clone(CharacterElement value)
	{
		if (value == null)
			return null;
		CharacterElement elem = new CharacterElement();
		elem.strCategory = value.strCategory;
		elem.strAssetBundleName = value.strAssetBundleName;
		elem.rimColor = value.rimColor;
		return elem;
	}
}

using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// Dresses a character from its elements. A fashion's model is "category,prefab|…"; each part is a
/// prefab under Resources/Prefab (Resource.GetPrefab). Every category gets a holder object
/// "elem_category" on the character, under the bone of the same name when the model has one (the
/// weapon's "wq", the wings' "cb"), and the part is replaced inside it.
/// </summary>
public static class CharacterDownloader
{
	/// <summary>
	/// Puts the parts of strModel into elements; with strCategory set, only that category.
	/// </summary>
	public static void ModifyCharacterElement(ref Dictionary<string, CharacterElement> elements, string strModel, Color rimColor, string strCategory = "")
	{
		if (elements == null)
			elements = new Dictionary<string, CharacterElement>();
		if (strModel == null)
			return;
		foreach (string one in strModel.Split('|'))
		{
			string[] kv = one.Split(',');
			if (kv.Length < 2 || (strCategory != string.Empty && kv[0] != strCategory))
				continue;
			CharacterElement elem = new CharacterElement();
			elem.strCategory = kv[0];
			elem.strAssetBundleName = kv[1];
			elem.rimColor = rimColor;
			elements[kv[0]] = elem;
		}
	}

	/// <summary>
	/// Rebuilds the parts of a category ("all" for every part) on a shown character.
	/// </summary>
	public static void ChangeCharacterElement(DomeUnitCore unit, GameObject player, Dictionary<string, CharacterElement> elements, string strCategory)
	{
		if (player == null || elements == null)
			return;
		ModifyElementsSync sync = new ModifyElementsSync();
		sync.root = player;
		sync.unit = unit;
		sync.elements = elements;
		sync.strCategory = strCategory;
		sync.OnCharacterLoad(player);
	}

	public static void CopyCharacterElement(ref Dictionary<string, CharacterElement> elements, Dictionary<string, CharacterElement> source)
	{
		if (source == null)
			return;
		foreach (KeyValuePair<string, CharacterElement> kv in source)
			elements[kv.Key] = CharacterElement.Clone(kv.Value);
	}

	/// <summary>
	/// Puts every skin part on the character.
	/// </summary>
	public static void Generate(GameObject root, Dictionary<string, CharacterElement> elements)
	{
		foreach (CharacterElement elem in elements.Values)
		{
			if (elem.isSkinElement)
				GenerateModel(null, root, elem);
		}
	}

	public static void GenerateModel(DomeUnitCore unit, GameObject root, CharacterElement elem)
	{
		string holderName = "elem_" + elem.strCategory;
		GameObject holder = Utils.GetBodyBone(root, holderName);
		if (holder == null || holder.name != holderName)
		{
			holder = new GameObject(holderName);
			GameObject bone = Utils.GetBodyBone(root, elem.strCategory);
			holder.transform.parent = (bone != null && bone.name == elem.strCategory ? bone : root).transform;
			holder.transform.localPosition = Vector3.zero;
			holder.transform.localRotation = Quaternion.identity;
		}
		foreach (Transform old in holder.GetComponentsInChildren<Transform>())
		{
			if (old != holder.transform)
				Object.Destroy(old.gameObject);
		}
		GameObject prefab = Resource.GetPrefab(elem.strAssetBundleName);
		if (prefab == null)
			return;
		GameObject part = Object.Instantiate(prefab) as GameObject;
		part.transform.parent = holder.transform;
		part.transform.localPosition = Vector3.zero;
		part.transform.localRotation = Quaternion.identity;
	}
}

using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

/// <summary>
/// Spawn request of a model: what to load and where. The asset manager loads strModelName and
/// hands the instance to OnCharacterLoad.
/// </summary>
public abstract class BornSync
{
	public int iRealId;
	public string strName;
	public string strModelName;
	public EUnitType bigType;
	public int smallType;
	public Vector3 bornPos;
	public Vector3 bornDir;
	public bool isEulerAngles;
	public bool isPreLoadAsset;
	public string strSkinTex;
	public Color skinColor = Color.white;
	public string[] skins;
	public Dictionary<string, CharacterElement> elements;

	public abstract void OnCharacterLoad(GameObject character);
}

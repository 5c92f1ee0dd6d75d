/*
 * Asset callback for a scene event: when the asset loads, one instance is placed at the event's
 * born position, angles and scale; a failed load does nothing.
 */
using UnityEngine;
using System;
public sealed class SceneEventAsset : IAssetEvent
{
	public SceneEvent data;
	
	public SceneEventAsset(SceneEvent data)
		:base(data.strModel)
	{
		this.data = data;
	}
	
	public override bool OnAssetLoad (Asset asset)
	{
		GameObject obj = UnityEngine.Object.Instantiate(asset.main_asset) as GameObject;
		obj.transform.position = data.bornPos;
		obj.transform.localEulerAngles = data.bornDir;
		obj.transform.localScale = data.scale;
		return true;
	}
	public override void OnAssetLoadFailed (string error)
	{
	}
}

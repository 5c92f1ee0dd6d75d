/*
 * Pairs a skinned mesh renderer with its shared mesh and asset name; Clear unlinks the mesh from
 * both.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class SkinnedMeshReference
{
	public SkinnedMeshRenderer renderer;
	public string asset_name;
	public Mesh mesh;
	
	public void Clear()
	{
		mesh = null;
		
		if(renderer)
		{
			renderer.sharedMesh = null;
		}
	}
}

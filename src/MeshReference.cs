/*
 * Pairs a mesh filter with its shared mesh and asset name; Clear unlinks the mesh.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class MeshReference
{
	public MeshFilter filter;
	public string asset_name;
	public Mesh mesh;
	
	public void Clear()
	{
		mesh = null;
		
		if(filter)
		{
			filter.sharedMesh = null;
		}
	}
}

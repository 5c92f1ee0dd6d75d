/*
 * Pairs a mesh collider with its mesh and asset name; Clear unlinks the mesh from both.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class MeshColliderReference
{
	public MeshCollider collider;
	public string asset_name;
	public Mesh mesh;
	
	public void Clear()
	{
		mesh = null;
		
		if(collider)
		{
			collider.sharedMesh = null;
		}
	}
}

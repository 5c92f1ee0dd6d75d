/*
 * Groups, for one game object, its load and static flags, a rect, and references to its mesh,
 * skinned mesh, audio sources, mesh colliders and shared materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[Serializable]
public class GameObjectAssetReference
{
	public bool is_loaded;
	public Rect rect;
	public GameObject gameObject;
	public bool is_static;
	
	public MeshReference mesh_ref;
	public SkinnedMeshReference shinnedMesh_ref;
	public List<AudioReference> audio_refs;
	public List<MeshColliderReference> meshCollider_refs;
	public List<MaterialReference> sharedMaterial_refs;
}

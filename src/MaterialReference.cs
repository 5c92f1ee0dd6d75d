/*
 * Records a renderer's material and shader name, with the textures bound to it kept in three
 * parallel lists that AddTexture fills together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[Serializable]
public class MaterialReference
{
	public Renderer renderer;
	public string asset_name;
	public Material material;
	
	public List<Texture> textures;
	public List<string> textures_asset;
	
	public List<string> textures_propertie;
	public string shader;
	
	/// <summary>
	/// Creates any missing list first, then appends one entry to each of the three, so index i of
	/// property, texture and asset name refer to the same binding.
	/// </summary>
	public void AddTexture(string propertie, Texture texture, string asset)
	{
		if(textures_propertie == null)
		{
			textures_propertie = new List<string>();
		}
		
		
		if(textures == null)
		{
			textures = new List<Texture>();
		}
		
		if(textures_asset == null)
		{
			textures_asset = new List<string>();
		}
		
		textures_propertie.Add(propertie);
		textures.Add(texture);
		textures_asset.Add(asset);
	}
	
	/// <summary>
	/// Empties only the texture objects and drops the material; the property and asset name lists
	/// are left as they are.
	/// </summary>
	public void ClearAssetReference()
	{
		if(textures != null)
		{
			textures.Clear();
		}
		
		material = null;
	}
}

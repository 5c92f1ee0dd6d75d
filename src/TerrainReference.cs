/*
 * Serializable snapshot of a terrain's splat textures, alpha map and detail prototypes.
 * TerrainDetails copies twelve settings from a Unity DetailPrototype, and ToDetailPrototype builds
 * a new prototype from those settings, so a prototype can be stored and rebuilt. The *_asset
 * strings hold names beside the referenced objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

[Serializable]
public class TerrainReference
{
	public Terrain terrain;
	/// <summary>
	/// These lists start empty rather than null, so items can be added without a null check.
	/// </summary>
	public List<TerrainTexture> textures = new List<TerrainTexture>();
	public Texture2D alpha_map;
	public List<TerrainDetails> details = new List<TerrainDetails>();
}

[Serializable]
public class TerrainTexture
{
	public Texture normalMap;
	public string normalMap_asset;
	public Texture texture;
	public string texture_asset;
	public Vector2 tileOffset;
	public Vector2 tileSize;
}

[Serializable]
public class TerrainDetails
{
	public float bendFactor;
	public Color dryColor;
	public Color healthyColor;
	public float maxHeight;
	public float maxWidth;
	public float minHeight;
	public float minWidth;
	public float noiseSpread;
	public GameObject prototype;
	public string prototype_asset;
	public Texture2D prototypeTexture;
	public string prototypeTexture_asset;
	public DetailRenderMode renderMode;
	public bool usePrototypeMesh;
	
	/// <summary>
	/// The asset name strings are not filled here, and the prototype object and texture are the
	/// same references as in the source.
	/// </summary>
	public TerrainDetails(DetailPrototype source)
	{
		bendFactor = source.bendFactor;
		dryColor = source.dryColor;
		healthyColor = source.healthyColor;
		maxHeight = source.maxHeight;
		maxWidth = source.maxWidth;
		minHeight = source.minHeight;
		minWidth = source.minWidth;
		noiseSpread = source.noiseSpread;
		prototype = source.prototype;
		prototypeTexture = source.prototypeTexture;
		renderMode = source.renderMode;
		usePrototypeMesh = source.usePrototypeMesh;
	}
	
	/// <summary>
	/// Reverses the constructor with the same twelve settings; any other DetailPrototype setting
	/// keeps the new prototype's default. A null source throws.
	/// </summary>
	public static DetailPrototype ToDetailPrototype(TerrainDetails source)
	{
		DetailPrototype dest = new DetailPrototype();
		dest.bendFactor = source.bendFactor ;
		dest.dryColor = source.dryColor ;
		dest.healthyColor = source.healthyColor ;
		dest.maxHeight = source.maxHeight ;
		dest.maxWidth = source.maxWidth ;
		dest.minHeight = source.minHeight;
		dest.minWidth = source.minWidth ;
		dest.noiseSpread = source.noiseSpread ;
		dest.prototype = source.prototype;
		dest.prototypeTexture = source.prototypeTexture;
		dest.renderMode = source.renderMode;
		dest.usePrototypeMesh = source.usePrototypeMesh ;
		return dest;
	}
}

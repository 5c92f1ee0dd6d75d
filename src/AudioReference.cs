/*
 * Pairs an audio source with its clip and asset name; Clear unlinks the clip from both.
 */
using System;
using UnityEngine;
using LitJson;

[Serializable]
public class AudioReference
{
	public AudioSource source;
	public string asset_name;
	public AudioClip clip;

	public void Clear()
	{
		clip = null;
		
		if(source)
		{
			source.clip = null;
		}
	}
}

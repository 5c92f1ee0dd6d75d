using UnityEngine;

/// <summary>
/// A monster's drop: its model is placed where the monster died and the prop goes into the
/// stage's drops. The prop is gained even when its model fails to load.
/// </summary>
public class DropAssetEvent : IAssetEvent
{
	private Props props;
	private Vector3 pos;

	public DropAssetEvent(string model, Props props, Vector3 pos) : base(model)
	{
		this.props = props;
		this.pos = pos;
	}

	public override bool OnAssetLoad(Asset asset)
	{
		GameObject obj = Object.Instantiate(asset.main_asset) as GameObject;
		if (obj != null)
		{
			obj.transform.position = pos;
		}
		Control.sceneManager.AddDrop(props);
		return obj != null;
	}

	public override void OnAssetLoadFailed(string error)
	{
		Control.sceneManager.AddDrop(props);
	}
}

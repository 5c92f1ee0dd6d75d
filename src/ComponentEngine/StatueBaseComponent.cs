/*
 * Shows a separate statue model under a unit and plays its damage clips as the unit loses hit
 * points. SetModel records the file and requests the asset; on load StatueExtraRequest
 * instantiates it and hands it to OnLoadGameObject. That method scales the model, places it at
 * terrain height and lifts the unit onto its collider. Updated moves through Initial, Damaged and
 * Broke in that order, and a second after breaking fades the model out over one more second, then
 * destroys it. Deactivated destroys the model and unloads the asset.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ComponentEngine {
public class StatueBaseComponent : DomeComponent, DomeInterface, DomeSceneUpdateEvent
{
	private enum StatueStatus {
		Initial,
		Damaged,
		Broke
	}
	
	private string model_file = string.Empty;
	private bool freeze_animation = false;
	private GameObject statue_gameObject;
	private Animation statue_model_animation;
	private StatueStatus status = StatueStatus.Initial;
	/// <summary>
	/// Time.time when Broke was entered; -1 until then.
	/// </summary>
	private float start_dead_time = -1f;
	
	public StatueBaseComponent()
	{
	}
	
	/// <summary>
	/// Casts Entity directly, so an entity of another type throws InvalidCastException.
	/// </summary>
	private DomeUnitCore unit
	{
		get {
			return (DomeUnitCore)this.Entity;
		}
	}
	
	public override void Activated ()
	{
		base.Activated ();
		DomeComponentMeta.RegistryObject (this);
	}
	
	public override void Deactivated ()
	{
		if (statue_gameObject) {
			UnityEngine.Object.DestroyImmediate(statue_gameObject);
		}
		DomeComponentMeta.UnRegistryObject (this);
		base.Deactivated ();
		AssetManager.Instance.UnLoadAsset (model_file, false);
	}
	
	public void SetModel(string model_file, bool freeze_animation)
	{
		this.model_file = model_file;
		this.freeze_animation = freeze_animation;
		
		AssetManager.Instance.LoadAsset(new StatueExtraRequest(model_file, this), Resource.S_DIR + "a/");
	}
	
	public void OnLoadGameObject(GameObject go)
	{
		Utils.ZoomGameObject(go.transform, unit.fBodyScale);
		// 将位置设为台阶之上
		Vector3 pos = unit.Transform.position;
		Utils.GetTerrainPos(ref pos);
		go.transform.position = pos;
		go.transform.rotation = unit.Transform.rotation;
		// With a collider 1.5 high, the unit ends 1.5 above the terrain point.
		if (go.collider) {
			unit.Transform.position = pos + Vector3.up * go.collider.bounds.size.y;
		}
		else {
			unit.Transform.position = pos;
		}
		
		// 是否冻结到某个动画
		if (freeze_animation) {
			unit.Action.FreezeAnimation("daiji3", 0.75f);
		}
		// 移除主体模型的动画
		statue_model_animation = go.GetComponent<Animation>();
		if (!statue_model_animation) {
			statue_model_animation = go.GetComponentInChildren<Animation>();
		}
		if (statue_model_animation) {
			// Stopped so the statue stays still until damage plays a clip.
			statue_model_animation.Stop();
		}
		statue_gameObject = go;
	}
	
	public void Updated (DomeSceneCore scene)
	{
		switch(status) {
		case StatueStatus.Initial:
			// Checked every frame; the status advances even when no model or clip exists.
			if (unit.CombatPart.CurrHpRatio < 0.5f) {
				// 受损
				if (statue_model_animation) {
					IEnumerator i = statue_model_animation.GetEnumerator();
					while(i.MoveNext()) {
						AnimationState state = (AnimationState)i.Current;
						if (state.name.Contains("posun")) {
							string name = state.name;
							state.wrapMode = WrapMode.Clamp;
							statue_model_animation.Play(name);
							break;
						}
					}
				}
				status = StatueStatus.Damaged;
			}
			break;
		case StatueStatus.Damaged:
			if (unit.IsDead || (unit.CombatPart.iCurrHp <= 0)) {
				// 爆破
				if (statue_model_animation) {
					IEnumerator i = statue_model_animation.GetEnumerator();
					while(i.MoveNext()) {
						AnimationState state = (AnimationState)i.Current;
						if (state.name.Contains("posui")) {
							string name = state.name;
							state.wrapMode = WrapMode.Clamp;
							statue_model_animation.Play(name);
							break;
						}
					}
				}
				status = StatueStatus.Broke;
				start_dead_time = Time.time;
			}
			break;
		case StatueStatus.Broke:
			// 爆破
			if (statue_gameObject && Time.time - start_dead_time > 1.0f) {
				// Ratio is 0 one second after breaking and 1 at two seconds; at 1.5 s alpha is
				// 0.5.
				float ratio = Mathf.Clamp01(Time.time - start_dead_time - 1.0f);
				if (statue_gameObject.renderer != null) {
					statue_gameObject.renderer.material.shader = Shader.Find("AnZhuoYi/Transparent/Diffuse");
					statue_gameObject.renderer.material.color = new Color(
						statue_gameObject.renderer.material.color.r,
						statue_gameObject.renderer.material.color.g,
						statue_gameObject.renderer.material.color.b,
						1f - ratio);
				}
				// A destroyed Unity object compares false, so later frames skip this block.
				if (ratio == 1.0f) {
					UnityEngine.Object.DestroyImmediate(statue_gameObject);
				}
			}
			break;
		}
	}
}

public class StatueExtraRequest : IAssetEvent
{
	private StatueBaseComponent statue_component;

	public StatueExtraRequest(string assetName, StatueBaseComponent statue_unit) : base (assetName)
	{
		statue_component = statue_unit;
	}

	public override bool OnAssetLoad (Asset asset)
	{
		// Clones the loaded asset and hands it to the component; if loading fails, no model is
		// ever set.
		GameObject asset_model = UnityEngine.Object.Instantiate(asset.main_asset) as GameObject;
		statue_component.OnLoadGameObject(asset_model);
		return true;
	}

	public override void OnAssetLoadFailed (string error)
	{
	}
}

}

/*
 * Plays and times skill feedback: visual effect prefabs, sounds, camera shakes and temporarily
 * hidden bones. Each Play method copies its data into a helper, skips the request when the spot is
 * too far from the local player, starts any asset load and appends the helper to one of four
 * lists. Update advances visuals, sounds and hides, and LateUpdate advances shakes; every helper
 * waits out its start delay, then plays until its time runs out and is removed. Asset callbacks in
 * the nested event classes fill the helpers in, possibly several frames later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ComponentEngine;
using UnityEngine;

public class VisualManager
{
	/// <summary>
	/// These are squared limits, compared with sqrMagnitude to avoid a square root: 2500 is 50
	/// units for visuals, and 324 is 18 units for sounds and shakes.
	/// </summary>
	public const float VisualDistanceLimitSqr = 50 * 50;
	public const float SoundDistanceLimitSqr = 18 * 18;
	public const float ShockDistanceLimitSqr = SoundDistanceLimitSqr;

	/// <summary>
	/// Each construction replaces Instance, so callers reach the most recently built manager.
	/// </summary>
	public VisualManager() { instance = this; }
	private static VisualManager instance = null;
	public static VisualManager Instance { get { return instance; } }

	public void Free()
	{
		// Only drops the helpers; spawned entities and audio objects stay in the scene, and no
		// asset is unloaded here.
		effects.Clear();
		sounds.Clear();
		shocks.Clear();
		hides.Clear();
	}

	public void Update()
	{
		UpdateVisualEffect();
		UpdateSoundEffect();
		UpdateHideEffect();
	}

	public void LateUpdate()
	{
		UpdateCameraShock();
	}

	public void InterruptSkillVisual(DomeUnitCore unit,int attack_number)
	{
		// Removes one unit's action effects for one attack, whether spawned or pending; only
		// spawned ones have an entity to destroy and an asset to unload. The next node is saved
		// before Remove because a removed node no longer links to its neighbours.
		var node = effects.First;
		while (node != null){
			var effect = node.Value;
			if (effect.Type == VisualType.EAction && effect.skill_helper != null
				&& effect.skill_helper .master == unit && effect.skill_helper.attack_id == attack_number){

				if (effect.entity != null) {
					UnityEngine.Object.DestroyImmediate(effect.entity);
					AssetManager.Instance.UnLoadAsset(effect.source.asset);
				}

				var del_node = node;
				node = node.Next;
				effects.Remove(del_node);
			} else {
				node = node.Next;
			}
		}
	}

	/**
	 * @brief 播放震屏效果
	 * 
	 * @param position
	 * @param shock_effect
	 */
	public ShockHelper PlayShockEffect(Vector3 position,ShockEffect shock_effect)
	{
		if (shock_effect == null)
			return null;

		float distance = (position - DomeSceneCore.Instance.LocalPlayerUnit.Position.CurrPosition).sqrMagnitude;
		if (distance > ShockDistanceLimitSqr)
			return null;

		// The ShockEffect is copied so that later edits to the caller's object don't reach the
		// running shake.
		var shock = new ShockHelper();
		shock.source = new ShockEffect(shock_effect);
		shock.leave_start_time = shock_effect.start_point;

		shocks.AddLast(shock);

		return shock;
	}

	private void UpdateCameraShock()
	{
		// A shake waits out leave_start_time, then plays for valid_time seconds in cycles of
		// 1/shock_rate seconds; a rate of 10 gives 0.1 s cycles.
		var node = shocks.First;
		while (node != null){
			var shock = node.Value;
			if (shock.is_playing) {
				shock.leave_dead_time -= Time.deltaTime;
				if (shock.leave_dead_time < 0f) {
					var del_node = node;
					node = node.Next;
					shocks.Remove(del_node);

					continue;
				}

				// Within a cycle the camera moves by sin(2π·progress)·shock_range, so progress
				// 0.25 gives the full range; the offset is added to the camera's current position.
				float progress = (Time.time - shock.change_time) / shock.cycle_time;
				if (progress < 1f) {
					Camera camera = Camera.main;
					if (camera) {
						float offset = Mathf.Sin(progress * (float)(Math.PI * 2)) * shock.source.shock_range;
						// The right vector is turned by shock_angle about Z and then put into
						// camera space, so the shake lies in the screen plane.
						Vector3 shock_dir = Quaternion.Euler(new Vector3(0, 0, shock.shock_angle)) * Vector3.right;
						shock_dir = camera.transform.rotation * shock_dir;
						camera.transform.position = camera.transform.position + shock_dir * offset;
					}
				} else {
					// Integer Random.Range(0, 2) yields 0 or 1, so each new cycle picks, with even
					// odds, an angle in -80..80 or in 170..350 degrees; no offset is applied on
					// this frame.
					if (UnityEngine.Random.Range(0, 2) == 0){
						shock.shock_angle = UnityEngine.Random.Range(-80f, 80f);
					} else {
						shock.shock_angle = UnityEngine.Random.Range(170f, 350f);
					}
					shock.change_time = Time.time;
				}
			} else {
				shock.leave_start_time -= Time.deltaTime;
				if (shock.leave_start_time < 0f) {
					shock.leave_dead_time = shock.source.valid_time;
					shock.change_time = Time.time;
					shock.cycle_time = 1f / shock.source.shock_rate;
					if (UnityEngine.Random.Range(0, 2) == 0){
						shock.shock_angle = UnityEngine.Random.Range(-80f, 80f);
					} else {
						shock.shock_angle = UnityEngine.Random.Range(170f, 350f);
					}
					shock.is_playing = true;
				}
			}

			node = node.Next;
		}
	}



	public void PlaySpecialEffectBundle(Transform root, string visual_asset, string sound_asset = null, string binding = "", float valid_time = 3f) {
		var bundle = new EffectBundle();

		// A null or empty asset leaves that part of the bundle unset, and an empty binding keeps
		// VisualEffect's own default binding.
		if (visual_asset != null && visual_asset != String.Empty) {
			VisualEffect vis = new VisualEffect();
			vis.valid_time = valid_time;
			vis.asset = visual_asset;
			if (binding != String.Empty) {
				vis.binding = binding;
			}
			bundle.visual = vis;
		}

		if (sound_asset != null && sound_asset != String.Empty) {
			SoundEffect sou = new SoundEffect();
			sou.asset = sound_asset;
			sou.valid_time = valid_time;
			bundle.sound = sou;
		}

		this.PlayEffectBundle(root, null, bundle, VisualType.EOther);
	}

	public void PlayEffectBundle(Transform bone, Dictionary<string, Transform> bones, EffectBundle vis, VisualType type, float extra_scale = 1) {
		if (bone == null || vis == null)
			return;

		// The bone changes only when there is a bone map and a binding that is neither empty nor
		// the S._ marker. An exact key wins; otherwise a binding containing "Clone" uses the
		// "Root" bone, and anything else keeps the passed bone.
		if (vis.visual != null && vis.visual.binding != String.Empty && vis.visual.binding != S._("不绑定") && bones != null) {
			if (bones.ContainsKey(vis.visual.binding)) {
				bone = bones[vis.visual.binding];
			} else if (vis.visual.binding.Contains("Clone")) {
				bone = bones["Root"];
			}
		}

		// Visual, sound and shake each check their own data and distance. Random.value lies in
		// 0..1 inclusive, so a probability of 1 always plays the sound and 0.3 plays it about 30%
		// of the time.
		this.PlayVisualEffect(null, bone, vis.visual, type, extra_scale);
		//播放音效
		if (UnityEngine.Random.value <= vis.fSoundProbability)
			this.PlaySoundEffect(bone.gameObject, vis.sound);
		//播放震屏效果
		this.PlayShockEffect(bone.position, vis.shock);
	}

	/**
	 * @brief 播放视觉效果
	 * 
	 * @param bone
	 * @param effect
	 * @param type
	 */
	public VisualHelper PlayVisualEffect(SkillHelper skill_helper, Transform bone,VisualEffect effect, VisualType type, float extra_scale = 1)
	{
		if (bone == null || effect == null || effect.asset == null || effect.asset.Length < 1)
			return null;

		float distance = (bone.position - DomeSceneCore.Instance.LocalPlayerUnit.Position.CurrPosition).sqrMagnitude;
		if (distance > VisualDistanceLimitSqr && bone.gameObject.layer != LayerMask.NameToLayer("UI"))
			return null;

		var helper = new VisualHelper();
		helper.Type = type;
		helper.iLayer = bone.gameObject.layer;
		helper.source = new VisualEffect(effect);
		helper.root = bone;
		helper.extra_scale = extra_scale;

		helper.leave_start_time = helper.source.start_point;
		helper.is_playing = false;

		// The pose is snapshotted now and places the effect if the root is gone by spawn time,
		// since Unity treats a destroyed Transform as null.
		helper.pos = bone.position;
		helper.rot = bone.rotation;

		helper.skill_helper = skill_helper;

		// Loading may finish later; the helper waits in the list until asset_loaded and prefab are
		// set. A refused load marks the asset missing, like a failed one.
		helper.NotExistAsset = !AssetManager.Instance.LoadAsset(new VisualAssetEvent(effect.asset, helper)
			, Resource.S_DIR + "ef/sk/");

		effects.AddLast(helper);

		return helper;
	}

	/**
	 * @brief 更新所有视觉效果实例
	 */
	private void UpdateVisualEffect()
	{
		var node = effects.First;
		while (node != null){
			var effect = node.Value;
			if (effect.is_playing) {
				// After binding_time seconds from spawning, the effect is unparented and keeps its
				// world pose instead of following the bone.
				if (effect.root && effect.source.binding_time > 0f && (Time.time - effect.instance_time) > effect.source.binding_time) {
					effect.root = null;					//解除绑定
					effect.entity.transform.parent = null;
				}
				// With a valid_time of -1 and a live entity the effect never expires here; only
				// StopVisualEffect or InterruptSkillVisual ends it.
				if (effect.source.valid_time == -1f && effect.entity) {
					node = node.Next;
					continue;
				}

				if (Time.time - effect.instance_time > effect.source.valid_time) {
					UnityEngine.Object.DestroyImmediate(effect.entity);
					AssetManager.Instance.UnLoadAsset(effect.source.asset);

					var del_node = node;
					node = node.Next;
					effects.Remove(del_node);

					continue;
				}
			} else {
				// Until the delay ends the effect only counts down; after that, an asset that is
				// still loading is checked again every frame.
				effect.leave_start_time -= Time.deltaTime;
				if (effect.leave_start_time < 0f) {
					// A failed load drops the effect once its start delay has elapsed.
					if (effect.NotExistAsset) {
						var del_node = node;
						node = node.Next;
						effects.Remove(del_node);
						continue;
					}

					if (effect.asset_loaded && effect.prefab){

						effect.entity = UnityEngine.Object.Instantiate(effect.prefab) as GameObject;

						if (effect.iLayer == LayerMask.NameToLayer("UI")){
							Layers.SetLayer(effect.entity, effect.iLayer);
						}

						// There are three placements. With no root, the snapshot pose is used.
						// With either S._ marker binding, the effect is placed once at the root's
						// current pose without parenting. Any other binding parents it under the
						// root with a local offset and rotation.
						if (effect.root == null) {
							//非绑定模式
							effect.entity.transform.localScale = new Vector3(effect.source.scale, effect.source.scale, effect.source.scale) * effect.extra_scale;
							effect.entity.transform.rotation = effect.rot * Quaternion.Euler(effect.source.euler);
							effect.entity.transform.position = effect.pos + effect.rot * effect.source.offset;
						} else if (effect.source.binding == S._("无") || effect.source.binding == S._("不绑定")) {
							effect.entity.transform.localScale = new Vector3(effect.source.scale, effect.source.scale, effect.source.scale) * effect.extra_scale;
							effect.entity.transform.rotation = effect.root.rotation * Quaternion.Euler(effect.source.euler);
							effect.entity.transform.position = effect.root.position + effect.root.rotation * effect.source.offset;
						} else {
							//绑定模式
							effect.entity.transform.parent = effect.root;
							effect.entity.transform.localScale = new Vector3(effect.source.scale, effect.source.scale, effect.source.scale) * effect.extra_scale;
							effect.entity.transform.localRotation = Quaternion.Euler(effect.source.euler);
							effect.entity.transform.localPosition = effect.source.offset;
						}


						//处理粒子系统的属性缩放 子节点以及本身
						ParticleSystem[] allPartical = effect.entity.GetComponentsInChildren<ParticleSystem>();
						// Particle size, speed and gravity scale by the entity's world X scale, so
						// lossyScale 2 turns startSize 0.5 into 1. The loop skips the entity's own
						// system, which is scaled once below.
						if (allPartical != null) {
							for (int i = 0; i < allPartical.Length; i++) {
								ParticleSystem m_pariticle = allPartical[i];
								if (m_pariticle.gameObject == effect.entity)
									continue;
								m_pariticle.startSize *= effect.entity.transform.lossyScale.x;
								m_pariticle.startSpeed *= effect.entity.transform.lossyScale.x;
								m_pariticle.gravityModifier *= effect.entity.transform.lossyScale.x;
							}
						}

						ParticleSystem ps = effect.entity.GetComponent<ParticleSystem>();
						if (ps) {
							ps.startSize *= effect.entity.transform.lossyScale.x;
							ps.startSpeed *= effect.entity.transform.lossyScale.x;
							ps.gravityModifier *= effect.entity.transform.lossyScale.x;
						}

						effect.is_playing = true;
					}

					// This is set once the delay ends even if nothing has spawned yet, so
					// valid_time counts from the end of the delay; -1 marks it unset.
					if (effect.instance_time == -1f) {
						effect.instance_time = Time.time;
					}
				}
			}

			node = node.Next;
		}
	}

	/**
	 * @brief 取消效果
	 * 
	 * @param effect_helper
	 */
	public void StopVisualEffect(VisualHelper effect_helper)
	{
		// Find is a linear search; a helper that is not in the list does nothing.
		var node = effects.Find(effect_helper);
		if (node == null)
			return;

		UnityEngine.Object.DestroyImmediate(node.Value.entity);
		AssetManager.Instance.UnLoadAsset(node.Value.source.asset);

		effects.Remove(node);
	}

	/**
	 * @brief 播放特效声音
	 * 
	 * @param go
	 * @param sfx
	 */
	public SoundHelper PlaySoundEffect(GameObject go,SoundEffect sfx)
	{
		// Rejects a missing asset, an empty name or the S._ no-sound marker.
		if (sfx == null || sfx.asset == null || sfx.asset == String.Empty || sfx.asset == S._("无") || sfx.asset.Length < 1)
			return null;

		float distance = (go.transform.position - DomeSceneCore.Instance.LocalPlayerUnit.Position.CurrPosition).sqrMagnitude;
		if (distance > SoundDistanceLimitSqr)
			return null;
 
		// The sound plays from its own unparented GameObject at the caller's current position, so
		// it stays where it began; the AudioSource is heard up to 25 units away.
		GameObject ao = new GameObject(go.name + "_" + sfx.asset);
		ao.transform.position = go.transform.position;

		SoundHelper helper = new SoundHelper();
		helper.sfx = sfx;
		helper.audio_object = ao;
		helper.audio_source = ao.AddComponent<AudioSource>();
		helper.audio_source.maxDistance = 25;
		helper.leave_start_time = sfx.start_point;
		helper.leave_dead_time = sfx.valid_time;
		helper.is_playing = false;

		// The extension-less name is tried first and the full name only if that load request is
		// refused; when both are refused the asset is missing.
		if (!AssetManager.Instance.LoadAsset(new SoundAssetEvent(Path.GetFileNameWithoutExtension(sfx.asset), helper)
			, Resource.S_DIR + "au/")) {
			helper.NotExistAsset = !AssetManager.Instance.LoadAsset(new SoundAssetEvent(sfx.asset, helper)
				, Resource.S_DIR + "au/");
		}

		sounds.AddLast(helper);

		return helper;
	}

	/**
	 * @brief 更新特效声音
	 */
	private void UpdateSoundEffect()
	{
		var node = sounds.First;
		while (node != null) {
			var sound = node.Value;
			if (sound.is_playing) {
				// A valid_time of -1 keeps the sound until StopSoundEffect. Otherwise
				// leave_dead_time only counts while playing, so the lifetime starts with playback.
				if (sound.sfx.valid_time == -1f && sound.audio_source) {
					node = node.Next;
					continue;
				}
				sound.leave_dead_time -= Time.deltaTime;
				if (sound.leave_dead_time < 0f) {
					if (sound.audio_source)
						sound.audio_source.Stop();
					AssetManager.Instance.UnLoadAsset(sound.sfx.asset);
					UnityEngine.Object.DestroyImmediate(sound.audio_object);
					var del_node = node;
					node = node.Next;
					sounds.Remove(del_node);

					continue;
				}
			} else {
				sound.leave_start_time -= Time.deltaTime;
				if (sound.leave_start_time < 0f) {
					if (sound.NotExistAsset) {
						UnityEngine.Object.DestroyImmediate(sound.audio_object);
						var del_node = node;
						node = node.Next;
						sounds.Remove(del_node);
						continue;
					}

					// Once loaded, the helper counts as playing even without a clip or an enabled
					// source, so its lifetime still runs out and it gets cleaned up. Volume is
					// read from the sound setting when playback begins.
					if (sound.asset_loaded) {
						if (sound.clip && sound.audio_source && sound.audio_source.enabled) {
							sound.audio_source.clip = sound.clip;
							sound.audio_source.volume = Control.audioManager.soundVolume;
							sound.audio_source.loop = sound.sfx.is_loop;
							sound.audio_source.Play();
							Debuger.Log("audio sound : " + sound.sfx.asset + " volume " + sound.audio_source.volume);
						}
						sound.is_playing = true;
					}
				}
			}

			node = node.Next;
		}
	}

	/**
	 * @brief 取消声音
	 * 
	 * @param sound_helper
	 */
	public void StopSoundEffect(SoundHelper sound_helper)
	{
		// Like the expiry path, the audio object is stopped and destroyed here.
		var node = sounds.Find(sound_helper);
		if (node == null)
			return;

		if (node.Value.audio_source)
			node.Value.audio_source.Stop();
		AssetManager.Instance.UnLoadAsset(node.Value.sfx.asset);
		UnityEngine.Object.DestroyImmediate(node.Value.audio_object);

		sounds.Remove(node);
	}
	
	/**
	 * @brief 播放隐藏骨骼
	 * 
	 * @param go
	 * @param action
	 */
	public HideHelper PlayHideEffect(GameObject go, Action action)
	{
		GameObject obj = Utils.FindGameObjectInChilds(go, action.hide_bone);
		if (!obj)
			return null;

		HideHelper helper = new HideHelper();
		helper.bone = obj;
		helper.leave_start_time = action.hide_bone_start;
		helper.leave_end_time = action.hide_bone_time;
		hides.AddLast(helper);

		return helper;
	}

	/**
	 * @brief 更新隐藏骨骼
	 */
	private void UpdateHideEffect()
	{
		var node = hides.First;
		while (node != null) {
			var hide = node.Value;

			// A bone destroyed in the meantime drops the entry without restoring anything.
			if (!hide.bone) {
				var del_node = node;
				node = node.Next;
				hides.Remove(del_node);

				continue;
			}

			if (hide.is_playing) {
				hide.leave_end_time -= Time.deltaTime;
				// Both tests use <=, so a zero delay hides the bone on the first update; start 0.2
				// with time 0.5 hides it from about 0.2 s to 0.7 s.
				if (hide.leave_end_time <= 0f) {
					hide.bone.SetActive(true);
					var del_node = node;
					node = node.Next;
					hides.Remove(del_node);

					continue;
				}
			} else {
				hide.leave_start_time -= Time.deltaTime;
				if (hide.leave_start_time <= 0f) {
					hide.bone.SetActive(false);
					hide.is_playing = true;
				}
			}

			node = node.Next;
		}
	}

	private class VisualAssetEvent : IAssetEvent
	{
		private VisualHelper effect_helper;

		public VisualAssetEvent(string file_name,VisualHelper effect_helper) : base(file_name) {
			this.effect_helper = effect_helper;
		}

		public override bool OnAssetLoad(Asset asset)
		{
			// The load is marked finished even without a main asset; in that case prefab stays
			// unset and false is returned.
			effect_helper.asset_loaded = true;
			if (asset.main_asset) {
				effect_helper.prefab = asset.main_asset;
				return true;
			}
			return false;
		}

		/// <summary>
		/// On failure, UpdateVisualEffect drops the helper once its start delay ends.
		/// </summary>
		public override void OnAssetLoadFailed(string error)
		{
			effect_helper.NotExistAsset = true;
		}
	}

	private class SoundAssetEvent : IAssetEvent
	{
		private SoundHelper sound_helper;

		public SoundAssetEvent(string file_name,SoundHelper sound_helper) : base(file_name) {
			this.sound_helper = sound_helper;
		}

		public override bool OnAssetLoad(Asset asset)
		{
			sound_helper.asset_loaded = true;
			if (asset.main_asset) {
				sound_helper.clip = (AudioClip)asset.main_asset;
				return true;
			}
			return false;
		}

		/// <summary>
		/// On failure, UpdateSoundEffect destroys the audio object and drops the helper after the
		/// start delay.
		/// </summary>
		public override void OnAssetLoadFailed(string error)
		{
			sound_helper.NotExistAsset = true;
		}
	}

	/// <summary>
	/// Pending and playing helpers, kept in the order the Play calls added them and walked from the
	/// front on each update.
	/// </summary>
	private LinkedList<VisualHelper> effects = new LinkedList<VisualHelper>();
	private LinkedList<SoundHelper> sounds = new LinkedList<SoundHelper>();
	private LinkedList<ShockHelper> shocks = new LinkedList<ShockHelper>();
	private LinkedList<HideHelper> hides = new LinkedList<HideHelper>();
}

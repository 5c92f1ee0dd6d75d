/*
 * Fades a unit's renderers in and out by changing the alpha of each material's colour property,
 * swapping opaque shaders for a transparent one while the unit is partly hidden. Init must run
 * first: it caches the renderers and, per material, the original shader, colour property, colour
 * and default alpha in parallel lists indexed [renderer][material]. Hide and Emerge set the target
 * alpha fValue and either jump to the end state through ChangeState or switch to a fading state.
 * Updated advances that fade each frame at FADE_SPEED per second and calls ChangeState once no
 * material is still short of the target. Particle renderers are only enabled or disabled, never
 * faded.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ComponentEngine {
public class RoleTransparentComponent : DomeComponent, DomeInterface, DomeSceneUpdateEvent {
	/// <summary>
	/// Alpha change per second; a full fade from 1 to 0 takes about 0.67 s.
	/// </summary>
	private const float FADE_SPEED = 1.5f;
	private Renderer[] allRenderers;
	/// <summary>
	/// This and the following lists are indexed [renderer][material] and stay aligned with
	/// allRenderers.
	/// </summary>
	private List<Shader[]> oldShaders;
	private List<Color[]> oldColors;
	private List<bool[]> needChangeShader;
	/// <summary>
	/// Colour property read and written per material; "_MainColor" when the shader gets swapped or
	/// none of COLOR_PROPERTY exists.
	/// </summary>
	private List<string[]> colorProperty;
	private List<float[]> defaultColorA;		// default alpha value of every material dose not be the same
	/// <summary>
	/// Tried in order; the first one the material has wins.
	/// </summary>
	private static string[] COLOR_PROPERTY = new string[] {"_Color", "_MainColor", "_Tint Color", "_TintColor"
	};                                          	//which properties may be used

	/// <summary>
	/// 0 means renderers are disabled; exactly 1 also restores the original shaders.
	/// </summary>
	private float fValue = 1f;			// 要显示/隐藏到的值
	private bool[] isParticleRenderer;
	private bool isStop = false;		//是否强行要求立即显示/隐藏
	/// <summary>
	/// When set, finishing any hide removes the unit from the scene through RemoveUnitImmediate.
	/// </summary>
	private bool isDestroyAfterHide = false;
	private bool isHideBlobShadow = true;
	public const int STATE_HIDE = 1;		//不显示，完全隐藏
	public const int STATE_EMERGE = 2;	//显示
	private const int STATE_HIDING = 3;		//目前的状态是要逐渐隐藏
	private const int STATE_EMERGING = 4;	//目前的状态是要逐渐出现
	/// <summary>
	/// Disable: fully shown, no fade under way.
	/// </summary>
	public enum StateType { Disable = STATE_EMERGE }

	/// <summary>
	/// Holds a STATE_ constant; until Init sets STATE_EMERGE it is 0, which matches no case, so
	/// Hide, Emerge and Updated do nothing.
	/// </summary>
	private int state;
	/// <summary>
	/// Highest level accepted so far; any request with a lower level is ignored.
	/// </summary>
	private int iCurrStateLevel;

	private GameObject gameObject;

	public RoleTransparentComponent() {
		DomeComponentMeta.RegistryObject(this);
	}

	public override void Deactivated () {
		base.Deactivated ();
		DomeComponentMeta.UnRegistryObject (this);
	}
	public bool DestroyAfterHide {
		set {
			isDestroyAfterHide = value;
		}
	}
	public int Status {
		get {
			return state;
		}
	}
	/// <summary>
	/// From hidden, a higher value fades up and a lower one fades down whatever isNeedFade says; an
	/// equal value only triggers removal when flagged. From shown, a fade first swaps shaders and
	/// captures the current colours, so Updated starts from the real alpha.
	/// </summary>
	public void Hide(bool isNeedFade, float value = 0, int level = 1) {
		if (iCurrStateLevel > level)
			return;
		iCurrStateLevel = level;
		switch (state) {
		case STATE_HIDE:
			if (value > fValue) {
				fValue = value;
				state = STATE_EMERGING;
			} else if (value < fValue) {
				fValue = value;
				state = STATE_HIDING;
			} else {
				if (isDestroyAfterHide) {
					DomeSceneCore.Instance.RemoveUnitImmediate(Entity.iRealId);
				}
			}
			break;
		case STATE_HIDING:
			fValue = value;
			if (isNeedFade)
				break;
			ChangeState(true);
			break;
		case STATE_EMERGE:
			fValue = value;
			if (isNeedFade) {
				for (int i = 0; i < allRenderers.Length; i++) {
					if (allRenderers[i] == null)
						continue;
					if (isParticleRenderer[i])
						continue;
					if (!isHideBlobShadow && allRenderers[i].name == "BlobShadow")
						continue;
					for (int j = 0; j < allRenderers[i].materials.Length; j++) {
						// Materials flagged in Init get the transparent shader first, or a lower
						// alpha would not show.
						if (needChangeShader[i][j])
							allRenderers[i].materials[j].shader = Shader.Find("AnZhuoYi/Transparent/RimLight");
						oldColors[i][j] = allRenderers[i].materials[j].GetColor(colorProperty[i][j]);
					}
				}
				state = STATE_HIDING;
			} 
			else
				ChangeState(true);
			break;
		case STATE_EMERGING:
			fValue = value;
			if (isNeedFade)
				state = STATE_HIDING;
			else
				ChangeState(true);
			break;
			
		default:
			break;
		}
	}

	/// <summary>
	/// From hidden with fade, renderers are enabled and the stored colours get alpha 0, so Updated
	/// ramps up from invisible. From shown, Emerge only ever raises the target.
	/// </summary>
	public void Emerge(bool isNeedFade, float value = 1f, int level = 1) {
		if (iCurrStateLevel > level)
			return;
		iCurrStateLevel = level;
		switch (state) {
		case STATE_HIDE:
			fValue = value;
			if (isNeedFade) {
				for (int i = 0; i < allRenderers.Length; i++) {
					if (allRenderers[i] == null)
						continue;
					allRenderers[i].enabled = true;
					if (isParticleRenderer[i])
						continue;
					for (int j = 0; j < allRenderers[i].materials.Length; j++) {
						oldColors[i][j] = allRenderers[i].materials[j].GetColor(colorProperty[i][j]);
						oldColors[i][j].a = 0;
					}
				}
				state = STATE_EMERGING;
			}
			else
				ChangeState(false);
			break;
		case STATE_HIDING:
			fValue = value;
			if (isNeedFade)
				state = STATE_EMERGING;
			else
				ChangeState(false);
			break;
		case STATE_EMERGE:
			// Already shown at this value or higher: nothing to do.
			if (fValue >= value)
				break;
			fValue = value;
			if (isNeedFade) {
				for (int i = 0; i < allRenderers.Length; i++) {
					if (allRenderers[i] == null)
						continue;
					allRenderers[i].enabled = true;
					if (isParticleRenderer[i])
						continue;
					for (int j = 0; j < allRenderers[i].materials.Length; j++) {
						oldColors[i][j] = allRenderers[i].materials[j].GetColor(colorProperty[i][j]);
					}
				}
				state = STATE_EMERGING;
				Debuger.LogError ("----------Emerge3");
			}
			else
				ChangeState(false);
			break;
		case STATE_EMERGING:
			fValue = value;
			if (isNeedFade)
				break;
			ChangeState(false);
			Debuger.LogError("----------Emerge4");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Rebuilds the caches but keeps the state, then reapplies a finished state at once; a fade
	/// under way is left for Updated to finish.
	/// </summary>
	public void Reset(Transform trans) {
		Init(trans, true);
		if (state == STATE_HIDE) {
			ChangeState(true);
		} else if (state == STATE_EMERGE) {
			ChangeState(false);
		}
	}

	/// <summary>
	/// 调整透明度、显示控制
	/// </summary>
	/// <param name='isHide'>
	/// 调整透明度
	/// true：隐藏；false：出现
	/// </param>
	private void ChangeState(bool isHide) {
		// Hiding at 0 disables renderers; otherwise it writes fValue as each material's alpha,
		// swapping shaders only when coming from shown. Emerging enables renderers, writes the
		// smaller of fValue and the default alpha, and restores original shaders only at exactly
		// 1.
		if (isHide) {
			 if (fValue == 0) {
				//完全隐藏
				foreach (var i in allRenderers) {
					if (i != null) {
						if (!isHideBlobShadow && i.name == "BlobShadow")
							continue;
						i.enabled = false;
					}
				}
			} else {
				if (state == STATE_EMERGE) {
					for (int i = 0; i < allRenderers.Length; i++) {
						if (allRenderers[i] == null)
							continue;
						if (isParticleRenderer[i])
							continue;
						if (!isHideBlobShadow && allRenderers[i].name == "BlobShadow")
							continue;
						for (int j = 0; j < allRenderers[i].materials.Length; j++) {
							if (needChangeShader[i][j])
								allRenderers[i].materials[j].shader = Shader.Find("AnZhuoYi/Transparent/RimLight");
							oldColors[i][j] = allRenderers[i].materials[j].GetColor(colorProperty[i][j]);
							oldColors[i][j].a = fValue;
							allRenderers[i].materials[j].SetColor(colorProperty[i][j], oldColors[i][j]);
						}
					}
				} 
				else {
					for (int i = 0; i < allRenderers.Length; i++) {
						if (allRenderers[i] == null)
							continue;
						if (isParticleRenderer[i])
							continue;
						if (!isHideBlobShadow && allRenderers[i].name == "BlobShadow")
							continue;
						for (int j = 0; j < allRenderers[i].materials.Length; j++) {
							oldColors[i][j] = allRenderers[i].materials[j].GetColor(colorProperty[i][j]);
							oldColors[i][j].a = fValue;
							allRenderers[i].materials[j].SetColor(colorProperty[i][j], oldColors[i][j]);
						}
					}
				}
			}
			if (isDestroyAfterHide) {
				DomeSceneCore.Instance.RemoveUnitImmediate(this.Entity.iRealId);
			}
			state = STATE_HIDE;
		}
		else {
			state = STATE_EMERGE;
			if (fValue == 1) {
				//完全显示
				for (int i = 0; i < allRenderers.Length; i++) {
					if (allRenderers[i] == null)
						continue;
					allRenderers[i].enabled = true;
					if (isParticleRenderer[i])
						continue;
					for (int j = 0; j < allRenderers[i].materials.Length; j++) {
						// Example: default alpha 0.8 and fValue 1 give 0.8, so the material never
						// ends up more opaque than it started.
						if (fValue > defaultColorA[i][j])
							oldColors[i][j].a = defaultColorA[i][j];
						else
							oldColors[i][j].a = fValue;
						allRenderers[i].materials[j].SetColor(colorProperty[i][j], oldColors[i][j]);
						if (needChangeShader[i][j])
							allRenderers[i].materials[j].shader = oldShaders[i][j];
					}
				}
			} else {
				for (int i = 0; i < allRenderers.Length; i++) {
					if (allRenderers[i] == null)
						continue;
					allRenderers[i].enabled = true;
					if (isParticleRenderer[i])
						continue;
					for (int j = 0; j < allRenderers[i].materials.Length; j++) {
						if (fValue > defaultColorA[i][j])
							oldColors[i][j].a = defaultColorA[i][j];
						else
							oldColors[i][j].a = fValue;
						allRenderers[i].materials[j].SetColor(colorProperty[i][j], oldColors[i][j]);
					}
				}
			}
		}
	}

	/// <summary>
	/// 初始化，得到场景中的角色
	/// </summary>
	/// <param name='transform'>
	/// Transform.
	/// </param>
	public void Init(Transform transform, bool reset = false) {
		// If no renderers are found it returns before building any list. Renderer.materials
		// returns this renderer's own material instances, so the edits do not touch shared
		// materials.
		gameObject = transform.gameObject;
		allRenderers = transform.GetComponentsInChildren<Renderer>();
		if (allRenderers == null || allRenderers.Length <= 0)
			return;
		oldShaders = new List<Shader[]>();
		oldColors = new List<Color[]>();
		isParticleRenderer = new bool[allRenderers.Length];
		needChangeShader = new List<bool[]>();
		colorProperty = new List<string[]>();
		defaultColorA = new List<float[]>();
		
		for (int i = 0; i < allRenderers.Length; i++) {
			if (allRenderers[i] is ParticleSystemRenderer) {
				isParticleRenderer[i] = true;
			}
			Material[] materials = allRenderers[i].materials;
			if (materials == null) {
				Debuger.LogError (allRenderers[i].name);
				continue;
			}
			oldShaders.Add(new Shader[materials.Length]);
			needChangeShader.Add(new bool[materials.Length]);
			colorProperty.Add(new string[materials.Length]);
			oldColors.Add(new Color[materials.Length]);
			defaultColorA.Add(new float[materials.Length]);
			bool get = false;
			for (int j = 0; j < materials.Length; ++j) {
				get = false;
				string shaderName = materials[j].shader.name;
				shaderName = shaderName.ToLower ();
				oldShaders[i][j] = materials[j].shader;
				// A lower-cased shader name containing "transparent" or "alpha" counts as
				// alpha-capable and keeps its shader.
				needChangeShader[i][j] = 
					(!shaderName.Contains("transparent"))
						&& (!shaderName.Contains("alpha"));
				if (!needChangeShader[i][j]) {
					//不需要更换材质的，需要调整alpha
					for (int o = 0; o < COLOR_PROPERTY.Length; o++) {
						if (materials[j].HasProperty(COLOR_PROPERTY[o])) {
							colorProperty[i][j] = COLOR_PROPERTY[o];
							oldColors[i][j] = materials[j].GetColor(COLOR_PROPERTY[o]);
							defaultColorA[i][j] = oldColors[i][j].a;
							get = true;
							break;
						}
					}
				}
				if (get)
					continue;
				// Fallback for swapped materials or those with none of the listed properties:
				// white, "_MainColor" and default alpha 1.
				oldColors[i][j] = Color.white;
				colorProperty[i][j] = "_MainColor";
				defaultColorA[i][j] = 1;
			}
		}
		// On reset the current state is kept so Reset can reapply it.
		if (!reset)
			state = STATE_EMERGE;
	}

	/// <summary>
	/// Moves every non-particle material's alpha by deltaTime times FADE_SPEED. At 60 fps that is
	/// 0.025 a frame, so 0 to 1 takes 40 frames.
	/// </summary>
	public void Updated(DomeSceneCore scene) {
		bool isFinish = true;
		switch (state)
		{
		case STATE_EMERGING:
			for (int i = 0; i < allRenderers.Length; i++) {
				if (allRenderers[i] != null && !isParticleRenderer[i]) {
					for (int j = 0; j < allRenderers[i].materials.Length; j++) {
						oldColors[i][j].a += Time.deltaTime * FADE_SPEED;
						// A material counts as done once it reaches its default alpha or passes
						// fValue; that last step is not written, since ChangeState sets the exact
						// value.
						if (oldColors[i][j].a < defaultColorA[i][j]
							&& oldColors[i][j].a <= fValue) {
							isFinish = false;
							allRenderers[i].materials[j].SetColor(colorProperty[i][j], oldColors[i][j]);
						}
					}
				}
			}
			if (isFinish) {
				ChangeState(false);
			}
			break;
		case STATE_HIDING:
			for (int i = 0; i < allRenderers.Length; i++) {
				if (!isHideBlobShadow && allRenderers[i].name == "BlobShadow")
					continue;
				if (allRenderers[i] != null && !isParticleRenderer[i]) {
					for (int j = 0; j < allRenderers[i].materials.Length; j++) {
						oldColors[i][j].a -= Time.deltaTime * FADE_SPEED;
						// Hiding is done for a material once its alpha drops below fValue.
						if (oldColors[i][j].a >= fValue) {
							isFinish = false;
							allRenderers[i].materials[j].SetColor(colorProperty[i][j], oldColors[i][j]);
						}
					}
				}
			}
			if (isFinish) {
				ChangeState(true);
			}
			break;
		default:
			break;
		}
	}
}
}

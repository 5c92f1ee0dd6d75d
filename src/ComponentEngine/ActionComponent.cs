/*
 * Drives one unit's animation, skill actions, hit reactions, death and blob shadow. Activated
 * indexes the model's animation states and bones, swaps rim-light shaders while saving their rim
 * colors, and builds a blob shadow when real shadows are off. PlaySkill picks a new or cached
 * SkillHelper and hands its current ActionHelper to PlayAction, which turns the unit, starts a
 * movement curve, effects and bullets, and sets status to PlayAction. Each frame Updated runs
 * UpdateMove, then dispatches on current_status to UpdateAction, UpdateHit, UpdateDie or
 * UpdateSpecifiedAnimation. current_status, current_skill_helper, cached_skill_helper,
 * combatAction and shift_implements are shared by these paths, and ResetStatus returns them to
 * Free and idle.
 */
using System;
using System.Collections.Generic;
using ComponentEngine;
using UnityEngine;

namespace ComponentEngine
{
    /// <summary>
    /// Updated must run every frame: timed actions, hit shifts, the hit flash, frozen animations
    /// and death cleanup only advance there, and status only changes inside it or inside the Play
    /// methods.
    /// </summary>
    public sealed class ActionComponent : DomeComponent, DomeInterface, DomeSceneUpdateEvent
    {
        //摇杆刹车状态开始的频率
        public const float joystick_brake = 0.7225f;
        /// <summary>
        /// Blob shadow tint alpha at ground level; ModifyShadow fades it by height and clamps the
        /// result back into 0..SHADOW_ALPHA.
        /// </summary>
        protected const float SHADOW_ALPHA = 0.55f;
        /// <summary>
        /// Rim color written to every material in materials by PlayHitVisualEffect; Updated puts
        /// the saved colors from rimLightMaterial back 0.2 s later.
        /// </summary>
        public readonly Color flash_color = new Color(1.0f, 0.8f, 0.4f, 0.93f);

        //从模型中获得的骨头列表
        Dictionary<UnityEngine.Material, Color> rimLightMaterial;
        /// <summary>
        /// Bone name to Transform. Activated rebuilds it with two entries that both point at the
        /// unit's own transform, and it is the lookup for effect bindings in PlayAction and
        /// PlayHitVisualEffect.
        /// </summary>
        Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
        /// <summary>
        /// Keyed by the lowercased state name with everything up to the second underscore removed,
        /// so every lookup here uses lowercase short names.
        /// </summary>
        Dictionary<string, AnimationState> animation_states = new Dictionary<string, AnimationState>();

        /// <summary>
        /// Lowercased name as requested, before the weapon suffix is added; UpdateHit and
        /// IsPlayBornAnimation switch on this value.
        /// </summary>
        public string current_animation;
        /// <summary>
        /// Name after CorrectClipByWeapon; PlayAnimation compares against it to avoid restarting a
        /// clip that is already playing.
        /// </summary>
        public string current_real_animation;

        /// <summary>
        /// Skill in progress. When another skill or a move interrupts it, it is pushed onto
        /// cached_skill_helper so a later press of the same skill can continue the combo.
        /// </summary>
        public SkillHelper current_skill_helper;
        /// <summary>
        /// Action now playing. UpdateAction clears it once action.time has elapsed since
        /// start_time, and a Fly or Stiff hit clears it at once.
        /// </summary>
        public ActionHelper current_action;

        /// <summary>
        /// Set only when a hit plays a Fly or Stiff reaction; UpdateHit does nothing while it is
        /// null.
        /// </summary>
        public HitHelper current_hithelper;

        /// <summary>
        /// Curve movement built by PlayAction from the action offset; UpdateMove only applies it
        /// while no shift implementation is active.
        /// </summary>
        public CurveHelper current_movehelper;
        /// <summary>
        /// Central state that Updated dispatches on; every Play method checks or sets it.
        /// </summary>
        public ActorStatus current_status;

        /// <summary>
        /// Animation on the unit object or its first child that has one; most animation methods
        /// return early when it is missing.
        /// </summary>
        private UnityEngine.Animation animation;
        /// <summary>
        /// Chosen by PlayDie and played later by PlayDieAnimation, which can happen only after a
        /// hit reaction has finished.
        /// </summary>
        private string death_animation;
        private float fSpecifiedAnimationTime = 0.0f;
        private float fStartTime = 0.0f;

        /// <summary>
        /// Set by PlayDie so a running hit reaction ends in the death pose instead of getting up;
        /// cleared by ResetStatus.
        /// </summary>
        private bool is_dying = false;
        /// <summary>
        /// Time.time of the last hit flash; -1 means no rim color restore is pending.
        /// </summary>
        private float flash_time = -1.0f;

        /// <summary>
        /// Affair attached over the frame range of a hit reaction. It is finished when a new hit
        /// replaces it or in ResetStatus.
        /// </summary>
        private ShockAffair shockAffair = null;

        /// <summary>
        /// Only created when Config.isCastShadow is false; ModifyShadow does nothing without it.
        /// </summary>
        private GameObject shadow;
        /// <summary>
        /// Reused by ModifyShadow for the downward height probe.
        /// </summary>
        protected Ray ray;
        protected MeshRenderer shadowRender;

        /// <summary>
        /// Per-instance hooks. Most fire right after the matching FightManager.Instance hook, and
        /// OnPlayAction fires after the attack queue has been told.
        /// </summary>
        public PlaySkillDelegate OnPlaySkill;
        public EmitBulletDelegate OnEmitBullet;
        public PlayMoveDelegate OnPlayMove;
        public PlayActionDelegate OnPlayAction;
        public PlayActionEndDelegate OnPlayActionEnd;
        public BulletHitDelegate OnBulletHit;
        public PlayHitDelegate OnPlayHit;
        public ShiftEndDelegate OnShiftEnd;
        /// <summary>
        /// Replaced by every successful PlaySpecifiedAnimation call and cleared after it fires once
        /// in UpdateSpecifiedAnimation.
        /// </summary>
        public PlaySpecifiedAnimationEndDelegate OnPlaySpecifiedAnimationEnd;

        /// <summary>
        /// Returns the same dictionary instance this component uses, so any change made by a caller
        /// changes bone lookups here too.
        /// </summary>
        public Dictionary<string, Transform> Bones
        {
            get { return bones; }
        }

        /// <summary>
        /// Returns the live animation_states dictionary; keys are the lowercased short names built
        /// in Activated.
        /// </summary>
        public Dictionary<string, AnimationState> Aniamtions
        {
            get { return animation_states; }
        }

        /// <summary>
        /// Direct cast of Entity, so an entity of another type throws InvalidCastException on first
        /// use.
        /// </summary>
        DomeUnitCore unit
        {
            get { return (DomeUnitCore)Entity; }
        }

        /// <summary>
        /// Hides the Unity member names inside this class; all of these resolve through unit.
        /// </summary>
        Transform transform
        {
            get { return unit.Transform; }
        }

        GameObject gameObject
        {
            get { return unit.BaseGameObject; }
        }

        /// <summary>
        /// Rim-light materials that get the hit flash color; cleared and refilled in Activated.
        /// </summary>
        [SerializeField]
        private List<UnityEngine.Material> materials = new List<UnityEngine.Material>();

        //上一个技能助手
        private List<SkillHelper> cached_skill_helper = new List<SkillHelper>();

        //当前模拟战斗行为
        private CombatAction combatAction = null;

        /// <summary>
        /// Carried into each chained action's iAttackNumber in UpdateAction.
        /// </summary>
        public int last_attack_id = 0;

        /// <summary>
        /// Active hit displacements. While any exist, UpdateMove runs them instead of
        /// current_movehelper, and finished ones are removed.
        /// </summary>
        public List<ShiftImplement> shift_implements = new List<ShiftImplement>();
        public Stack<Vector4> shift_stacked_positions = new Stack<Vector4>();

        /// <summary>
        /// Layer that ResetLayer restores after collision-ignoring actions or shifts; -1 until
        /// Activated records it.
        /// </summary>
        private int unit_base_layer = -1;

        /// <summary>
        /// 0 means not frozen. FreezeAnimation sets 1, Updated counts it up each frame to 3, and at
        /// 3 it stops the animation every frame. Trace: 1, then 2, then 3, then Stop from the third
        /// frame on. PlayAnimation sets it back to 0.
        /// </summary>
        private int is_anim_freezing = 0;

        /// <summary>
        /// Static, so shared by all units; Updated adds it to gravity_volecity while an action runs
        /// in the air.
        /// </summary>
        public static Vector3 gravity = new Vector3(0f, -98f, 0f);
        /// <summary>
        /// Falling speed built up while airborne during an action; set to zero again once grounded.
        /// </summary>
        Vector3 gravity_volecity = Vector3.zero;
        /// <summary>
        /// Guards UpdateDie so the hide is started only once per death; PlayDie resets it.
        /// </summary>
        bool beginHide;
        #region 公共方法



        // 从模型中获得骨头列表
        public override void Activated()
        {
            // Base activation runs first so Entity and unit are usable by the lookups below.
            base.Activated();

            // Prefers an Animation on the root object and falls back to the first child that has
            // one.
            this.animation = gameObject.GetComponent<UnityEngine.Animation>();
            if (!this.animation)
            {
                this.animation = gameObject.GetComponentInChildren<UnityEngine.Animation>();
            }
            if (this.animation)
            {
                // Cleared so a second activation does not throw from Add on keys that already
                // exist.
                this.animation_states.Clear();
                foreach (AnimationState state in this.animation)
                {
                    // Strips the prefix up to the second underscore and lowercases the rest.
                    // Trace: "ab_01_Gongji" has underscores at 2 and 5, so Remove(0, 6) gives
                    // "gongji". With no underscore both indexes are -1 and the whole name is kept.
                    // With one underscore split_2 is -1, so "x_run" stays "x_run".
                    var raw = state.name;
                    var split_1 = raw.IndexOf('_');
                    var split_2 = raw.IndexOf('_', split_1 + 1);
                    raw = raw.Remove(0, split_2 + 1).ToLower();

                    // Add needs every stripped key to be unique; two states that reduce to the
                    // same key make it throw.
                    this.animation_states.Add(raw, state);
                }
            }
            // A MagicWeapon child with identity local transform is created only if none exists, so
            // repeated activation does not add duplicates.
            if (((DomeUnitCore)Entity).Transform.FindChild("MagicWeapon") == null)
            {
                var mWeapon = new GameObject("MagicWeapon");
                mWeapon.transform.parent = ((DomeUnitCore)Entity).Transform;
                mWeapon.transform.localScale = Vector3.one;
                mWeapon.transform.localRotation = Quaternion.identity;
                mWeapon.transform.localPosition = Vector3.zero;
            }
            // Both entries map to the unit's own transform, so bindings with either name attach to
            // the root. The dictionary is then passed by ref to Utils.EnumNode to add more nodes.
            bones.Clear();
            bones.Add(S._("不绑定"), this.transform);
            bones.Add("Root", this.transform);
            Utils.EnumNode(this.transform, ref bones);
            // Reading Renderer.materials gives each renderer its own material instances, so the
            // flash and shader swaps here affect only this unit.
            SkinnedMeshRenderer[] skinnedMesh = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            rimLightMaterial = new Dictionary<UnityEngine.Material, Color>();
            this.materials.Clear();
            if (skinnedMesh != null && skinnedMesh.Length > 0)
            {
                foreach (SkinnedMeshRenderer item in skinnedMesh)
                {
                    foreach (var mat in item.materials)
                    {
                        // Shader names are matched case-insensitively on substrings. A transparent
                        // rim-light shader is swapped for the transparent variant and any other
                        // rim-light shader for the plain one, and in both cases the current
                        // _RimColor is saved as the restore color.
                        if (mat.shader.name.ToLower().Contains("rimlight"))
                        {
                            if (mat.shader.name.ToLower().Contains("transparent"))
                            {
                                mat.shader = Shader.Find("TalraLia/Transparent/RimLight");
                                rimLightMaterial.Add(mat, mat.GetColor("_RimColor"));
                            }
                            else
                            {
                                mat.shader = Shader.Find("TalraLia/RimLight");
                                rimLightMaterial.Add(mat, mat.GetColor("_RimColor"));
                            }
                            this.materials.Add(mat);
                        }
                    }
                    // Renderers with skinned meshes never receive shadows, and cast them only when
                    // Config.isCastShadow is on.
                    item.receiveShadows = false;
                    item.castShadows = Config.isCastShadow;
                }
            }
            else
            {
                // A model with no skinned mesh still gets the same shadow settings on every child
                // renderer.
                var renderers = gameObject.GetComponentsInChildren<Renderer>();
                if (renderers != null && renderers.Length > 0)
                {
                    foreach (var r in renderers)
                    {
                        r.castShadows = Config.isCastShadow;
                        r.receiveShadows = false;
                    }
                }
            }
            // The blob shadow stands in for real shadows, so it is only built when cast shadows
            // are off.
            if (!Config.isCastShadow)
            {
                shadow = (GameObject)GameObject.Instantiate(Resource.GetPrefab("BlobShadow"));

                if (shadow != null)
                {
                    shadow.name = "BlobShadow";
                    shadow.transform.parent = this.transform;
                    // Local offset that ModifyShadow also uses when the unit is grounded, so both
                    // paths put the shadow at the same height.
                    shadow.transform.localPosition = new Vector3(0, 0.056f, 0);
                    shadowRender = shadow.GetComponent<MeshRenderer>();
                    // Only the alpha of the prefab's tint is changed; its color is kept.
                    Color color = shadowRender.material.GetColor("_TintColor");
                    color.a = SHADOW_ALPHA;
                    shadowRender.material.SetColor("_TintColor", color);
                }
            }

            // An AudioSource is added only if the object has none, with a 25 unit max distance for
            // sound effects played on the unit.
            if (!gameObject.audio)
            {
                AudioSource audio = gameObject.AddComponent<AudioSource>();
                audio.maxDistance = 25.0f;
            }

            //为了让角色控制器的中心不位于Bone001的下方过多
            unit.Controller.Move(Vector3.up * 0.1f);

            // Recorded after setup, so ResetLayer returns to the layer the unit had on activation
            // unless ResetBaseLayer records another one.
            unit_base_layer = unit.BaseGameObject.layer;

            DomeComponentMeta.RegistryObject(this);
        }

        /// <summary>
        /// Call after deliberately changing the unit's layer, so that later ResetLayer calls
        /// restore the new layer instead of the one from activation.
        /// </summary>
        public void ResetBaseLayer()
        {
            unit_base_layer = unit.BaseGameObject.layer;
        }

        /// <summary>
        /// Called by ResetStatus, and by UpdateMove once no collision-ignoring shift remains, to
        /// undo LAYER_IGNORE_COLLISION.
        /// </summary>
        public void ResetLayer()
        {
            unit.BaseGameObject.layer = unit_base_layer;
        }

        public override void Deactivated()
        {
            // Unregisters before the player mesh is destroyed and before base teardown, which
            // mirrors the order in Activated.
            DomeComponentMeta.UnRegistryObject(this);

            if (Entity.uType == EUnitType.EPlayer)
            {
                // Only the root object's SkinnedMeshRenderer is checked; passing true lets
                // DestroyImmediate destroy the mesh asset itself.
                SkinnedMeshRenderer smr = gameObject.GetComponent<SkinnedMeshRenderer>();
                if (smr != null)
                {
                    GameObject.DestroyImmediate(smr.sharedMesh, true);
                }
            }
            base.Deactivated();
        }

        //==========================================================================
        // 评估当前权限是否允许移动
        //==========================================================================
        public bool CanMoveInCurrState(ref bool actionMove)
        {
            if (this.current_status == ActorStatus.Free)
            {
                return true;
            }

            if (this.current_status == ActorStatus.PlayAction && this.current_skill_helper != null)
            {
                if (this.current_skill_helper.current_action_pointer != null)
                {
                    actionMove = this.current_skill_helper.current_action_pointer.action.can_move;
                    return actionMove;
                }

            }

            return false;
        }

        //==========================================================================
        // 播放闲置动画
        //--------------------------------------------------------------------------
        public void PlayIdle(bool replay = false, float scale = 1.0f)
        {
            string strIdle = String.Empty;
            if (unit.HasMount)
            {
                this.Entity.Mount.PlayIdle();
                strIdle = AnimationName.IDLE(DomeSceneCore.Instance.eSceneType == ESceneType.EScene, true, false);
            }
            else if (unit.HasWing)
            {
                this.Entity.Wing.PlayIdle();
                strIdle = AnimationName.IDLE(DomeSceneCore.Instance.eSceneType == ESceneType.EScene, false, true);
            }
            else
            {
                strIdle = AnimationName.IDLE(DomeSceneCore.Instance.eSceneType == ESceneType.EScene, false, false);
            }

            PlayAnimation(strIdle, (-1.0f), replay, scale);
        }

        //==========================================================================
        // 播放移动动画
        //==========================================================================
        public void PlayMove(int actionflag, float time = 0.0f, bool replay = false, float scale = 1.0f, bool refresh_animation = false)
        {
            // Move requests are ignored once death has started, even while the status is still
            // PlayHit.
            if (this.current_status == ActorStatus.PlayDeath || is_dying)
            {
                return;
            }

            // An action driven by a combatAction cannot be interrupted by moving.
            if (this.current_status == ActorStatus.PlayAction && combatAction != null)
            {
                { return; }
            }

            // The interrupted skill is cached rather than dropped, so PlaySkill or
            // PreCheckSkillAction can still continue its combo inside the click window.
            if (this.current_skill_helper != null)
            {
                this.cached_skill_helper.Add(this.current_skill_helper);
                this.current_skill_helper = null;
            }

            bool isScene = DomeSceneCore.Instance.eSceneType == ESceneType.EScene;
            string strMove = String.Empty;
            if (unit.HasMount)
            {
                this.Entity.Mount.PlayMove(scale);
                strMove = AnimationName.MOVE(isScene, true, false, this.gameObject.tag == "Player");
                // actionflag 2 swaps in a fixed clip name for mounted and unmounted units; the
                // wing branch ignores it.
                if (actionflag == 2)
                {
                    strMove = "zqxz";
                }
            }
            else if (unit.HasWing)
            {
                this.Entity.Wing.PlayMove(scale);
                strMove = AnimationName.MOVE(isScene, false, true, this.gameObject.tag == "Player");
            }
            else
            {
                strMove = AnimationName.MOVE(isScene, false, false, this.gameObject.tag == "Player");
                if (actionflag == 2)
                {
                    strMove = "xingzou";
                }
            }

            // With the default time of 0 the move clip plays once; callers that pass a nonzero
            // time get a looping clip.
            PlayAnimation(strMove, time, replay, scale);

            // refresh_animation lets a caller swap the clip without firing the move hook.
            if (OnPlayMove != null && !refresh_animation)
            {
                OnPlayMove();
            }

            // The status becomes Free even when the clip could not be found.
            this.current_status = ActorStatus.Free;
        }

        public bool IsPlayBornAnimation
        {
            get
            {
                // current_animation is stored lowercased, so this only matches a lowercase request
                // for that clip.
                if (current_status == ActorStatus.PlaySpecifiedAnimation && current_animation == "chusheng")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only starts from Free or another specified animation. On failure the status and end
        /// delegate are left unchanged. With time 0 the clip plays once, so
        /// UpdateSpecifiedAnimation sees it stop and fires endDelegate.
        /// </summary>
        public bool PlaySpecifiedAnimation(String name, float time = 0.0f, bool replay = false, float scale = 1.0f, PlaySpecifiedAnimationEndDelegate endDelegate = null)
        {
            if ((current_status != ActorStatus.Free) && (current_status != ActorStatus.PlaySpecifiedAnimation))
                return false;

            if (PlayAnimation(name, time, replay, scale))
            {
                current_status = ActorStatus.PlaySpecifiedAnimation;
                fStartTime = Time.time;
                fSpecifiedAnimationTime = time;

                OnPlaySpecifiedAnimationEnd = endDelegate;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns 0 for unknown names; PlayAction divides by this value when it scales mount
        /// animations.
        /// </summary>
        float AnimationLength(string name)
        {
            var lower_name = name.ToLower();
            if (animation_states.ContainsKey(lower_name))
                return animation_states[lower_name].length;
            return 0.0f;
        }

        //==========================================================================
        // 根据武器修正动画
        //--------------------------------------------------------------------------
        public void CorrectClipByWeapon(ref string name)
        {
            if (this.unit == null) return;
            // A weapon flag of "-1" means no suffix. Otherwise "gongji" with flag "2" becomes
            // "gongji_2", unless the name already ends with that suffix.
            if (unit.strWeaponFlag == "-1") return;
            if (name.EndsWith("_" + unit.strWeaponFlag)) return;
            name = string.Format("{0}_{1}", name, unit.strWeaponFlag);
        }

        /// <summary>
        /// Returns true when the clip is playing afterwards, including the case where the same clip
        /// is kept without a restart, and false when there is no Animation, the name is empty or no
        /// state matches.
        /// </summary>
        public bool PlayAnimation(String name, float time = 0.0f, bool replay = false, float scale = 1.0f)
        {
            if (!this.animation || name == null || name.Length < 1)
                return false;

            // A scale of 0 would make the speed infinite, so it becomes 0.01, which plays 100
            // times faster.
            if (scale == 0)
                scale = 0.01f;

            // Any new clip ends a freeze started by FreezeAnimation.
            is_anim_freezing = 0;

            string playing_clip_name = null;
            string lower_name = name.ToLower();
            // current_animation changes even when the call then returns early or fails, and
            // UpdateHit reads it to pick the next phase.
            this.current_animation = lower_name;
            
            CorrectClipByWeapon(ref lower_name);
            // Same clip and no replay keeps the current playback untouched, so the speed and wrap
            // mode from the earlier call stay in force.
            if (!replay && lower_name == this.current_real_animation)
            {
                return true;
            }

            this.current_real_animation = lower_name;

            if (animation_states.ContainsKey(lower_name))
            {
                playing_clip_name = animation_states[lower_name].clip.name;
            }
            else
            {
                // An unknown name stops all animation and returns false; UpdateHit uses that false
                // to fall back, for example to ResetStatus when a "_hui" clip does not exist.
                this.animation.Stop();
            }

            if (playing_clip_name != null)
            {
                // Speed is the inverse of scale: scale 2 gives speed 0.5, so the clip takes twice
                // as long.
                this.animation[playing_clip_name].speed = 1.0f / scale;
                // time is only a mode switch here: 0 plays once, and any other value, including
                // -1, loops.
                if (time == 0.0f)
                {
                    this.animation.wrapMode = WrapMode.Once;
                }
                else
                {
                    this.animation.wrapMode = WrapMode.Loop;
                }
                if (replay)
                {
                    // Rewind restarts the clip from its first frame when the caller asks for a
                    // replay of the same clip.
                    this.animation.Rewind();
                }
                // The clip is assigned first so that the plain Play() call plays this state.
                this.animation.clip = this.animation[playing_clip_name].clip;
                this.animation.Play();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// With no name it only sets the freeze counter. With a name it samples a single pose of
        /// that clip, or of "daiji1" if the name is unknown.
        /// </summary>
        public void FreezeAnimation(String name = null, float percent = 0.0f)
        {
            if (!this.animation) return;

            //防止翅膀动画继续滴答响
            WingComponent wing = Entity.GetComponent<WingComponent>();
            // The wing is frozen together with the body so it does not keep animating on a frozen
            // unit.
            if (wing && wing.wing_node)
            {
                wing.FreezeAnimation();
            }

            if (name != null)
            {
                String playing_clip_name = null;
                string lower_name = name.ToLower();
                this.current_animation = lower_name;
                if (animation_states.ContainsKey(lower_name))
                {
                    playing_clip_name = this.animation_states[lower_name].clip.name;
                }
                else if (animation_states.ContainsKey("daiji1"))
                {
                    playing_clip_name = this.animation_states["daiji1"].clip.name;
                }

                if (playing_clip_name != null)
                {
                    this.animation.clip = this.animation[playing_clip_name].clip;
                    this.animation.Play();
                    // Pose time is clip length times the clamped percent: a 2 s clip with percent
                    // 0.25 is sampled at 0.5 s, and values outside 0..1 clamp to the first or last
                    // frame.
                    this.animation[playing_clip_name].time = this.animation.clip.length * Mathf.Clamp01(percent);
                    // The state is enabled only long enough for Sample to apply the pose, then
                    // disabled so it does not advance.
                    this.animation[playing_clip_name].enabled = true;
                    this.animation.Sample();
                    this.animation[playing_clip_name].enabled = false;
                }
            }

            // Updated counts this up and stops the animation at 3, so the sampled pose holds until
            // the next PlayAnimation.
            this.is_anim_freezing = 1;
        }

        //寻找目标
        DomeUnitCore FindTarget(Skill skill)
        {
            float dis_square = skill.max_attack_dis * skill.max_attack_dis;
            DomeUnitCore target = null;

            LinkedListNode<DomeUnitCore> currNode = FightManager.Instance.Actors.First;
            //算法分为：1.锁定跟随距离最近，未死掉的，是敌对的，可攻击的目标
            //否则，2.锁定最靠近屏幕中心的，未死掉的，是敌对的，可攻击的目标
            float distance = 400.0f;
            float priority;
            while (currNode != null)
            {
                if (!currNode.Value.IsDead && currNode.Value.CombatPart != null)
                {
                    if (unit.IsInSafeZone && (currNode.Value.uType == EUnitType.EPlayer || currNode.Value.uType == EUnitType.EPet))
                    {
                        currNode = currNode.Next;
                        continue;
                    }
                    if (unit.iTeamId > 0 && unit.iTeamId == currNode.Value.iTeamId)
                    {
                        currNode = currNode.Next;
                        continue;
                    }
                    if (currNode.Value.bCamp != unit.bCamp)
                    {
                        Vector2 dir = new Vector2(currNode.Value.Transform.position.x - this.transform.position.x
                       , currNode.Value.Transform.position.z - this.transform.position.z);

                        // Distance is measured in the XZ plane only; height differences do not
                        // count.
                        float distance_sqr = dir.sqrMagnitude;
                        // Anything beyond three times max_attack_dis is ignored.
                        if (distance_sqr > skill.max_attack_dis * skill.max_attack_dis * 3 * 3)
                        {
                            currNode = currNode.Next;
                            continue;
                        }
                        // Score ranks: within range and inside the correction angle scores d²,
                        // within twice the range scores 100 + d², beyond that but inside the angle
                        // scores 200 + d², and the rest keep 500, which always loses. With
                        // max_attack_dis 5: a target 4 ahead scores 16, 4 behind scores 116, 12
                        // ahead scores 344, and 12 behind is rejected.
                        priority = 500.0f;
                        float angle = this.AngleWithTarget(currNode.Value.Transform.position);
                        if (distance_sqr <= (skill.max_attack_dis * skill.max_attack_dis * 4))
                        {
                            if (distance_sqr < (skill.max_attack_dis * skill.max_attack_dis) &&
                                angle < Config.CLOSE_ATTACK_CORRECTION_ANGLE)
                            {
                                priority = distance_sqr;
                            }
                            else
                            {
                                priority = 100 + distance_sqr;
                            }

                        }
                        else if (angle < Config.CLOSE_ATTACK_CORRECTION_ANGLE)
                        {
                            priority = 200 + distance_sqr;
                        }
                        if (distance >= priority)
                        {
                            target = currNode.Value;
                            distance = priority;
                            dis_square = distance_sqr;
                        }
                    }

                }
                currNode = currNode.Next;
            }
            return target;
        }

        // 已知目标坐标，获得目标与当前正方向夹角
        float AngleWithTarget(Vector3 goalPos)
        {
            // Both directions are flattened to the XZ plane, so the result is a horizontal angle
            // from 0 to 180 degrees; normalizing only one side does not change Vector3.Angle.
            Vector3 def_dir = goalPos - this.transform.position;
            Vector3 ori_dir = this.transform.forward;
            ori_dir.y = 0;
            def_dir.y = 0;
            return Vector3.Angle(ori_dir, def_dir.normalized);
        }

        /// <summary>
        /// Predicts the action the next press of this skill would play and copies its time,
        /// can_move and can_rot into attack_data, without changing any state. The next step of the
        /// running skill is checked first, then a cached helper, then the skill's first
        /// non-skippable action. Returns false only when no non-skippable action is found.
        /// </summary>
        public bool PreCheckSkillAction(ref AttackData attack_data)
        {
            Skill skill = attack_data.skillData;
            if (skill == null) return false;
            LinkedListNode<ActionHelper> next_node = null;
            #region 如果当前技能已经在执行 直接步进
            if (this.current_skill_helper != null
                && this.current_skill_helper.skill == skill
                && this.current_skill_helper.current_action_pointer != null)
            {
                // Skippable actions are stepped over; if every remaining action can be skipped,
                // the search falls through to the cache.
                next_node = this.current_skill_helper.NextActionNode;
                while (next_node != null)
                {
                    if (next_node.Value.action.can_skip)
                    {
                        next_node = next_node.Next;
                    }
                    else
                    {
                        attack_data.fTime = next_node.Value.action.time;
                        attack_data.canMove = next_node.Value.action.can_move;
                        attack_data.canRot = next_node.Value.action.can_rot;
                        return true;
                    }
                }
            }
            #endregion
            #region 如果不是当前技能 查找是否有可执行的缓存技能
            if (this.cached_skill_helper.Count > 0)
            {
                SkillHelper cached_skill_helper = null;
                // Stackable skills may resume from anywhere in the cache; others only if they are
                // the most recently cached helper.
                if (skill.can_stack)
                {
                    cached_skill_helper = this.cached_skill_helper.FindLast(item => { return item.skill == skill; });
                }
                else
                {
                    cached_skill_helper = this.cached_skill_helper[this.cached_skill_helper.Count - 1];
                    if (cached_skill_helper.skill != skill) cached_skill_helper = null;
                }
                if (cached_skill_helper && cached_skill_helper.current_action_pointer != null)
                {
                    ActionHelper last_action_helper = cached_skill_helper.current_action_pointer;
                    Action last_action = last_action_helper.action;
                    next_node = cached_skill_helper.NextActionNode;
                    // The combo window has passed when the time since the last action started
                    // exceeds the next action's click_valid_time plus the last action's time. With
                    // time 0.5 and click_valid_time 0.3, a press at 0.7 s continues the combo,
                    // while one at 0.9 s starts over at the first action.
                    if (next_node == null || Time.time - last_action_helper.start_time > next_node.Value.action.click_valid_time + last_action.time)
                    {
                        for (int i = 0; i < skill.actions.Count; i++)
                        {
                            if (!skill.actions[i].can_skip)
                            {
                                attack_data.fTime = skill.actions[i].time;
                                attack_data.canMove = skill.actions[i].can_move;
                                attack_data.canRot = skill.actions[i].can_rot;
                                return true;
                            }
                        }
                    }
                    else
                    {
                        while (next_node != null)
                        {
                            if (next_node.Value.action.can_skip)
                            {
                                next_node = next_node.Next;
                            }
                            else
                            {
                                attack_data.fTime = next_node.Value.action.time;
                                attack_data.canMove = next_node.Value.action.can_move;
                                attack_data.canRot = next_node.Value.action.can_rot;
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    //防止缓存栈有残渣
                    for (int i = 0; i < skill.actions.Count; i++)
                    {
                        if (!skill.actions[i].can_skip)
                        {
                            attack_data.fTime = skill.actions[i].time;
                            attack_data.canMove = skill.actions[i].can_move;
                            attack_data.canRot = skill.actions[i].can_rot;
                            return true;
                        }
                    }
                }
            }
            #endregion
            #region 开始新技能
            // Reached when nothing is cached, or when the running skill had only skippable actions
            // left and the cache is empty.
            if (skill.actions != null)
            {
                for (int i = 0; i < skill.actions.Count; i++)
                {
                    if (!skill.actions[i].can_skip)
                    {
                        attack_data.fTime = skill.actions[i].time;
                        attack_data.canMove = skill.actions[i].can_move;
                        attack_data.canRot = skill.actions[i].can_rot;
                        return true;
                    }
                }
            }
            #endregion
            return false;
        }

        /// <summary>
        /// Starts, continues or resumes a skill from a CombatAction, then plays the selected action
        /// with the combat action's attack id. If no action is selected, the unit is reset.
        /// </summary>
        public void PlaySkill(CombatAction combatAction)
        {
            if (current_status == ActorStatus.PlayDeath)
            {
                return;
            }

            // 将模拟战斗行为传入动作组件
            this.combatAction = combatAction;

            // With an explicit action_baseid, the running helper is advanced to that action when
            // it is the same skill at a lower baseid; otherwise a new helper is positioned on it.
            if (combatAction.action_baseid != -1)// 只在剧情副本时直接执行某个动作
            {
                //当前技能助手，是攻击组中的同一动作，并且是继续添加动作
                if (current_skill_helper != null && current_skill_helper.skill == combatAction.skill
                    && current_skill_helper.current_action_pointer != null
                    && current_skill_helper.current_action_pointer.action.baseid < combatAction.action_baseid)
                {
                    // Stops when the pointer runs out; the final check then finds no action and
                    // resets the status.
                    while (current_skill_helper.current_action_pointer != null
                        && current_skill_helper.current_action_pointer.action.baseid != combatAction.action_baseid)
                    {
                        current_skill_helper.SwitchToNextAction();
                    }
                }
                else
                {
                    _NewSkillAndAction(combatAction.skill, combatAction.skill_id, combatAction.attack_id, combatAction.action_baseid,
                                       combatAction.has_target_pos, combatAction.target_pos);
                }
            }
            else  
            {
                // Pressing the same skill during a skippable action ends that action at once,
                // firing both end hooks, and advances to the next one.
                if (this.current_skill_helper != null && this.current_skill_helper.skill == combatAction.skill
                                                        && this.current_skill_helper.current_action_pointer != null
                                                        && this.current_skill_helper.current_action_pointer.action.can_skip)
                {
                    if (FightManager.Instance.OnPlayActionEnd != null)
                    {
                        FightManager.Instance.OnPlayActionEnd(this.current_skill_helper.current_action_pointer, this.current_skill_helper.NextAction);
                    }
                    if (this.OnPlayActionEnd != null)
                    {
                        this.OnPlayActionEnd(this.current_skill_helper.current_action_pointer, this.current_skill_helper.NextAction);
                    }

                    //在动作间可以有跳过
                    this.current_skill_helper.attack_id = combatAction.attack_id;
                    this.current_skill_helper.SwitchToNextAction();
                }
                else
                {
                    // Another action in progress blocks a different skill; combatAction has
                    // already been replaced by this point.
                    if (this.current_status != ActorStatus.Free && this.current_action != null)
                    {
                        return;// 释放技能优先级最高
                    }
                    // 如果不同技能，首先将原技能助手存起来，可能会回来;
                    if (this.current_skill_helper != null && this.current_skill_helper.skill != combatAction.skill)
                    {
                        if (this.current_skill_helper.skill.can_stack)
                        {
                            this.cached_skill_helper.Add(this.current_skill_helper);
                        }
                        this.current_skill_helper = null;
                    }

                    if (this.cached_skill_helper.Count > 0)
                    {
                        SkillHelper temp_skill_helper = null;
                        if (combatAction.skill.can_stack)
                        {
                            temp_skill_helper = this.cached_skill_helper.FindLast(item => { return item.skill == combatAction.skill; });
                        }
                        else
                        {
                            temp_skill_helper = this.cached_skill_helper[this.cached_skill_helper.Count - 1];
                            if (temp_skill_helper.skill != combatAction.skill) temp_skill_helper = null;
                        }
                        if (temp_skill_helper != null)
                        {
                            // 之前释放过，找到缓存技能， 判断其是否可切换动作 有连技
                            ActionHelper current_action = temp_skill_helper.current_action_pointer;
                            ActionHelper next_action = temp_skill_helper.NextAction;
                            // The same window rule as in PreCheckSkillAction: an expired window or
                            // no next action starts the skill anew, otherwise the cached helper
                            // continues with its next action.
                            if (!current_action || next_action == null
                                || (Time.time - current_action.start_time) > (next_action.action.click_valid_time + current_action.action.time))
                            {
                                _NewSkill(combatAction.skill, combatAction.skill_id, combatAction.attack_id, combatAction.has_target_pos, combatAction.target_pos);
                            }
                            else
                            {
                                //连技能
                                this.current_skill_helper = temp_skill_helper;
                                this.current_skill_helper.attack_id = combatAction.attack_id;
                                this.current_skill_helper.SwitchToNextAction();
                            }
                            // The cached helper leaves the cache whether it was resumed or
                            // replaced.
                            cached_skill_helper.Remove(temp_skill_helper);
                        }
                        else
                        {
                            _NewSkill(combatAction.skill, combatAction.skill_id, combatAction.attack_id, combatAction.has_target_pos, combatAction.target_pos);
                        }
                    }
                    else
                    {
                        _NewSkill(combatAction.skill, combatAction.skill_id, combatAction.attack_id, combatAction.has_target_pos, combatAction.target_pos);
                    }
                }
            }
            #region 通过skill初始化数据
            if (this.current_skill_helper != null && this.current_skill_helper.current_action_pointer != null)
            {
                this.last_attack_id = combatAction.attack_id;
                this.current_skill_helper.current_action_pointer.iAttackNumber = combatAction.attack_id;
                this.PlayAction(this.current_skill_helper.current_action_pointer);
            }
            else
            {
                this.ResetStatus();
            }
            #endregion
        }

        /// <summary>
        /// Creates the helper for a fresh start of the skill and announces it through both
        /// OnPlaySkill hooks.
        /// </summary>
        private SkillHelper _NewSkill(Skill skill, int id, int attack_id, bool has_target_pos, Vector3 target_pos)
        {
            this.current_skill_helper = new SkillHelper(skill, this.unit, id, attack_id, has_target_pos, target_pos);
            if (FightManager.Instance.OnPlaySkill != null)
                FightManager.Instance.OnPlaySkill(this.current_skill_helper);
            if (this.OnPlaySkill != null)
                this.OnPlaySkill(this.current_skill_helper);
            return current_skill_helper;
        }

        /// <summary>
        /// Steps a new helper forward until an action with the given baseid is current, and returns
        /// null when it runs past the last action. This path does not fire the OnPlaySkill hooks.
        /// </summary>
        private SkillHelper _NewSkillAndAction(Skill skill, int id, int attack_id, int action_baseid, bool has_target_pos, Vector3 target_pos)
        {
            this.current_skill_helper = new SkillHelper(skill, this.unit, id, attack_id, has_target_pos, target_pos);
            while (current_skill_helper.current_action_pointer.action.baseid != action_baseid)
            {
                current_skill_helper.SwitchToNextAction();
                if (current_skill_helper.current_action_pointer == null)
                {
                    current_skill_helper = null;
                    break;
                }
            }
            return current_skill_helper;
        }

		/// <summary>
		/// Only the first call per death acts. Which death visual and clip are used depends on
		/// iSmallType, and the clip is deferred while a hit reaction is still playing.
		/// </summary>
		public void PlayDie(FrameDeathSync death)
		{
			if(current_status == ActorStatus.PlayDeath)
			{
				return;
			}
            this.is_dying = true;
            beginHide = false;
            if (death.iSmallType == 1)
            {
				// With a crit death visual, every unit type except players is removed at once,
				// with no death animation.
				if(unit.iCritDeathVisual != null)
				{
					VisualManager.Instance.PlayEffectBundle(this.transform,bones,unit.iCritDeathVisual,VisualType.EAction, unit.RealScale);
                    if (unit.uType != EUnitType.EPlayer)
                    {
                        DomeSceneCore.Instance.RemoveUnitImmediate(Entity.iRealId);
                        return;
                    }
				}

                // Falls back to the other clip name when the model has no clip for the crit one.
                death_animation = "siwang2";
                if (!Aniamtions.ContainsKey(death_animation))
                    death_animation = "siwang1";
            }
            else
            {
                if (unit.iNormalDeathVisual != null)
                {
                    VisualManager.Instance.PlayEffectBundle(transform, bones, unit.iNormalDeathVisual, VisualType.EAction, unit.RealScale);
                }

                death_animation = "siwang1";
            }
            // During PlayHit the clip is not started here; UpdateHit sees is_dying when the
            // reaction ends and calls PlayDieAnimation.
            if (current_status != ActorStatus.PlayHit)
            {
                PlayDieAnimation();
            }
        }

        /// <summary>
        /// Sets PlayDeath even when nothing can be played. With play_animation false the current
        /// pose is kept, which UpdateHit uses after the fall clip.
        /// </summary>
        private void PlayDieAnimation(bool play_animation = true)
        {
            current_status = ActorStatus.PlayDeath;
            if (play_animation)
            {
                if (!this.animation || this.death_animation == null || this.death_animation.Length < 1)
                {
                    return;
                }
                // The clip is not restarted if it is already current; the name bypasses
                // CorrectClipByWeapon.
                if (this.death_animation == this.current_animation)
                {
                    return;
                }

                string playing_clip_name = null;
                string lower_name = this.death_animation.ToLower();
                this.current_animation = lower_name;
                this.current_real_animation = lower_name;
                if (animation_states.ContainsKey(lower_name))
                {
                    playing_clip_name = animation_states[lower_name].clip.name;
                }
                else
                {
                    this.animation.Stop();
                }

                if (playing_clip_name != null)
                {
                    float time_scale = 1f;
                    // When timeScale is not 1, speed becomes timeScale * 5 / clip length: a 2 s
                    // clip at timeScale 0.5 gets speed 1.25.
                    if (Time.timeScale != 1f)
                    {
                        time_scale = animation[playing_clip_name].length / (Time.timeScale * 5.0f);
                    }
                    this.animation[playing_clip_name].speed = 1.0f / time_scale;
                    this.animation.wrapMode = WrapMode.Once;
                    this.animation.clip = animation[playing_clip_name].clip;
                    this.animation.Play();
                }
            }
        }

        /// <summary>
        /// Plays one skill action: turns toward a target, plays the clip, starts the movement
        /// curve, plays effects, fires bullet emitters and sets PlayAction. start_time is written
        /// last, so UpdateAction times the action from the end of this call.
        /// </summary>
        public void PlayAction(ActionHelper action_helper)
        {
            this.current_action = action_helper;
            Action action = this.current_action.action;

            //有目标技能朝向当前目标
            DomeUnitCore target = null;
            if (this.current_action.skill_helper != null)
            {
                // The unit turns on a skill's first action, on any action not triggered Direct,
                // and on Direct actions with can_turn. An enforced target position wins over
                // searching.
                if (this.current_action.action_index == 0
                    || action.triger_mode != ActionTriggerMode.Direct
                    || (action.triger_mode == ActionTriggerMode.Direct && action.can_turn))
                {
                    if (this.current_action.skill_helper.enforce_target_pos)
                    {
                        unit.TurnTo(this.current_action.skill_helper.target_pos);
                    }
                    else
                    {
                        target = FindTarget(this.current_action.skill_helper.skill);
                        if (target != null)
                        {
                            this.current_action.skill_helper.last_target = target;
                            unit.TurnTo(target.Transform.position);
                        }
                    }
                }
                else if (action.triger_mode == ActionTriggerMode.Direct && this.current_action.skill_helper.last_target != null)
                {
                    target = this.current_action.skill_helper.last_target;
                }
            }

            // Captures the facing after turning; GetCombatActionState hands it out as the fixed
            // direction for code 2.
            if (combatAction != null)
            {
                combatAction.currForward = Entity.Position.Forward;
                this.last_attack_id = combatAction.attack_id;
            }

            // Without a clip, the action's time is raised to at least offset_e on the shared
            // Action object, so the movement curve finishes before UpdateAction ends the action.
            if (this.current_action.action.animation == null ||
                this.current_action.action.animation.Length < 1)
            {
                this.current_action.action.time = Mathf.Max(this.current_action.action.offset_e, this.current_action.action.time);
            }

            string animation = this.current_action.action.animation;
            float animation_scale = this.current_action.action.animation_scale;
            // Mounted units play a mount version of the clip, scaled so it lasts as long as the
            // normal clip: if the normal clip is 1 s and the mount clip 0.5 s, the scale is
            // doubled and the speed halved.
            if (unit.HasMount)
            {
                float length = AnimationLength(this.current_action.action.animation);
                animation = AnimationName.MOUNT_ANIMATION_NAME(this.current_action.action.animation);
                float length_n = AnimationLength(animation);
                //如果仅仅改变动作的时间，在战斗时，角色会有冲刺效果，因此改用缩放时间，保证跑步时间不变。
                animation_scale *= length / length_n;
            }

            // animation_count 1 plays the clip once; any other count loops it. replay true always
            // restarts it.
            this.PlayAnimation(animation, this.current_action.action.animation_count == 1f ? 0f : this.current_action.action.time, true, animation_scale);
            //--------------------------------------------------------
            //Action 的 飞行部分
            //--------------------------------------------------------
            if (action.offset != Vector3.zero
                && action.offset_e > action.offset_s)
            {
                //从自己当前位置开始起算坐标
                Vector3 start_pos = this.transform.position;

                // The XZ offset is rotated into the unit's facing; the Y part is used only as arc
                // height.
                Vector3 target_offset = this.transform.rotation * new Vector3(action.offset.x, 0, action.offset.z);
                //计算目标落体的坐标
                Vector3 end_pos = target_offset + this.transform.position;
                RaycastHit hit_temp;

                //因为可能会出现 穿墙的现象 ，所以根据y轴的flying 值，进行再次调整,如果有一定距离可以飞向墙的话 applyrate 指定飞行弧度
                if (action.offset.y > 0)
                {
                    Vector3 horizontal_end_pos =
                        new Vector3(end_pos.x, this.transform.position.y + action.offset.y, end_pos.z);
                    Vector3 raycast_start_pos = new Vector3(this.transform.position.x, horizontal_end_pos.y,
                                                            this.transform.position.z);
                    Vector3 dir = (horizontal_end_pos - raycast_start_pos).normalized;

                    if (Physics.Raycast(raycast_start_pos, dir, out hit_temp,
                                        new Vector3(action.offset.x, 0, action.offset.z).magnitude,
                                        ~Layers.LAYER_MASK_DYNAMIC))
                    {
                        //由于控制器需要射线，必须避开胶囊体，退一段距离来起算
                        end_pos = hit_temp.point - dir * unit.Controller.radius;
                    }
                }
                //进行地面采样，使落点落在地上
                if (Physics.Raycast(end_pos, Vector3.down, out hit_temp, 100f, ~Layers.LAYER_MASK_DYNAMIC))
                {
                    end_pos = hit_temp.point;
                }
                // The curve starts offset_s after now and lasts offset_e - offset_s: with 0.1 and
                // 0.4 it starts 0.1 s later and runs for 0.3 s.
                current_movehelper = new CurveHelper(Time.time + action.offset_s, action.offset_e - action.offset_s, start_pos, end_pos, action.offset.y);
            }

            // Visual effects are skipped only for other players' units when
            // ShowOtherPlayerVisualEffect is off; sound, shake and bullets still play.
            if (FightManager.ShowOtherPlayerVisualEffect || this.unit.uType != EUnitType.EPlayer || DomeSceneCore.Instance.LocalPlayerId == this.unit.iRealId)
            {
                for (int i = 0; i < action.vfx.Count; i++)
                {
                    // The host is the bound bone if known, Root for bindings containing "Clone",
                    // and the unit transform otherwise.
                    Transform host = transform;
                    if (this.bones.ContainsKey(action.vfx[i].binding))
                    {
                        host = this.bones[action.vfx[i].binding];
                    }
                    else if (action.vfx[i].binding.Contains("Clone"))
                    {
                        host = this.bones["Root"];
                    }
                    VisualManager.Instance.PlayVisualEffect(action_helper.skill_helper,
                        host, action.vfx[i], VisualType.EAction);
                }
            }
            VisualManager.Instance.PlayShockEffect(gameObject.transform.position, action.shock);
            VisualManager.Instance.PlaySoundEffect(gameObject, action.sfx);
            if (action.hide_bone != S._("无"))
            {
                VisualManager.Instance.PlayHideEffect(gameObject, action);
            }
            // Bullet aim: the enforced position snapped to terrain, otherwise the target's
            // position, otherwise a point max_attack_dis straight ahead.
            Vector3 target_pos = Vector3.zero;
            if (current_action.skill_helper.enforce_target_pos)
            {
                target_pos = current_action.skill_helper.target_pos;
                //修正y位置，保证不在地下，不会找不到碰撞点
                Utils.GetTerrainPos(ref target_pos);
            }
            else if (target != null && target.Transform)
            {
                target_pos = target.Transform.position;
            }
            else
            {
                target_pos = current_action.skill_helper.skill.max_attack_dis * this.transform.forward + this.transform.position;
            }
            for (int j = 0; j < action.bullet_suits.Count; j++)
            {
                for (int k = 0; k < action.bullet_suits[j].emiters.Count; k++)
                {
                    // Emitters with BaseOnTarget_Follow are skipped and not fired from this
                    // method.
                    if (action.bullet_suits[j].emiters[k].origin_rule == EmitOriginRule.BaseOnTarget_Follow)
                    {
                        continue;
                    }
                    BulletManager.Instance.TriggerEmiter(new EmiterHelper(action.bullet_suits[j].emiters[k], unit, action.bullet_suits[j].bullet, current_action), target, target_pos);
                }
            }

            //切换障碍物碰撞
            if (action.ignore_collision)
            {
                // LAYER_IGNORE_COLLISION stays in force until ResetLayer is called, from
                // ResetStatus or when no collision-ignoring shift remains.
                unit.BaseGameObject.layer = Layers.LAYER_IGNORE_COLLISION;//UnitCollider和Robot Layer
            }

            //状态初始化)
            this.current_status = ActorStatus.PlayAction;

            // Hook order is FightManager, then the attack queue, then this component's own
            // delegate.
            if (FightManager.Instance.OnPlayAction != null)
                FightManager.Instance.OnPlayAction(this.current_action, target);

            if (this.Entity.AttackQueue != null)
            {
                this.Entity.AttackQueue.OnPlayAction(this.current_action);
            }

            if (this.OnPlayAction != null)
                this.OnPlayAction(this.current_action, target);
            // UpdateAction ends the action once Time.time passes start_time plus action.time.
            this.current_action.start_time = Time.time;
        }

        /// <summary>
        /// Active shifts take priority over the action curve and return early, so the curve does
        /// not advance until every shift has been removed.
        /// </summary>
        public void UpdateMove()
        {
            if (this.shift_implements.Count > 0)
            {
                bool moved = false;
                for (int i = 0; i < this.shift_implements.Count; i++)
                {
                    if (this.shift_implements[i].doUpdate(Time.deltaTime))
                    {
                        moved = true;
                    }
                }
                // Finished shifts are only removed on frames where at least one doUpdate returned
                // true; the layer is restored once no remaining shift ignores collision.
                if (moved)
                {
                    this.shift_implements.RemoveAll((item) => { return item.isDone; });
                    if (!this.shift_implements.Exists((item) => { return item.shift.ignore_collision; }))
                    {
                        //障碍物体层变回原来样子
                        ResetLayer();
                    }
                }
                return;
            }

            if (current_movehelper == null)
                return;

            // The controller is not moved while the unit's object is inactive, but the curve is
            // still checked for completion below.
            if (unit.BaseGameObject && unit.BaseGameObject.activeSelf)
                unit.Controller.Move(current_movehelper.Velocity);

            // A finished curve fires the OnShiftEnd hooks only during PlayHit, then is dropped.
            if (current_movehelper.IsDone)
            {
                if (current_status == ActorStatus.PlayHit)
                {
                    if (OnShiftEnd != null)
                    {
                        OnShiftEnd(unit);
                    }
                    if (FightManager.Instance.OnShiftEnd != null)
                    {
                        FightManager.Instance.OnShiftEnd(unit);
                    }
                }
                current_movehelper = null;
            }
        }

        /// <summary>
        /// action 状态组件判断
        /// </summary>
        /// <param name="dir">射线方向</param>
        /// <returns>是否是冲锋攻击</returns>
        public int GetCombatActionState(ref Vector3 dir)
        {
            if (this.combatAction == null)
            {
                return 0;
            }
            else if (this.combatAction is AgileCombatAction)
            {
                if (combatAction.canRot)
                {
                    if (combatAction.canMove)
                        return 0;
                    else
                        return 1;// CombatAction, 可转身不可以 Action滑动
                }
                else
                {
                    if (combatAction.canMove)
                    {
                        dir = this.combatAction.currForward;
                        return 2;// CombatAction, 不可转身可跑动 Action普通
                    }
                    else
                        return 0;
                }
            }
            return 0;
        }

        public void UpdateAction()
        {
            //连技，实际动作Action时间间隔判断
            if (this.current_action != null)
            {
                // The action is still running while the elapsed time is at most action.time; the
                // first frame beyond it moves on.
                float delta_time = Time.time - this.current_action.start_time;

                //判断当前动作是否完毕
                if (delta_time <= this.current_action.action.time)
                {
                    //跳出继续当前动作
                    return;
                }
                else
                {
                    this.current_action = null;
                }
            }
            if (current_action == null)
            {
                if (this.current_skill_helper != null)
                {
                    //获取下个动作
                    ActionHelper next_ap = this.current_skill_helper.NextAction;

                    // The end hooks fire once per finished action, with the next action or null.
                    if (FightManager.Instance.OnPlayActionEnd != null)
                        FightManager.Instance.OnPlayActionEnd(this.current_skill_helper.current_action_pointer, next_ap);
                    if (this.OnPlayActionEnd != null)
                        this.OnPlayActionEnd(this.current_skill_helper.current_action_pointer, next_ap);
                    if (next_ap != null)
                    {
                        //直接推进
                        if (next_ap.action.triger_mode == ActionTriggerMode.Direct)
                        {
                            // Chaining starts by finishing the previous combat action.
                            if (combatAction != null)
                            {
                                this.unit.FinishAction(combatAction);
                                combatAction = null;
                            }

                            // Before a skippable next action, the attack queue decides. If it
                            // reports nothing (-1), it is cleared and the skippable action plays.
                            // For 0 the helper is cached and the queued attack runs. For 1 the
                            // helper steps past that action and the queued attack runs.
                            if (next_ap.action.can_skip)
                            {
                                if (!CheckAttackQueue(current_skill_helper.skill_id, true))
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // Non-skippable next actions get a new combat action: an agile one
                                // if it can move, a plain one otherwise.
                                if (next_ap.action.can_move)
                                {
                                    // CombatAction, 创建AgileCombatAction，可转身可跑动 Action滑动
                                    combatAction = new AgileCombatAction(this.unit, this.current_skill_helper);
                                }
                                else
                                {
                                    // CombatAction, short time, 创建CombatAction, 不可转身不可跑动 Action直线
                                    combatAction = new CombatAction(this.unit, this.current_skill_helper);
                                }

                                combatAction.canMove = next_ap.action.can_move;
                                combatAction.canRot = next_ap.action.can_rot;
                                // 根据帧数添加攻击行为至攻击列表
                                uint beginFrame = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
                                // The frame window is ceil(time * 10) frames long: a 0.35 s action
                                // reserves 4 frames starting at the current frame.
                                uint endFrame = (uint)(DomeSceneCore.Instance.iCurrSelfFrameNumber + Mathf.CeilToInt(next_ap.action.time * 10f));
                                unit.AttachAction(combatAction, beginFrame, endFrame);
                            }

                            this.current_skill_helper.SwitchToNextAction();
                            // Chained actions carry the attack id of the last played combat
                            // action.
                            this.current_skill_helper.current_action_pointer.iAttackNumber = this.last_attack_id;
                            //连技速度
                            this.PlayAction(this.current_skill_helper.current_action_pointer);
                        }
                        //其他的类型比如，trigged, direct_qte ,trigged_qte 等待后续的动作
                        else
                        {
                            // For actions that wait for input: 0 caches and drops the helper, then
                            // runs the queued attack; 1 caches the helper but keeps it current,
                            // then runs it; -1 caches, drops and resets to idle.
                            int flag = unit.AttackQueue.ExistNextAttack(current_skill_helper.skill_id);
                            switch (flag)
                            {
                                case 0:
                                    if (combatAction != null)
                                    {
                                        unit.FinishAction(combatAction);
                                        combatAction = null;
                                    }
                                    this.cached_skill_helper.Add(this.current_skill_helper);
                                    this.current_skill_helper = null;
                                    unit.AttackQueue.DoNextAttack();
                                    break;
                                case 1:
                                    if (combatAction != null)
                                    {
                                        unit.FinishAction(combatAction);
                                        combatAction = null;
                                    }
                                    this.cached_skill_helper.Add(this.current_skill_helper);
                                    unit.AttackQueue.DoNextAttack();
                                    break;
                                case -1:
                                    this.cached_skill_helper.Add(this.current_skill_helper);
                                    this.current_skill_helper = null;
                                    this.ResetStatus();
                                    break;
                            }
                        }
                    }
                    //无动作可以做，恢复idle
                    else
                    {
                        if (combatAction != null)
                        {
                            unit.FinishAction(combatAction);
                            combatAction = null;
                        }
                        // At the end of the skill a queued attack takes over through
                        // CheckAttackQueue; with nothing queued the helper is removed from the
                        // cache and the unit goes idle.
                        if (!CheckAttackQueue(current_skill_helper.skill_id))
                        {
                            return;
                        }
                        this.cached_skill_helper.Remove(this.current_skill_helper);
                        this.current_skill_helper = null;
                        this.ResetStatus();
                    }
                }
                else
                {
                    this.ResetStatus();
                }
            }
        }

        /// <summary>
        /// 检测下一连击 是否存在符合条件的技能
        /// </summary>
        /// <param name="skill_id"></param>
        /// <param name="skip_action"></param>
        /// <returns>true. 不存在，已清空攻击队列</returns>
        /// <returns>false. 存在，继续执行或切换</returns>
        private bool CheckAttackQueue(int skill_id, bool skip_action = false)
        {
            // Case 0 caches and drops the current helper before running the queued attack. Case 1
            // keeps the helper and, with skip_action, first steps past its next action. Any other
            // value clears the queue.
            int flag = unit.AttackQueue.ExistNextAttack(skill_id);
            switch (flag)
            {
                case 0:
                    // 缓存以便后还可以接上
                    this.cached_skill_helper.Add(this.current_skill_helper);
                    this.current_skill_helper = null;
                    unit.AttackQueue.DoNextAttack();
                    return false;
                case 1:
                    if (skip_action) current_skill_helper.SwitchToNextAction();
                    unit.AttackQueue.DoNextAttack();
                    return false;
                case -1:
                default:
                    unit.AttackQueue.Clear();
                    return true;
            }
        }

        /// <summary>
        /// Re-reads the current _RimColor of every rim-light material, adding any not yet known.
        /// Called during the 0.2 s flash it would record the flash color as the restore color.
        /// </summary>
        public void ResetRimColor()
        {
            SkinnedMeshRenderer[] skinnedMesh = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer item in skinnedMesh)
            {
                foreach (var mat in item.materials)
                {
                    if (mat.shader.name.ToLower().Contains("rimlight"))
                    {
                        if (rimLightMaterial.ContainsKey(mat))
                        {
                            rimLightMaterial[mat] = mat.GetColor("_RimColor");
                        }
                        else
                        {
                            rimLightMaterial.Add(mat, mat.GetColor("_RimColor"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends every running activity: it finishes combat and shock affairs, clears the attack
        /// queue, plays idle if the unit was not Free, and restores the layer. is_dying is cleared,
        /// so a death still pending at this point will not be replayed.
        /// </summary>
        public void ResetStatus()
        {
            this.is_dying = false;

            if (this.combatAction != null)
            {
                unit.FinishAction(combatAction);
                this.combatAction = null;
            }

            if (this.shockAffair != null)
            {
                unit.FinishAffair(shockAffair);
                this.shockAffair = null;
            }

            if (Entity.AttackQueue != null)
                Entity.AttackQueue.Clear();

            if (this.current_status != ActorStatus.Free)
            {
                this.PlayIdle(false, 1.0f);
                this.current_status = ActorStatus.Free;
            }

            ResetLayer();
        }

        /// <summary>
        /// Flashes rim color, plays the unit's own hit bundle, then the hit's effect, sound and
        /// shake. A null hit only gets the flash and the unit bundle.
        /// </summary>
        public void PlayHitVisualEffect(Hit hit)
        {
            for (int i = 0; i < this.materials.Count; i++)
            {
                //材质饱和度变白
                this.materials[i].SetColor("_RimColor", this.flash_color);
            }
            // Updated restores the saved rim colors 0.2 s after this time; a new hit restarts the
            // timer.
            this.flash_time = Time.time;
            if (unit.iHitVisual != null)
            {
                VisualManager.Instance.PlayEffectBundle(this.transform, bones, unit.iHitVisual, VisualType.EHit, unit.RealScale);
            }
            if (hit == null)
                return;
            //播放显示效果
            if (hit.visual_effect.asset != null &&
                hit.visual_effect.asset != null && hit.visual_effect.asset.Length > 0)
            {
                Transform host = transform;
                // Host order: no binding means the unit transform, then a known bone, then the
                // unit for clone bindings, then two spine bones, and finally the unit transform.
                if (hit.visual_effect.binding == S._("无") || hit.visual_effect.binding == S._("不绑定"))
                    host = transform;
                else if (bones.ContainsKey(hit.visual_effect.binding))
                    host = bones[hit.visual_effect.binding];
                else if (hit.visual_effect.binding.Contains("(Clone)"))
                {
                    host = transform;
                }
                else if (bones.ContainsKey("Bip001 Spine1"))
                    host = bones["Bip001 Spine1"];
                else if (bones.ContainsKey("Bip001 Spine"))
                    host = bones["Bip001 Spine"];
                //播放效果
                VisualManager.Instance.PlayVisualEffect(null,
                    host, hit.visual_effect, VisualType.EHit, unit.Controller.radius * 2);
            }
            //播放声音
            VisualManager.Instance.PlaySoundEffect(gameObject, hit.sound_effect);
            //播放震屏效果
            VisualManager.Instance.PlayShockEffect(gameObject.transform.position, hit.shock_effect);
        }

        /// <summary>
        /// Applies a hit that pushes the unit toward dst_pos. It runs shifts and a reaction clip,
        /// and returns current_movehelper, not the hit helper. Dead units return null.
        /// </summary>
        public CurveHelper PlayShift(Hit source_hit, Vector3 hit_pos, Vector3 dst_pos, DomeUnitCore attacker)
        {
            if (current_status == ActorStatus.PlayDeath)
            {
                return null;
            }

            PlayHitVisualEffect(source_hit);

            HitHelper last_hit_helper = null;
            if (current_status == ActorStatus.PlayHit && current_hithelper != null)
            {
                last_hit_helper = current_hithelper;
            }


            HitHelper hit_helper = new HitHelper(source_hit, Time.time);
            hit_helper.unit = unit;


            // During an action the unit keeps its facing; otherwise it turns along hit_pos to
            // dst_pos.
            if (current_status != ActorStatus.PlayAction)
            {
                unit.TurnToDir(dst_pos - hit_pos);
            }

            Hit hit = source_hit;
            float total_anim_time = 0.0f;

            // Towers, safe zones, statues and inactive units get effects and hooks but no
            // displacement or reaction clip.
            if (unit.uType != EUnitType.ETower && unit.uType != EUnitType.ESafeZone && unit.uType != EUnitType.EStatue && unit.BaseGameObject && unit.BaseGameObject.activeSelf)
            {
                for (int i = 0; i < hit.shifts.Count; i++)
                {
                    // The reaction lasts as long as the longest shift, plus recovery clip lengths
                    // added below.
                    total_anim_time = Mathf.Max(total_anim_time, hit.shifts[i].time);

                    //切换障碍物碰撞
                    if (hit.shifts[i].ignore_collision)
                    {
                        unit.BaseGameObject.layer = Layers.LAYER_IGNORE_COLLISION;
                    }
                    // dst_pos is handed to each shift as its destination.
                    ShiftImplement se = hit.shifts[i].CreateImplemention(unit, attacker, dst_pos);
                    se.start();
                    this.shift_implements.Add(se);
                }



                if (source_hit.anim != HitAnim.None)
                {
                    switch (hit.anim)
                    {
                        case HitAnim.Fly:
                            // Fly adds the fall and get-up clip lengths: with a 0.5 s shift, 0.8 s
                            // and 1.0 s clips the total is 2.3 s, giving an affair of 23 frames.
                            this.PlayAnimation("fukong", 0f, true, hit.anim_scale);
                            if (this.animation_states.ContainsKey("daodi"))
                            {
                                total_anim_time += this.animation_states["daodi"].clip.length;
                            }
                            if (this.animation_states.ContainsKey("qishen"))
                            {
                                total_anim_time += this.animation_states["qishen"].clip.length;
                            }
                            this.current_hithelper = hit_helper;
                            this.current_action = null;
                            this.current_status = ActorStatus.PlayHit;
                            break;
                        case HitAnim.Stiff:
                            // Falls back to shouji1 when shouji2 is missing; the "_hui" clip
                            // length is looked up from whichever of them became current.
                            if (!this.PlayAnimation("shouji2", 0f, true, hit.anim_scale))
                            {
                                this.PlayAnimation("shouji1", 0f, true, hit.anim_scale);
                            }
                            String hui_action = this.current_animation + "_hui";
                            if (this.animation_states.ContainsKey(hui_action))
                            {
                                total_anim_time += this.animation_states[hui_action].clip.length;
                            }
                            this.current_hithelper = hit_helper;
                            this.current_action = null;
                            this.current_status = ActorStatus.PlayHit;
                            break;
                    }

                    // A reaction cancels queued attacks and replaces any running shock affair with
                    // one sized to the reaction.
                    Entity.AttackQueue.Clear();
                    if (this.shockAffair != null)
                        unit.FinishAffair(this.shockAffair);
                    shockAffair = new ShockAffair();
                    uint beginFrame = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
                    uint endFrame = beginFrame + (uint)Mathf.CeilToInt(total_anim_time * 10f);
                    unit.AttachAffair(this.shockAffair, beginFrame, endFrame);
                }

            }

            if (FightManager.Instance.OnPlayHit != null)
                FightManager.Instance.OnPlayHit(hit_helper);
            if (OnPlayHit != null)
                this.OnPlayHit(hit_helper);
            return current_movehelper;
        }

        /// <summary>
        /// Builds the hit record and returns it even when no shifts or reaction run. Dead units
        /// return null. Shifts and reaction clips only happen when triger_shifts is true and the
        /// unit is not a tower, mechanism, safe zone or statue.
        /// </summary>
        public HitHelper PlayHit(Hit hit, DomeUnitCore attacker, int attack_number, int bullet_index, Bullet bullet,
                                 Emiter emiter, bool triger_shifts = false)
        {
            if (current_status == ActorStatus.PlayDeath)
            {
                return null;
            }

            PlayHitVisualEffect(hit);

            HitHelper hit_helper = new HitHelper(hit, Time.time);
            hit_helper.unit = unit;
            hit_helper.attacker = attacker;
            hit_helper.attack_number = attack_number;
            hit_helper.bullet = bullet;
            hit_helper.emiter = emiter;
            hit_helper.bullet_index = bullet_index;

            if (triger_shifts && unit.uType != EUnitType.ETower && unit.uType != EUnitType.EMechansiam &&
                unit.uType != EUnitType.ESafeZone && unit.uType != EUnitType.EStatue)
            {
                HitHelper last_hit_helper = null;
                if (current_status == ActorStatus.PlayHit && current_hithelper != null)
                {
                    last_hit_helper = current_hithelper;
                }

                // Horizontal direction to the attacker; without one, Vector3.one is used as the
                // facing direction.
                Vector3 direction = Vector3.one;
                if (attacker)
                {
                    direction = new Vector3(attacker.Transform.position.x - this.transform.position.x, 0,
                                            attacker.Transform.position.z - this.transform.position.z);
                }

                //朝向处理状态，高级命中 判断空中命中 SOP上是互斥的但是高级优先级更高（待定）
                switch (current_status)
                {
                    case ActorStatus.Free:
                        unit.TurnToDir(direction);
                        break;
                    case ActorStatus.PlayAction:
                        break;
                    case ActorStatus.PlayDeath:
                        return null;
                    case ActorStatus.PlayHit:
                        // A hit on a unit that is already airborne from an earlier reaction is
                        // turned into Fly on a copy of the Hit, so the shared Hit data is not
                        // changed.
                        if (last_hit_helper != null && !unit.Controller.isGrounded && this.shift_implements.Count > 0)
                        {
                            //先放空中击打动作，落地会播放打击起身的action
                            hit_helper.hit = new Hit(hit_helper.hit);
                            hit_helper.hit.anim = HitAnim.Fly;
                        }
                        else
                        {
                            //在地面上才转身
                            unit.TurnToDir(direction);
                        }
                        break;
                }

                hit_helper.triger_shift = true;
                // shift_start and shift_end record where the displacement begins and where the
                // last shift targets.
                hit_helper.shift_start = this.transform.position;
                float total_anim_time = 0.0f;
                for (int i = 0; i < hit.shifts.Count; i++)
                {
                    total_anim_time = Mathf.Max(total_anim_time, hit.shifts[i].time);

                    //切换障碍物碰撞
                    if (hit.shifts[i].ignore_collision)
                    {
                        unit.BaseGameObject.layer = Layers.LAYER_IGNORE_COLLISION;
                    }

                    ShiftImplement se = hit.shifts[i].CreateImplemention(unit, hit_helper.attacker);
                    se.start();
                    hit_helper.shift_end = se.target;
                    this.shift_implements.Add(se);
                }
                // The gate reads the original hit's anim, so a hit with None plays no reaction
                // even if the copy above was switched to Fly.
                if (hit.anim != HitAnim.None)
                {
                    switch (hit_helper.hit.anim)
                    {
                        case HitAnim.Fly:
                            this.PlayAnimation("fukong", 0f, true, hit_helper.hit.anim_scale);
                            if (this.animation_states.ContainsKey("daodi"))
                            {
                                total_anim_time += this.animation_states["daodi"].clip.length;
                            }
                            if (this.animation_states.ContainsKey("qishen"))
                            {
                                total_anim_time += this.animation_states["qishen"].clip.length;
                            }
                            this.current_hithelper = hit_helper;
                            this.current_action = null;
                            this.current_status = ActorStatus.PlayHit;
                            break;
                        case HitAnim.Stiff:
                            if (!this.PlayAnimation("shouji2", 0f, true, hit_helper.hit.anim_scale))
                            {
                                this.PlayAnimation("shouji1", 0f, true, hit_helper.hit.anim_scale);
                            }
                            String hui_action = this.current_animation + "_hui";
                            if (this.animation_states.ContainsKey(hui_action))
                            {
                                total_anim_time += this.animation_states[hui_action].clip.length;
                            }

                            this.current_hithelper = hit_helper;
                            this.current_action = null;
                            this.current_status = ActorStatus.PlayHit;
                            break;
                    }

                    unit.AttackQueue.Clear();
                    if (this.shockAffair != null)
                        unit.FinishAffair(this.shockAffair);
                    shockAffair = new ShockAffair();
                    uint beginFrame = (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber;
                    uint endFrame = beginFrame + (uint)Mathf.CeilToInt(total_anim_time * 10f);
                    unit.AttachAffair(this.shockAffair, beginFrame, endFrame);
                }
            }

            if (FightManager.Instance.OnPlayHit != null)
                FightManager.Instance.OnPlayHit(hit_helper);
            if (OnPlayHit != null)
                this.OnPlayHit(hit_helper);

            return hit_helper;
        }

        /// <summary>
        /// Moves the hit reaction along its clips each frame and calls ResetStatus or
        /// PlayDieAnimation when it ends. Clips only change after all shifts have been removed,
        /// except for the airborne fall and landing handled below.
        /// </summary>
        public void UpdateHit()
        {
            //播放完毕转入下一阶段
            if (current_hithelper == null || !this.animation)
            {
                return;
            }
            switch (current_hithelper.hit.anim)
            {
                case HitAnim.Fly:
                    if (shift_implements.Count < 1)
                    {
                        switch (current_animation)
                        {
                            // Fly sequence after the shifts: fukong, then daodi, then qishen, each
                            // starting when the previous clip stops; xialuo switches to daodi at
                            // once.
                            case "fukong":
                                if (!animation.isPlaying)
                                    PlayAnimation("daodi");
                                break;
                            case "daodi":
                                if (!animation.isPlaying)
                                {
                                    // A dying unit holds the fall pose instead of getting up.
                                    if (is_dying)
                                    {
                                        PlayDieAnimation(false);
                                        return;
                                    }
                                    else
                                        PlayAnimation("qishen");
                                }
                                break;
                            case "xialuo":
                                PlayAnimation("daodi");
                                break;
                            case "qishen":
                                if (!animation.isPlaying)
                                {
                                    ResetStatus();
                                }
                                // Returns even while qishen is still playing, so the reset happens
                                // on a later frame.
                                return;
                            default:
                                if (is_dying)
                                {
                                    PlayDieAnimation(false);
                                    return;
                                }
                                ResetStatus();
                                return;
                        }
                    }
                    else if (this.unit.Controller.isGrounded)
                    {
                        // Landing while a shift is still running switches to daodi; with replay
                        // false it is not restarted on every frame.
                        this.PlayAnimation("daodi");
                    }
                    else if (!this.animation.isPlaying)
                    {
                        switch (current_animation)
                        {
                            case "daodi":
                                break;
                            case "fukong":
                                // A finished fukong in mid-air becomes a looping xialuo until the
                                // unit lands.
                                this.PlayAnimation("xialuo", -1.0f);
                                break;
                        }
                    }
                    break;
                case HitAnim.Stiff:
                    if (shift_implements.Count < 1)
                    {
                        // Stiff: once shouji stops, the "_hui" variant plays if it exists, and
                        // when that also stops the unit resets. A dying unit plays its death clip
                        // instead.
                        if (current_animation.Contains("shouji"))
                        {
                            if (!animation.isPlaying)
                            {
                                if (is_dying)
                                {
                                    PlayDieAnimation();
                                    return;
                                }
                                if (!current_animation.Contains("hui"))
                                {
                                    if (!PlayAnimation(current_animation + "_hui")) ResetStatus();
                                }
                                else
                                {
                                    ResetStatus();
                                }
                            }
                        }
                        else
                        {
                            if (is_dying)
                            {
                                PlayDieAnimation();
                                return;
                            }
                            ResetStatus();
                        }
                    }
                    break;
                case HitAnim.None:
                    // With no reaction clip, the reaction ends as soon as every shift is done.
                    if (shift_implements.Count < 1)
                    {
                        if (is_dying)
                        {
                            PlayDieAnimation();
                            return;
                        }
                        ResetStatus();
                    }
                    break;
            }
        }

        public void UpdateDie(DomeSceneCore scene)
        {
            // Waits until the death clip has stopped. Player units are kept; other units start
            // hiding once, and are removed at once if Hide returns false.
            if (animation == null || !animation.isPlaying)
            {
                if (unit.uType == EUnitType.EPlayer) return;
                if (!beginHide)
                {
                    if (Entity is DomeUnitCore && unit.Hide(true, 0.0f, 1))
                    {
                        beginHide = true;
                    }
                    else
                    {
                        DomeSceneCore.Instance.RemoveUnit(Entity.iRealId);
                    }
                }
            }
        }

        public void Updated(DomeSceneCore scene)
        {
            // Nothing runs, not even the flash restore, until the unit has a controller.
            if (!unit.Controller) return;

            // Freeze countdown: values 1 and 2 count up and 3 stops the animation every frame
            // until PlayAnimation sets 0.
            switch (is_anim_freezing)
            {
                case 0:

                    break;
                case 3:
                    this.animation.Stop();
                    break;
                default:
                    is_anim_freezing++;
                    break;
            }

            // Restores every saved rim color 0.2 s after the last flash.
            if (flash_time != -1.0f && Time.time - flash_time > 0.2f)
            {
                foreach (var item in rimLightMaterial)
                    item.Key.SetColor("_RimColor", item.Value);
                flash_time = -1.0f;
            }

            // Movement runs every frame before the status update, so shifts and curves continue
            // during hits and death.
            this.UpdateMove();

            switch (current_status)
            {
                case ActorStatus.PlayAction:
                    this.UpdateAction();
                    // Gravity is skipped when there is no action or the action arcs vertically,
                    // since the curve already sets the height.
                    if (!this.current_action || this.current_action.action == null || this.current_action.action.offset.y != 0.0f)
                        return;
                    break;
                case ActorStatus.PlayHit:
                    this.UpdateHit();
                    return;
                case ActorStatus.PlayDeath:
                    this.UpdateDie(scene);
                    return;
                case ActorStatus.PlaySpecifiedAnimation:
                    this.UpdateSpecifiedAnimation();
                    return;
                // Free units only update the shadow; gravity below applies only during a
                // PlayAction without a vertical offset.
                default:
                    ModifyShadow();
                    return;
            }

            if (unit.uType != EUnitType.ETower && unit.uType != EUnitType.ESafeZone && unit.uType != EUnitType.EStatue && unit.BaseGameObject && unit.BaseGameObject.activeSelf
                && !unit.Controller.isGrounded)
            {
                // Speed grows by 98 units per second squared: after 0.1 s airborne it is -9.8, so
                // a 0.1 s frame moves the unit down 0.98.
                this.gravity_volecity += gravity * Time.deltaTime;
                unit.Controller.Move(this.gravity_volecity * Time.deltaTime);
                ModifyShadow();
            }
            else
                gravity_volecity = Vector3.zero;
        }

        /// <summary>
        /// When the clip stops, the end delegate fires once and is cleared, then ResetStatus
        /// returns the unit to idle.
        /// </summary>
        public void UpdateSpecifiedAnimation()
        {
            if (animation != null && !animation.isPlaying)
            {
                if (OnPlaySpecifiedAnimationEnd != null)
                {
                    OnPlaySpecifiedAnimationEnd();
                    OnPlaySpecifiedAnimationEnd = null;
                }
                ResetStatus();
            }
        }

        // 根据世界对象类型刷新阴影位置 放到DomeUnitCore也可以。
        public void ModifyShadow()
        {
            if (null == shadow || null == shadowRender)
                return;

            // 阴影透明的过程中会刷新，导致一直透明
            if (Entity.RoleTransparent != null && Entity.RoleTransparent.Status != (int)RoleTransparentComponent.StateType.Disable)
                return;

            // On the ground, or while the shadow is inactive, the shadow goes back to its base
            // offset and full alpha.
            if (unit.Controller.isGrounded || !shadow.activeSelf)
            {
                shadow.transform.localPosition = new Vector3(0f, 0.056f, 0f);
                Color color = shadowRender.material.GetColor("_TintColor");
                color.a = SHADOW_ALPHA;
                shadowRender.material.SetColor("_TintColor", color);
            }
            else
            {
                float height = 0;
                ray = new Ray(transform.position, -Vector3.up);
                RaycastHit hit;
                // height is the ground's Y minus the unit's Y, so it is negative when the ground
                // is below and the shadow is moved down to it.
                if (Physics.Raycast(ray, out hit))
                {
                    height = hit.point.y - transform.position.y;
                }

                shadow.transform.localPosition = new Vector3(0f, 0.056f + height, 0f);
                Color color = shadowRender.material.GetColor("_TintColor");
                // Alpha fades by a fifth per unit of height: 1 unit up gives 0.35, and from 2.75
                // units up it clamps to 0.
                color.a = SHADOW_ALPHA - Mathf.Abs(height) / 5;
                color.a = Mathf.Clamp(color.a, 0, SHADOW_ALPHA);
                shadowRender.material.SetColor("_TintColor", color);
            }
        }

        #endregion

    }
}

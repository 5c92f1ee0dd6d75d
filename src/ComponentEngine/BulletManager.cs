/*
 * Keeps queued emitters and live bullets in two linked lists and advances both on each LateUpdate.
 * TriggerEmiter fixes an emitter's base transform, start pose and aim point, then queues it.
 * UpdateEmiters waits out the emitter's delay and calls the private EmitBullet, which builds one
 * bullet at a time from the emitter's spread or random offset and appends it to the bullet list.
 * UpdateBullets moves each bullet, tests it against FightManager's actors while its valid time
 * lasts, then keeps its GameObject until the longest effect time ends and destroys it. The public
 * EmitBullet adds a single bullet directly, without the emitter queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ComponentEngine;

///////////////////////////////////////////////////////////////////////////////
namespace ComponentEngine
{
	public class BulletManager
	{
		/// <summary>
		/// Emitters that still have bullets to fire; UpdateEmiters removes each one once
		/// leave_bullet_count drops below 1, and InterruptEmiter can remove them earlier.
		/// </summary>
		LinkedList<EmiterHelper>   emit_list;
		/// <summary>
		/// Bullets in creation order, including expired ones whose effects are still playing;
		/// UpdateBullets removes a node only when it also destroys the entity.
		/// </summary>
		LinkedList<BulletHelper>   bullet_list;
		/// <summary>
		/// Every constructor call overwrites this, so Instance returns the most recently built
		/// manager, or null before any is built.
		/// </summary>
		static BulletManager       instance = null;
		
///////////////////////////////////////////////////////////////////////////////
		public BulletManager()
		{
			instance = this;

			this.emit_list = new LinkedList<EmiterHelper>();
			this.bullet_list = new LinkedList<BulletHelper>();
		}
		
		static public BulletManager Instance
		{
			get { return BulletManager.instance; }
		}
		
		/// <summary>
		/// Drops the list entries only; this method does not destroy any bullet GameObject.
		/// </summary>
		public void Free()
		{
			emit_list.Clear();
			bullet_list.Clear();
		}

		/// <summary>
		/// Removes the queued emitters of this unit whose action carries the given attack number,
		/// so their remaining bullets are never fired; bullets already in flight are not touched,
		/// and emitters with no action helper are kept.
		/// </summary>
		public void InterruptEmiter(DomeUnitCore unit, int attack_number)
		{
			LinkedListNode<EmiterHelper> node = emit_list.First;
			while (node != null)
			{
				ActionHelper action_helper = node.Value.action_helper;
				if (action_helper != null && node.Value.master == unit && action_helper.iAttackNumber == attack_number)
				{
					// Step to the next node before Remove, because a removed LinkedListNode has a
					// null Next and the loop would end early.
					LinkedListNode<EmiterHelper> remove_node = node;
					node = node.Next;
					emit_list.Remove(remove_node);
				}
				else
					node = node.Next;
			}
		}

		/// <summary>
		/// Fills in the emitter's timing and placement, queues it and returns the same object. For
		/// the two BaseOnSelf rules the base node is the master; otherwise it is the target when
		/// one is given, and with no target base_node keeps whatever value it already had.
		/// </summary>
		public EmiterHelper TriggerEmiter(EmiterHelper emiter_helper, DomeUnitCore target = null, Vector3 target_pos = new Vector3())
		{
			// UpdateEmiters waits emiter.emit_time seconds counted from this moment before the
			// first bullet.
			emiter_helper.born_time = Time.time;
			if (emiter_helper.emiter.origin_rule == EmitOriginRule.BaseOnSelf_Follow || emiter_helper.emiter.origin_rule == EmitOriginRule.BaseOnSelf_Static)
				emiter_helper.base_node = emiter_helper.master.Transform;
			else if (target != null)
				emiter_helper.base_node = target.Transform;

			// Provisional aim point; the bone lookup or the ground raycast below may replace it.
			emiter_helper.target_pos = target_pos;
            if (emiter_helper.base_node)
            {
                emiter_helper.init_base_pos = emiter_helper.base_node.position;
                emiter_helper.init_base_rot = emiter_helper.base_node.rotation;
                // Towers and statues do not use the node's own facing: their start rotation looks
                // from the master's current position toward target_pos.
                if (emiter_helper.master.uType == EUnitType.ETower || emiter_helper.master.uType == EUnitType.EStatue)
                    emiter_helper.init_base_rot = Quaternion.LookRotation(target_pos - emiter_helper.master.Position.CurrPosition);
            }
            else
            {
                /// 抛出位置不依赖某个特定点，而是直接抛向目标点
                emiter_helper.init_base_pos = target_pos;
                // With no base node, bullet offsets are measured from the aim point itself with no
                // rotation.
                emiter_helper.init_base_rot = Quaternion.identity;
            }
			// leave_bullet_count counts down in the private EmitBullet. next_angle starts at minus
			// half the fan in radians, for example fan_angle 60 gives -0.5236 (-30 degrees).
			emiter_helper.leave_bullet_count = emiter_helper.emiter.emit_count;
			emiter_helper.next_angle = -emiter_helper.emiter.fan_angle * 0.5f * Mathf.Deg2Rad;

			//
			// 查找抛出子弹的目标可碰撞点
			//
			if (target && target.Action)
			{
				// Aims at a spine bone when the target's action exposes one, checking Spine1
				// before Spine, and falls back to the root transform; target_pos then takes that
				// point's position.
				if (target.Action.Bones.ContainsKey("Bip001 Spine1"))
					emiter_helper.target = target.Action.Bones["Bip001 Spine1"];
				else if (target.Action.Bones.ContainsKey("Bip001 Spine"))
					emiter_helper.target = target.Action.Bones["Bip001 Spine"];
				else
					emiter_helper.target = target.Transform;

				emiter_helper.target_pos = emiter_helper.target.position;
			}
			else
			{
                //
                // 对目标点进行高有效位修正
                //
                RaycastHit hit;
                bool is_hit;
                // Starts the ray at path height above the higher of the aim point and the master,
                // then casts down up to 100 units, skipping dynamic layers, so the aim point lands
                // on the surface below. Example: height 2, target y 0, master y 5 gives a ray from
                // y 7.
                float new_y = Mathf.Max(
                    emiter_helper.bullet.path.height + target_pos.y,
                    emiter_helper.bullet.path.height + emiter_helper.master.Transform.position.y);
                /// 以新的有效位为原点往下发射一条线来检测有效地面位置，对重载有效
                is_hit = Physics.Raycast(
                    new Vector3(target_pos.x, new_y, target_pos.z),
                    Vector3.down, out hit, 100.0f, ~Layers.LAYER_MASK_DYNAMIC);
                // If nothing is hit, target_pos keeps the position passed in.
                if (is_hit)
                    emiter_helper.target_pos = hit.point;
			}

			// Nothing fires here; the first bullets come from the next UpdateEmiters run.
			emit_list.AddLast(emiter_helper);

			return emiter_helper;
		}
		
		/// <summary>
		/// Fires a single bullet outside the emitter queue, from the found emitter on the master's
		/// current action; a curved one ends at the skill's reach along dir. If no emitter in the
		/// skill has this base id, bullet is null and BulletHelper receives null.
		/// </summary>
		public void EmitBullet(DomeUnitCore master, Skill skill, short sEmiterBaseId, short sBulletIndex, Vector3 pos, Vector3 dir)
		{
			// A null skill fires nothing.
			if (null == skill)
				return;
			
			//
			// 创建子弹的助手
			//
			BulletHelper helper;
			{
				Bullet bullet;
				// master and master.Action must be non-null here, since current_action is read
				// from them.
				Emiter emiter = FindEmiterFromSkill(skill, sEmiterBaseId, out bullet);
				helper = new BulletHelper(bullet, sBulletIndex, new EmiterHelper(emiter, master, bullet, master.Action.current_action));

				// With a detection interval, leave_count counts detection passes; otherwise it
				// counts hits, and UpdateBulletCollision ends the bullet when that runs out.
				if (helper.bullet.collision.detecte_interval > 0f)
					helper.leave_count = helper.bullet.collision.max_detecte_count;
				else
					helper.leave_count = helper.bullet.collision.max_collide_count;
			}

            //
            // 创建子弹实体
            //
            helper.entity = new GameObject();
            helper.entity.transform.position = pos;
            helper.entity.transform.rotation = Quaternion.LookRotation(dir);
            // The end point lies at the skill's max_attack_dis along dir; normalizing makes the
            // length of dir irrelevant. Example: pos (0,0,0), dir (0,0,5), reach 10 gives
            // (0,0,10).
            helper.target_pos = pos + dir.normalized * skill.max_attack_dis;

			//
			// 子弹的声音和视觉特效现在对子弹实体进行激活
			// 
			VisualManager.Instance.PlaySoundEffect(helper.entity, helper.bullet.sound);
            // The warning effect plays only while the scene has warnings switched on.
            if (DomeSceneCore.Instance.IsShowWarnEffect)
                VisualManager.Instance.PlayVisualEffect(helper.emiter_helper.action_helper.skill_helper, helper.entity.transform, helper.bullet.warn_effect, VisualType.EBullet);

            // The main effect plays when other players' effects are shown, or when the master is
            // missing, is not a player, or is the local player; otherwise another player's bullet
            // gets no visual.
            if (FightManager.ShowOtherPlayerVisualEffect ||
                (!helper.master || helper.master.uType != EUnitType.EPlayer ||
                DomeSceneCore.Instance.LocalPlayerId == helper.master.iRealId))
			VisualManager.Instance.PlayVisualEffect(helper.emiter_helper.action_helper.skill_helper, helper.entity.transform, helper.bullet.visual_effect, VisualType.EBullet);

			//
			// 投射类子弹的震动特效
			//
			VisualManager.Instance.PlayShockEffect(helper.entity.transform.position, helper.bullet.shock);

			//
			// 贝塞尔曲线弹道
			//
			if (helper.bullet.path.type == PathType.Line && helper.bullet.path.height != 0f)
			{
				Vector3 beg = helper.entity.transform.position;
				Vector3 end = helper.target_pos;
				// The control point sits halfway across in x and z at an absolute world y of twice
				// the path height, independent of beg.y. With both ends at y 0 and height 3 the
				// control y is 6 and the quadratic curve peaks at y 3.
				Vector3 mid = new Vector3((end.x - beg.x) * 0.5f + beg.x, helper.bullet.path.height * 2f, (end.z - beg.z) * 0.5f + beg.z);
				helper.move_curve = new QuadBez(beg, end, mid);
				// fly_time is straight-line distance over speed; UpdateBulletPath divides elapsed
				// time by it to get the curve parameter. Example: 20 units at speed 10 gives 2 s,
				// so after 1 s the bullet is at parameter 0.5.
				helper.fly_time = (end - beg).magnitude / helper.bullet.path.speed;
			}

			//
			// Debug显示用的Gizmos
			//
			if (FightManager.ShowDebugHUD)
			{
				// UpdateBullets strips this gizmo as soon as the bullet's valid time is over.
				CollisionGizmo col_gizmo = helper.entity.AddComponent<CollisionGizmo>();
				col_gizmo.SetCollision(helper.bullet.collision);
			}
			
			// born_time drives the valid time, the collision start delay and the curve timing.
			helper.born_time = Time.time;
			bullet_list.AddLast(helper);
			
			//
			// 触发快捷事件
			//
			if (FightManager.Instance.OnEmitBullet != null)
				FightManager.Instance.OnEmitBullet(helper);
			if (master != null && master.Action != null && master.Action.OnEmitBullet != null)
				master.Action.OnEmitBullet(helper);
		}
		
		/// <summary>
		/// Walks actions, then bullet suits, then emitters in order and returns the first emitter
		/// whose baseid matches, with its suit's bullet; if none matches, both the result and
		/// bullet are null.
		/// </summary>
		static public Emiter FindEmiterFromSkill(Skill skill, short sEmiterBaseId, out Bullet bullet)
		{
			//
			// 1、从技能中查找到对应的动作
			//
			for (int i = 0; i < skill.actions.Count; ++i)
			{
				//
				// 2、查找动作中的子弹实体中的发射器
				//
				for (int j = 0; j < skill.actions[i].bullet_suits.Count; ++j)
				{
					for (int k = 0; k < skill.actions[i].bullet_suits[j].emiters.Count; ++k)
					{
						if (skill.actions[i].bullet_suits[j].emiters[k].baseid == sEmiterBaseId)
						{
							bullet = skill.actions[i].bullet_suits[j].bullet;
							return skill.actions[i].bullet_suits[j].emiters[k];
						}
					}
				}
			}
			
			bullet = null;
			return null;
		}
		
		/// <summary>
		/// Builds one bullet from a queued emitter and lowers the emitter's remaining count. Does
		/// nothing when the master is null or destroyed.
		/// </summary>
		void EmitBullet(EmiterHelper emiter_helper)
		{
            if (!emiter_helper.master)
                return;

            //
            // 发射器造成的子弹
            //
			BulletHelper bullet_helper;
			{
				// emit_count++ gives successive bullets from one emitter the indices 0, 1, 2 and
				// so on.
				bullet_helper = new BulletHelper(emiter_helper.bullet, emiter_helper.emit_count++, emiter_helper);
				// With a base node the start position is re-read from the node at each shot, while
				// the rotation stays the emitter's initial rotation.
				bullet_helper.base_node = emiter_helper.base_node;
                if (bullet_helper.base_node)
                {
                    bullet_helper.init_base_pos = bullet_helper.base_node.position;
                    bullet_helper.init_base_rot = emiter_helper.init_base_rot;
                }
                else
                {
                    bullet_helper.init_base_pos = emiter_helper.init_base_pos;
                    bullet_helper.init_base_rot = emiter_helper.init_base_rot;
                }

				// Same budget rule as the public EmitBullet: passes when an interval is set, hits
				// otherwise.
				if (bullet_helper.bullet.collision.detecte_interval > 0f)
					bullet_helper.leave_count = bullet_helper.bullet.collision.max_detecte_count;
				else
					bullet_helper.leave_count = bullet_helper.bullet.collision.max_collide_count;

				//
				// 子弹的偏离位置的计算
				//
				switch (emiter_helper.emiter.mode)
				{
				//
				// 扇形发射器的偏离位置
				//
				case EmitMode.Spread :
					// A single bullet gets no offset, which also avoids dividing by emit_count - 1
					// = 0.
					if (emiter_helper.emiter.emit_count < 2)
					{
						emiter_helper.next_offset = Vector3.zero;
					}
					else
					{
						if (emiter_helper.emiter.shape == EmitShape.Square)
						{
							// step_len is the number of bullets this emitter has already fired.
							// Square spread places them evenly along z; length 4 and count 3 give
							// z = 0, 2, 4. x is not set here.
							float step_len = emiter_helper.emiter.emit_count - emiter_helper.leave_bullet_count;
							emiter_helper.next_offset.z = (emiter_helper.emiter.length) / (emiter_helper.emiter.emit_count - 1) * step_len;
						}
						else
						{	/// EmitShape.Circle
							float step_len = emiter_helper.emiter.emit_count - emiter_helper.leave_bullet_count;
							// The angle steps from minus half to plus half the fan; fan 90 with
							// count 3 gives -45, 0 and 45 degrees.
							emiter_helper.next_angle = emiter_helper.emiter.fan_angle / (emiter_helper.emiter.emit_count - 1) * Mathf.Deg2Rad * step_len - emiter_helper.emiter.fan_angle * 0.5f * Mathf.Deg2Rad;
							// The radius is the midpoint of start_radius and end_radius; sin goes
							// to x and cos to z, so angle 0 points along +z.
							float radius = emiter_helper.emiter.start_radius + (emiter_helper.emiter.end_radius - emiter_helper.emiter.start_radius) * 0.5f;
							emiter_helper.next_offset.x = Mathf.Sin(emiter_helper.next_angle) * radius;
							emiter_helper.next_offset.z = Mathf.Cos(emiter_helper.next_angle) * radius;
						}
					}
					break;
				//
				// 随机器的偏离位置
				//
				case EmitMode.Random :
					// The seed depends only on the master's base seed, the attack id, the emitter
					// id and the bullet index. The draws below are taken in a fixed order, so
					// reordering them changes the offsets.
					Taus2 rng = MakeBulletRng(emiter_helper.master, (uint)emiter_helper.action_helper.skill_helper.attack_id, (uint)emiter_helper.emiter.baseid, (uint)bullet_helper.index);
					if (emiter_helper.emiter.shape == EmitShape.Square)
					{
						float half_width = emiter_helper.emiter.width * 0.5f;
						// Subtracting 0.5 centres x on the emitter's axis; z is drawn forward from
						// zero along the length.
						emiter_helper.next_offset.x = emiter_helper.emiter.width * (float)(rng.taus2_get_double() - 0.5);
						emiter_helper.next_offset.z = emiter_helper.emiter.length * ((float)rng.taus2_get_double());
					}
					else
					{	/// EmitShape.Circle
						// A random angle around the full circle, with the radius drawn between
						// start_radius and end_radius.
						float rand_angle = (float)(rng.taus2_get_double() * Mathf.PI * 2);
						float radius = (float)((emiter_helper.emiter.end_radius - emiter_helper.emiter.start_radius) * rng.taus2_get_double() + emiter_helper.emiter.start_radius);
						emiter_helper.next_offset.x = Mathf.Sin(rand_angle) * radius;
						emiter_helper.next_offset.z = Mathf.Cos(rand_angle) * radius;
					}
					break;
				}

				//
				// 发散位置
				//
				switch (emiter_helper.emiter.origin_rule)
				{
				// The follow rules store the offset as pos_on_actor and rot_on_actor so that
				// PathType.MasterBased can re-place the bullet against the base node on each
				// update. The spawn point uses the node's current position with the initial
				// rotation.
				case EmitOriginRule.BaseOnSelf_Follow :
				case EmitOriginRule.BaseOnTarget_Follow :
					{
						Quaternion emit_rot = Quaternion.Euler(emiter_helper.emiter.emiter_rot);
                        bullet_helper.pos_on_actor = emit_rot * emiter_helper.next_offset + emiter_helper.emiter.emiter_offset;
						bullet_helper.rot_on_actor = emit_rot * Quaternion.LookRotation(emiter_helper.emiter.emit_dir.normalized);
                        if (bullet_helper.base_node)
                        {
                            bullet_helper.born_pos = bullet_helper.init_base_rot * bullet_helper.pos_on_actor + bullet_helper.base_node.position;
                            bullet_helper.born_rot = bullet_helper.init_base_rot * bullet_helper.rot_on_actor;
                        }
                        else
                        {
                            Vector3 rotated_pos = emiter_helper.init_base_rot * bullet_helper.pos_on_actor;
                            bullet_helper.born_pos = emiter_helper.init_base_pos + rotated_pos;
                            bullet_helper.born_rot = emiter_helper.init_base_rot * bullet_helper.rot_on_actor;
                        }
					}
					break;
				// The static rules spawn relative to the emitter's stored start pose, so later
				// movement of the node does not shift where bullets appear.
				case EmitOriginRule.BaseOnSelf_Static :
				case EmitOriginRule.BaseOnTarget_Static :
					{
						Quaternion emit_rot = Quaternion.Euler(emiter_helper.emiter.emiter_rot);
						bullet_helper.pos_on_actor = emit_rot * emiter_helper.next_offset + emiter_helper.emiter.emiter_offset;
						bullet_helper.rot_on_actor = emit_rot * Quaternion.LookRotation(emiter_helper.emiter.emit_dir.normalized);

						Vector3 rotated_pos = emiter_helper.init_base_rot * bullet_helper.pos_on_actor;
                        bullet_helper.born_pos = emiter_helper.init_base_pos + rotated_pos;
						bullet_helper.born_rot = emiter_helper.init_base_rot * bullet_helper.rot_on_actor;
					}
					break;
				}
			}

			//
			// 子弹实体的创建
			//
			{
				bullet_helper.entity = new GameObject();
				bullet_helper.entity.layer = bullet_helper.iLayer;
				bullet_helper.entity.transform.position = bullet_helper.born_pos;
				bullet_helper.entity.transform.rotation = bullet_helper.born_rot;
				
				//
				// 子弹的声音和视觉特效
				// 
				VisualManager.Instance.PlaySoundEffect(bullet_helper.entity, bullet_helper.bullet.sound);
                if (DomeSceneCore.Instance.IsShowWarnEffect)
                    VisualManager.Instance.PlayVisualEffect(bullet_helper.emiter_helper.action_helper.skill_helper, bullet_helper.entity.transform, bullet_helper.bullet.warn_effect, VisualType.EBullet);

                if (FightManager.ShowOtherPlayerVisualEffect ||
                    (!bullet_helper.master || bullet_helper.master.uType != EUnitType.EPlayer ||
                    DomeSceneCore.Instance.LocalPlayerId == bullet_helper.master.iRealId))
					VisualManager.Instance.PlayVisualEffect(bullet_helper.emiter_helper.action_helper.skill_helper, bullet_helper.entity.transform, bullet_helper.bullet.visual_effect, VisualType.EBullet);

				//
				// 投射类子弹的震动特效
				//
				VisualManager.Instance.PlayShockEffect(bullet_helper.entity.transform.position, bullet_helper.bullet.shock);

				//
				// 追踪弹道的相关参数验证
				//
				if (emiter_helper.target)
				{
					// A tracked target is copied so AutoTrack can steer toward it; target_pos is
					// the target's position at this shot, or the emitter's aim point when there is
					// no target.
					bullet_helper.target = emiter_helper.target;
					bullet_helper.target_pos = emiter_helper.target.position;
				}
				else
				{
					bullet_helper.target_pos = emiter_helper.target_pos;
				}
				
				//
				// 贝塞尔曲线弹道
				//
				if (bullet_helper.bullet.path.type == PathType.Line && bullet_helper.bullet.path.height != 0f)
				{
					Vector3 beg = bullet_helper.entity.transform.position;
					Vector3 end = bullet_helper.target_pos;
					// The same arc as in the public EmitBullet: the control y is twice the path
					// height in world space.
					Vector3 mid = new Vector3((end.x - beg.x) * 0.5f + beg.x, bullet_helper.bullet.path.height * 2f, (end.z - beg.z) * 0.5f + beg.z);
					bullet_helper.move_curve = new QuadBez(beg, end, mid);
					bullet_helper.fly_time = (end - beg).magnitude / bullet_helper.bullet.path.speed;
				}

				//
				// Debug显示用的Gizmos
				//
				if (FightManager.ShowDebugHUD)
				{
					CollisionGizmo col_gizmo = bullet_helper.entity.AddComponent<CollisionGizmo>();
					col_gizmo.SetCollision(bullet_helper.bullet.collision);
				}

				//
				// 发射实体子弹的内部状态数据
				//
				bullet_helper.born_time = Time.time;
				// last_emit_time gates the next shot when an interval is set; the decrement is
				// what lets UpdateEmiters drop the emitter.
				emiter_helper.last_emit_time = Time.time;
				emiter_helper.leave_bullet_count--;
				bullet_list.AddLast(bullet_helper);

				//
				// 触发快捷事件
				//
				if (FightManager.Instance.OnEmitBullet != null)
					FightManager.Instance.OnEmitBullet(bullet_helper);
				if (emiter_helper.master != null && emiter_helper.master.Action != null && emiter_helper.master.Action.OnEmitBullet != null)
					emiter_helper.master.Action.OnEmitBullet(bullet_helper);
			}
		}
		
		/// <summary>
		/// Emitters update first, so bullets spawned in this call are already moved and
		/// collision-tested in the same call.
		/// </summary>
		public void LateUpdate()
		{
			UpdateEmiters();
			UpdateBullets();
		}
		
		/// <summary>
		/// An emitter that has used up its count is removed in the same pass that fired its last
		/// bullet.
		/// </summary>
		private void UpdateEmiters()
		{
			LinkedListNode<EmiterHelper> node = emit_list.First;
			
			while (node != null)
			{
				//
				// 是否达到了发射时间点了
				//
				if (Time.time - node.Value.born_time >= node.Value.emiter.emit_time)
				{
					//
					// 发射器的发射间隔是否为0（瞬间发射完一把弹药）
					//
					if (node.Value.emiter.emit_interval > 0f)
					{
						if (Time.time - node.Value.last_emit_time >= node.Value.emiter.emit_interval)
							EmitBullet(node.Value);
					}
					else
					{
						while (node.Value.leave_bullet_count > 0)
							EmitBullet(node.Value);
					}
					
					//
					// 如果发射完毕，就把发射器删除掉
					//
					if (node.Value.leave_bullet_count < 1)
					{
						LinkedListNode<EmiterHelper> remove_node = node;
						node = node.Next;
						emit_list.Remove(remove_node);
						continue;
					}
				}
				
				node = node.Next;
			}
		}
		
		/// <summary>
		/// A bullet is active while its valid time lasts. After that it lingers until the longest
		/// of the bullet, visual-effect and warning-effect times has passed. Example: valid 2 s and
		/// visual 3 s means it moves for 2 s and is destroyed after 3 s. A negative born_time
		/// forces removal at once.
		/// </summary>
		private void UpdateBullets()
		{
			LinkedListNode<BulletHelper> node = bullet_list.First;
			
			while (node != null)
			{
				//
				// 根据有效时间来进行延迟删除子弹
				//	
				float valid_time = node.Value.bullet.valid_time - (Time.time - node.Value.born_time);
				// Remaining active time; once it is zero or below, the bullet is no longer moved
				// or collision-tested.
				if (valid_time > 0f)
				{
					UpdateBullet(node.Value);
				}
				else
				{
					float valid_life_time = Mathf.Max(
						node.Value.bullet.visual_effect.valid_time,
						node.Value.bullet.valid_time,
                        node.Value.bullet.warn_effect.valid_time);
					float life_time = valid_life_time - (Time.time - node.Value.born_time);

					//
					// 子弹死后撤出所有特效
					//
					if (node.Value.entity)
					{
						//
						// 撤出Gizmos
						//
						CollisionGizmo col_gizmo = node.Value.entity.GetComponent<CollisionGizmo>();
						// The gizmo is removed at the first expired pass, while the entity itself
						// can stay for its effects.
						if (col_gizmo)
							GameObject.DestroyImmediate(col_gizmo);
					}

					// born_time is set to -1 when a bullet's hit budget is used up, which removes
					// it here without waiting for its effects.
					if (life_time < 0f || node.Value.born_time < 0f)
					{
						if (node.Value.entity)
							GameObject.DestroyImmediate(node.Value.entity);

						LinkedListNode<BulletHelper> remove_node = node;
						node = node.Next;
						bullet_list.Remove(remove_node);
						continue;
					}
				}
				
				node = node.Next;
			}
		}
		
		/// <summary>
		/// Bullets whose entity is missing or destroyed are skipped but stay in the list until they
		/// expire.
		/// </summary>
		private void UpdateBullet(BulletHelper bullet_helper)
		{
			if (!bullet_helper.entity)
				return;
			
			UpdateBulletPath(bullet_helper);
			UpdateBulletCollision(bullet_helper);
		}
		
		private void UpdateBulletPath(BulletHelper bullet_helper)
		{
			Bullet bullet = bullet_helper.bullet;
			switch (bullet.path.type)
			{
			// MasterBased bullets are pinned to the base node each frame using the node's position
			// and the stored initial rotation; with no node they stay where they are.
			case PathType.MasterBased :
				if (bullet_helper.base_node)
				{
                    bullet_helper.entity.transform.position = bullet_helper.init_base_rot * bullet_helper.pos_on_actor + bullet_helper.base_node.position;
					bullet_helper.entity.transform.rotation = bullet_helper.init_base_rot * bullet_helper.rot_on_actor;
				}
				break;
			case PathType.Static :
				break;
			case PathType.Line :
				// Without a curve, the bullet flies straight along the forward axis set at spawn.
				if (bullet_helper.move_curve == null)
				{
					bullet_helper.entity.transform.position += bullet_helper.entity.transform.forward * bullet.path.speed * Time.deltaTime;
				}
				else
				{
					// interp reaches 1 once fly_time seconds have passed since born_time.
					float interp = (Time.time - bullet_helper.born_time) / bullet_helper.fly_time;
					bullet_helper.entity.transform.position = bullet_helper.move_curve.Interp(interp);
				}
				break;
			// AutoTrack turns toward the target by at most turn_speed degrees per second, then
			// moves forward; once the target is gone it keeps its last heading.
			case PathType.AutoTrack :
				if (bullet_helper.target)
				{
					Quaternion rot = Quaternion.LookRotation(bullet_helper.target.position - bullet_helper.entity.transform.position);
					bullet_helper.entity.transform.rotation = Quaternion.RotateTowards(bullet_helper.entity.transform.rotation, rot, bullet.path.turn_speed * Time.deltaTime);
				}
				bullet_helper.entity.transform.position += bullet_helper.entity.transform.rotation * Vector3.forward * bullet.path.speed * Time.deltaTime;
				break;
			}
		}
		
		private void UpdateBulletCollision(BulletHelper bullet_helper)
		{
			Bullet bullet = bullet_helper.bullet;
			
			// Nothing is tested before collision.start_time seconds have passed since born_time,
			// or when the bullet ignores collision.
			if (!bullet.ignore_collision && Time.time - bullet_helper.born_time >= bullet.collision.start_time)
			{
				// Interval mode: every detecte_interval seconds, while passes remain, every live
				// actor is tested, so the same unit can be hit again on a later pass.
				if (bullet.collision.detecte_interval > 0f)
				{
					if (bullet_helper.leave_count > 0 && Time.time - bullet_helper.last_collide_time >= bullet.collision.detecte_interval)
					{
						//
						// 检查所有的Actor看是否和子弹触发碰撞了
						//
						LinkedListNode<DomeUnitCore> node = FightManager.Instance.Actors.First;
						while (node != null)
						{
							DomeUnitCore unit = node.Value;
							if (!unit.IsDead && CheckCamp(bullet_helper, unit, bullet_helper.master.IsInSafeZone) && Collision.Detect(bullet_helper.entity.transform, bullet.collision, unit.Controller))
							{
                                // A dodge shows a prompt and skips this unit for this pass only.
                                if (unit.CombatPart.ShouldDodge(bullet_helper.master.CombatPart, UnityEngine.Random.value))
                                {
                                    unit.Draw.AddPromptMsg(new CombatPromptMsg(unit, 0, false, false, true, false));
                                    node = node.Next;
                                    continue;
                                }

								// The global hit callback runs before the unit's own callback in
								// this mode.
								if (FightManager.Instance.OnBulletHit != null)
									FightManager.Instance.OnBulletHit(bullet_helper, unit);
								if (unit.Action.OnBulletHit != null)
									unit.Action.OnBulletHit(bullet_helper, unit);

                                // The last PlayHit argument is true when the hit requires a shift
                                // or the scene reports local shift elements for this bullet and
                                // unit.
                                unit.CombatPart.AttachElem(bullet.hit, (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber, bullet_helper.master, bullet_helper.emiter_helper.action_helper.skill_helper, bullet_helper.bullet);
                                if (bullet.hit.is_shift_necessary || DomeSceneCore.Instance.TrigerLocalShiftsElems(bullet, unit))
								{
                                    //
                                    // 在击飞或者击倒的情况下，必须要进行相应博弈效果的校验
                                    // 
									unit.Action.PlayHit(bullet.hit, bullet_helper.master, bullet_helper.emiter_helper.action_helper.iAttackNumber, bullet_helper.index, bullet_helper.bullet, bullet_helper.emiter, true);
								}
								else
                                {
                                    unit.Action.PlayHit(bullet.hit, bullet_helper.master, bullet_helper.emiter_helper.action_helper.iAttackNumber, bullet_helper.index, bullet_helper.bullet, bullet_helper.emiter, false);
								}
							}
							node = node.Next;
						}

						// A pass uses up one detection even when nothing was hit.
						bullet_helper.leave_count--;
						bullet_helper.last_collide_time = Time.time;
                    }
				}
				else
				{
					//
					// 检查所有的Actor看是否和子弹触发碰撞了
					//
					LinkedListNode<DomeUnitCore> node = FightManager.Instance.Actors.First;
					// Continuous mode: a unit is hit only as it enters the collision shape.
					// Staying inside never repeats the hit; leaving clears is_in so re-entry can
					// hit again, up to max_detecte_count hits per unit.
					while (node != null)
					{
						DomeUnitCore unit = node.Value;
						if (unit.IsDead == false)
						{
							CollisionStatus col_state = null;
							// Each live unit gets a status entry the first time it is seen,
							// whether or not it ever collides.
							if (bullet_helper.collided_units.ContainsKey(unit))
							{
								col_state = bullet_helper.collided_units[unit];
							}
							else
							{
								col_state = new CollisionStatus();
								bullet_helper.collided_units.Add(unit, col_state);
							}
							
							//
							// 检测次数可以为负数，表示命中的次数是不受限制的
							//
							if (CheckCamp(bullet_helper, unit, bullet_helper.master.IsInSafeZone) && (bullet.collision.max_detecte_count < 0 || col_state.count < bullet.collision.max_detecte_count))
							{
								if (Collision.Detect(bullet_helper.entity.transform, bullet.collision, unit.Controller))
								{
                                    // A dodge on entry still marks the unit as inside, so it is
                                    // not tested again until it leaves, and it does not use one of
                                    // its hits.
                                    if (!col_state.is_in && unit.CombatPart.ShouldDodge(bullet_helper.master.CombatPart, UnityEngine.Random.value))
                                    {
                                        col_state.is_in = true;
                                        unit.Draw.AddPromptMsg(new CombatPromptMsg(unit, 0, false, false, true, false));
                                        node = node.Next;
                                        continue;
                                    }

									if (!col_state.is_in)
									{
										col_state.count++;
										col_state.is_in = true;

										if (unit.Action.OnBulletHit != null)
											unit.Action.OnBulletHit(bullet_helper, unit);
										if (FightManager.Instance.OnBulletHit != null)
											FightManager.Instance.OnBulletHit(bullet_helper, unit);
                                        unit.CombatPart.AttachElem(bullet.hit, (uint)DomeSceneCore.Instance.iCurrSelfFrameNumber, bullet_helper.master, bullet_helper.emiter_helper.action_helper.skill_helper, bullet_helper.bullet);
										
                                        if (bullet.hit.is_shift_necessary || DomeSceneCore.Instance.TrigerLocalShiftsElems(bullet, unit))
										{
											unit.Action.PlayHit(bullet.hit, bullet_helper.master, bullet_helper.emiter_helper.action_helper.iAttackNumber, bullet_helper.index, bullet_helper.bullet, bullet_helper.emiter_helper.emiter, true);
										}
										else
										{
                                            unit.Action.PlayHit(bullet.hit, bullet_helper.master, bullet_helper.emiter_helper.action_helper.iAttackNumber, bullet_helper.index, bullet_helper.bullet, bullet_helper.emiter_helper.emiter, false);
										}

										// Each hit lowers the remaining hit budget, never below
										// zero.
										if (bullet_helper.leave_count > 0)
											bullet_helper.leave_count--;
									}
								}
								else
								{
									// Reached only for units that pass the camp and count checks,
									// so is_in is cleared only for those units.
									col_state.is_in = false;
								}
							}
						}
						
						node = node.Next;
					}

                    // With a positive max_collide_count, using up the hits sets born_time to -1 so
                    // UpdateBullets removes the bullet; zero or less means no limit.
                    if (bullet.collision.max_collide_count > 0 && bullet_helper.leave_count <= 0)
                    {
                        //
                        // 碰撞次数用完，标记子弹待删除
                        // 
                        bullet_helper.born_time = -1;
                    }
				}
			}
		}
		

		//
		// 命中目标和子弹之间的阵营之间的合理性
		// 注意：安全区里的玩家互相之间是不能形成伤害的
		//
		bool CheckCamp(BulletHelper bullet_helper, DomeUnitCore unit, bool cast_isinsafezone)
		{
			// Self matches the same iRealId, Team matches the same bCamp. Enemy needs a different
			// camp and rejects units that share the master's positive team id, so master team 3
			// and unit team 3 fail even across camps. Any other BulletTarget value returns false.
			bool check = false;
			switch (bullet_helper.bullet.target)
			{
			case BulletTarget.Self :
				if (unit.iRealId == bullet_helper.master.iRealId)
					check = true;
				break;
			case BulletTarget.Team :
				if (unit.bCamp == bullet_helper.master.bCamp)
					check = true;
				break;
			case BulletTarget.Enemy :
				if (bullet_helper.master.iTeamId > 0 && bullet_helper.master.iTeamId == unit.iTeamId)
				{
				
				}
				else if (unit.bCamp != bullet_helper.master.bCamp)
				{
					// A player casting from the safe zone cannot hit players or pets.
					if (bullet_helper.master.uType == EUnitType.EPlayer && (unit.uType == EUnitType.EPlayer || unit.uType == EUnitType.EPet) && cast_isinsafezone == true)
						break;
					check = true;
				}
				break;
			}
			
			return check;
		}

		static public Taus2 MakeBulletRng(DomeUnitCore unit, uint castid, uint emiter_baseid, uint bullet_index)
		{
			// The bullet index is shifted into the upper 16 bits, and uint addition wraps on
			// overflow. Example: base seed 100, cast 5, emitter 7, index 2 gives 100 + 5 + 7 +
			// 131072 = 131184.
			uint seed = (unit.iBaseSeed + castid + emiter_baseid + (bullet_index << 16));
			return new Taus2(seed);
		}
	}
}

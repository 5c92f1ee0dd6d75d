/*
 * Evaluates an AI unit's behavior tree and maps node IDs onto AIComponent calls. Run clears three
 * caller-owned collections and walks down from the root. Composites choose which children to
 * visit. Condition nodes are called at once through BTInterface.CallFunction and logged to the
 * condition list. Action nodes are only queued, though behaviorID 51 is also called at once.
 * Decorate and Cooldown gates log their result and, on success, add themselves as cold nodes.
 * BTInterface fills missing trailing parameters with fixed defaults. Hatreder sorts hate entries
 * highest first, breaking ties by distance to the local player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ComponentEngine
{
	public class BTInterface
	{
		/// <summary>
		/// Returns the called method's result. r stays false for an ID with no case and for cases
		/// whose required parameters are missing. Numeric parameters arrive in parmV as doubles and
		/// are cast to each method's type, so a fractional value is truncated for byte, short and
		/// int arguments (2.7 becomes 2).
		/// </summary>
		public static bool CallFunction(AIComponent obj, BTNode node)
		{
			bool r = false;
			switch (node.behaviorID)
			{
				case 1:
					// Missing trailing arguments default to 0 and then -1; a null or empty parmV
					// leaves r false.
					if (node.parmV != null)
					{
						if (node.parmV.Length > 2)
							r = obj.SetTarget((byte)node.parmV[0], (short)node.parmV[1], (short)node.parmV[2]);
						else if (node.parmV.Length > 1)
							r = obj.SetTarget((byte)node.parmV[0], (short)node.parmV[1], -1);
						else if (node.parmV.Length > 0)
							r = obj.SetTarget((byte)node.parmV[0], 0, -1);
					}
					break;
				case 2:
					r = obj.FarFormBorn();
					break;
				case 3:
					// A null or empty parmV uses a radius of -1.
					if (node.parmV != null && node.parmV.Length > 0)
					{
						r = obj.WithinAttackRadius((float)node.parmV[0]);
					}
					else
					{
						r = obj.WithinAttackRadius(-1.0f);
					}
					break;
				case 4:
					// Cases 4 to 8 each need two values; with fewer, the check fails.
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.CheckSelfHp(node.parmV[0], node.parmV[1]);
					break;
				case 5:
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.CheckTargetHp(node.parmV[0], node.parmV[1]);
					break;
				case 6:
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.CheckSelfEnergy(node.parmV[0], node.parmV[1]);
					break;
				case 7:
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.CheckTargetEnergy(node.parmV[0], node.parmV[1]);
					break;
				case 8:
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.CheckDistance(node.parmV[0], node.parmV[1]);
					break;
				case 9:
					// With no parameter this check passes instead of failing.
					if (node.parmV != null && node.parmV.Length > 0)
						r = obj.CheckTargetPlayerClass((int)node.parmV[0]);
					else
						r = true;
					break;
				case 10:
					// As in case 9, a missing parameter makes the check pass.
					if (node.parmV != null && node.parmV.Length > 0)
						r = obj.CheckTargetMonsterType((int)node.parmV[0]);
					else
						r = true;
					break;
				case 11:
					// Needs at least two values; the third defaults to 0.
					if (node.parmV != null && node.parmV.Length > 1)
					{
						if (node.parmV.Length > 2)
							r = obj.CheckEnemyNear((float)node.parmV[0], (int)node.parmV[1], (short)node.parmV[2]);
						else
							r = obj.CheckEnemyNear((float)node.parmV[0], (int)node.parmV[1],(short)0);
					}
					break;
				case 12:
					if (node.parmV != null && node.parmV.Length > 0)
						r = obj.CheckStatus((int)node.parmV[0]);
					break;
				case 13:
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.CheckTargetArmor(node.parmV[0], (int)node.parmV[1]);
					break;
				case 14:
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.CheckMasterDistance(node.parmV[0], node.parmV[1]);
					break;
				case 15:
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.CheckMasterAndTargetDistance(node.parmV[0], node.parmV[1]);
					break;
				case 51:
					if (node.parmV != null && node.parmV.Length > 0)
						r = obj.SelectSkill((int)node.parmV[0]);
					break;
				case 52:
					r = obj.Cast();
					break;
				case 53:
					// Missing trailing values default to -1, 1.0 and 1 in that order, so {5, 2}
					// calls Pursue(5, 2, 1.0f, 1). An empty array passes -1 for both distances,
					// while a null parmV skips the call and leaves r false.
					if (node.parmV != null)
					{
						if (node.parmV.Length > 3)
							r = obj.Pursue((float)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2], (int)node.parmV[3]);
						else if (node.parmV.Length > 2)
							r = obj.Pursue((float)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2], 1);
						else if (node.parmV.Length > 1)
							r = obj.Pursue((float)node.parmV[0], (float)node.parmV[1], 1.0f, 1);
						else if (node.parmV.Length > 0)
							r = obj.Pursue((float)node.parmV[0], -1.0f, 1.0f, 1);
						else
							r = obj.Pursue(-1, -1.0f, 1.0f, 1);
					}
					break;
				case 54:
					// Needs at least the first value; the rest default to 5.0, -1, 1.0 and 1, so
					// {2} calls Follow(2, 5.0f, -1.0f, 1.0f, 1).
					if (node.parmV != null)
					{
						if (node.parmV.Length > 4)
							r = obj.Follow((byte)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2], (float)node.parmV[3],(int)node.parmV[4]);
						else if (node.parmV.Length > 3)
							r = obj.Follow((byte)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2], (float)node.parmV[3], 1);
						else if (node.parmV.Length > 2)
							r = obj.Follow((byte)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2],1.0f, 1);
						else if (node.parmV.Length > 1)
							r = obj.Follow((byte)node.parmV[0], (float)node.parmV[1], -1.0f, 1.0f, 1);
						else if (node.parmV.Length > 0)
							r = obj.Follow((byte)node.parmV[0], 5.0f, -1.0f, 1.0f, 1);
					}
					break;
				case 55:
					// A missing value uses 10.
					if (node.parmV == null||node.parmV.Length < 1)
						r = obj.FollowOrder(10.0f);
					else
						r = obj.FollowOrder((float)node.parmV[0]);
					break;
				case 56:
					// The second value is passed on as a double. Defaults fill from the right as
					// 10, 5, -1, 1.0 and 1, and a null or empty parmV leaves r false.
					if (node.parmV != null)
					{
						if (node.parmV.Length > 5)
							r = obj.Wander((byte)node.parmV[0], node.parmV[1], (int)node.parmV[2], (float)node.parmV[3], (float)node.parmV[4],(int)node.parmV[5]);
						else if (node.parmV.Length > 4)
							r = obj.Wander((byte)node.parmV[0], node.parmV[1], (int)node.parmV[2], (float)node.parmV[3], (float)node.parmV[4], 1);
						else if (node.parmV.Length > 3)
							r = obj.Wander((byte)node.parmV[0], node.parmV[1], (int)node.parmV[2], (float)node.parmV[3], 1.0f, 1);
						else if (node.parmV.Length > 2)
							r = obj.Wander((byte)node.parmV[0], node.parmV[1], (int)node.parmV[2], -1.0f, 1.0f, 1);
						else if (node.parmV.Length > 1)
							r = obj.Wander((byte)node.parmV[0], node.parmV[1], 5, -1.0f, 1.0f, 1);
						else if (node.parmV.Length > 0)
							r = obj.Wander((byte)node.parmV[0], 10.0f, 5, -1.0f, 1.0f, 1);
					}
					break;
				case 57:
					// Requires a non-null parmV and at least one string in parmStr; the duration
					// defaults to 3 when parmV is empty.
					if (node.parmV != null && node.parmStr.Length > 0)
					{
						if(node.parmV.Length>0)
							r = obj.Chat(node.parmStr[0], (float)node.parmV[0]);
						else
							r = obj.Chat(node.parmStr[0], 3.0f);
					}
					break;
				case 58:
					// Only a null parmV takes the all-default call; a non-null empty array matches
					// no branch and leaves r false.
					if(node.parmV!=null)
					{
						if (node.parmV.Length > 3)
							r = obj.Flee((float)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2], (int)node.parmV[3]);
						else if (node.parmV.Length > 2)
							r = obj.Flee((float)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2],1);
						else if (node.parmV.Length > 1)
							r = obj.Flee((float)node.parmV[0], (float)node.parmV[1], 1.0f, 1);
						else if (node.parmV.Length > 0)
							r = obj.Flee((float)node.parmV[0], -1.0f, 1.0f, 1);
					}
					else
					{
						r = obj.Flee(-1.0f, -1.0f, 1.0f, 1);
					}
					break;
				case 59:
					// Defaults to 10 without a value.
					if (node.parmV != null && node.parmV.Length > 0)
						r = obj.Forhelp((int)node.parmV[0]);
					else
						r = obj.Forhelp(10);
					break;
				case 60:
					// A null parmV calls ForProtest(1, -1, 1, 1); missing trailing values default
					// to -1, 1.0 and 1.
					if(node.parmV!=null)
					{
						if (node.parmV.Length > 3)
							r = obj.ForProtest((int)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2],(int)node.parmV[3]);
						else if (node.parmV.Length > 2)
							r = obj.ForProtest((int)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2], 1);
						else if (node.parmV.Length > 1)
							r = obj.ForProtest((int)node.parmV[0], (float)node.parmV[1], 1.0f, 1);
						else if (node.parmV.Length > 0)
							r = obj.ForProtest((int)node.parmV[0],-1.0f, 1.0f, 1);
					}
					else
					{
						r = obj.ForProtest(1, -1.0f, 1.0f, 1);
					}
					break;
				case 61:
					// The second value defaults to 0; with no values r stays false.
					if (node.parmV != null)
					{
						if (node.parmV.Length > 1)
							r = obj.Summon((int)node.parmV[0], (int)node.parmV[1]);
						else if (node.parmV.Length > 0)
							r = obj.Summon((int)node.parmV[0], 0);
					}
					break;
				case 62:
					// Both values are required.
					if (node.parmV != null && node.parmV.Length > 1)
						r = obj.DeadSummon((float)node.parmV[0], (int)node.parmV[1]);
					break;
				case 63:
					// Same default pattern as Flee, but a null or empty parmV leaves r false.
					if (node.parmV != null)
					{
						if (node.parmV.Length > 3)
							r = obj.Dodge((float)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2], (int)node.parmV[3]);
						else if (node.parmV.Length > 2)
							r = obj.Dodge((float)node.parmV[0], (float)node.parmV[1], (float)node.parmV[2], 1);
						else if (node.parmV.Length > 1)
							r = obj.Dodge((float)node.parmV[0], (float)node.parmV[1],1.0f,1);
						else if (node.parmV.Length > 0)
							r = obj.Dodge((float)node.parmV[0], -1.0f, 1.0f, 1);
					}
					break;
				case 64:
					// A null parmV and any missing value both default to 0.
					if (node.parmV != null)
					{
						if (node.parmV.Length > 1)
							r = obj.Dispper((int)node.parmV[0], (int)node.parmV[1]);
						else if (node.parmV.Length > 0)
							r = obj.Dispper((int)node.parmV[0], 0);
					}
					else
					{
						r = obj.Dispper(0, 0);
					}
					break;
				case 65:
					// Passes 0 when no value is given.
					if (node.parmV != null && node.parmV.Length > 0)
						r = obj.CombatStandBy((float)node.parmV[0]);
					else
						r = obj.CombatStandBy(0.0f);
					break;
				case 66:
					r = obj.TrueNode();
					break;
				case 67:
					r = obj.BackToBorn();
					break;
				case 68:
					r = obj.ResetCd();
					break;
				case 69:
					// Defaults to 0.1 when no value is given.
					if (node.parmV != null && node.parmV.Length > 0)
						r = obj.SetHp((float)node.parmV[0]);
					else
						r = obj.SetHp(0.1f);
					break;
				case 70:
					// Fires the scene's guide trigger with the first value, if there is one, and
					// reports success either way.
					if (node.parmV != null && node.parmV.Length > 0)
						DomeSceneCore.Instance.GuideTriggerDelegate((int)node.parmV[0]);
					r = true;
					break;
				case 71:
					// Defaults to 0 without a value.
					if (node.parmV != null && node.parmV.Length > 0)
						r = obj.ClearHarted((byte)node.parmV[0]);
					else
						r = obj.ClearHarted(0);
					break;
				case 72:
					// A null or an empty parmV both call Navigate(-1, 1, 1).
					if(node.parmV!=null)
					{
						if (node.parmV.Length > 2)
							r = obj.Navigate((float)node.parmV[0], (float)node.parmV[1], (int)node.parmV[2]);
						else if (node.parmV.Length > 1)
							r = obj.Navigate((float)node.parmV[0], (float)node.parmV[1], 1);
						else if (node.parmV.Length > 0)
							r = obj.Navigate((float)node.parmV[0], 1.0f, 1);
						else
							r = obj.Navigate(-1.0f, 1.0f, 1);
					}
					else
					{
						r = obj.Navigate(-1.0f, 1.0f, 1);
					}
					break;
			}
			return r;
		}
	}
	/// <summary>
	/// One entry of a hate list: a unit and its hatred value, ordered by CompareTo when the list is
	/// sorted.
	/// </summary>
	public sealed class Hatreder : IComparable
	{
		public DomeUnitCore castUnit;
		public int iHaterd;

		public Hatreder(DomeUnitCore core, int haterd)
		{
			castUnit = core;
			iHaterd = haterd;
		}

		/// <summary>
		/// Sorts higher hatred first: for 30 against 10, 10.CompareTo(30) gives -1, so the 30 entry
		/// comes first. Equal hatred, with both units and positions present, falls back to
		/// ascending squared distance to the local player, so the nearer unit wins. Anything that
		/// is not a Hatreder compares as equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is Hatreder)
			{
				Hatreder tmpCore = (Hatreder)obj;
				// 仇恨值相同则用距离作为第二排序因素
				if (iHaterd == tmpCore.iHaterd && castUnit != null && castUnit.Position != null && tmpCore.castUnit != null && (tmpCore.castUnit.Position != null))
				{
					return this.castUnit.SqrDisWithLocalPlayer.CompareTo(tmpCore.castUnit.SqrDisWithLocalPlayer);
				}
				else
				{
					return tmpCore.iHaterd.CompareTo(this.iHaterd);
				}
			}
			return 0;
		}
	}
	///  <summary>
	/// 组件通过行为树来驱动,行为树指定的行为不一定会被执行,寻路,攻击等行为都需要启动协程来运行
	/// 执行链 Node[][]链,取出链的N个节点
	///		最后一个节点↓
	///		 ← 节点
	///		 ← 节点    0 行为1：节点->节点                角色
	///      ← 节点             行为2：节点  ->节点->节点   AI
	///      ← 节点    1        行为3：节点->节点->节点    AI
	///		            行为4：节点->节点->节点->节点    AI
	///		  节点→节点
	/// 
	///  [行为索引][节点号]    [路径链]     组件存储数组
	///  节点号指组件所使用的树破的节点
	///  
	/// 每个节点持有自己的执行链
	/// 每个节点按频数执行
	/// </summary>
	public class BehaviorTree
	{
		/// <summary>
		/// Top of the tree. SetRoot forces its type to Root, so evaluation starts by visiting only
		/// its first child.
		/// </summary>
		private BTNode root;

		public BehaviorTree() { }

		public void SetRoot(BTNode node)
		{
			root = node;
			root.type = EBehaviorNodeType.Root;
		}

		/// <summary>
		/// Fills the three collections for one pass: the actions reached, in visit order; the
		/// condition and gate results; and the gates that passed. They are cleared first so nothing
		/// carries over from the previous pass. With no root, they are left untouched.
		/// </summary>
		public void Run(AIComponent obj, ref Queue<BTNode> nextNodesToDo, ref List<ConditionNode> nextConditonList, ref List<BTNode> nextColdNode)
		{
			if (root == null)
				return;

			nextNodesToDo.Clear();
			nextConditonList.Clear();
			nextColdNode.Clear();
			ProcessChild(obj, root, ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
		}

		/// <summary>
		/// Runs a single node directly, logging its name; the call's result is discarded.
		/// </summary>
		public void CallFunction(AIComponent obj, BTNode node)
		{
			Debuger.Log("CallFunction " + node.behaviorName);
			BTInterface.CallFunction(obj, node);
		}

		/// <summary>
		/// 在调用该方法前，先判断最高节点类型，如果不是Root,BTBranch类型的节点 则使用 CallFunctin
		/// </summary>
		private bool ProcessChild(AIComponent obj, BTNode node, List<BTNode> nodes, ref Queue<BTNode> nextNodesToDo, ref List<ConditionNode> nextConditonList, ref List<BTNode> nextColdNode)
		{
			// Dispatches on the composite's type, with nodes being its child list. r starts false,
			// so a Select or Sequence with no children, or a SelectWeight that picks no child,
			// reports failure.
			bool r = false;
			if (node.type == EBehaviorNodeType.Root)
			{
				// Only the first child of a Root is visited; any later siblings are never
				// evaluated.
				return ProcessChild(obj, nodes[0], ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
			}
			else if (node.type == EBehaviorNodeType.Select)
			{
				// Select stops at the first child that succeeds. Children after it are not
				// visited, so their conditions are not evaluated and their actions are not queued.
				foreach (var n in nodes)
				{
					r = ProcessChild(obj, n, ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
					if (r) break;
				}
			}
			else if (node.type == EBehaviorNodeType.SelectRandom)
			{
				//排列随机
				InterruptNode(nodes);
				// The shuffle reorders node.nodes in place, so the new order persists into later
				// passes and for every user of the same cached tree.
				foreach (var n in nodes)
				{
					r = ProcessChild(obj, n, ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
					if (r) break;
				}
			}
			else if (node.type == EBehaviorNodeType.SelectWeight)
			{
				// node.weight holds the sum of the children's weights, set at load. Each child
				// gets a fresh roll over the weight still left. With weights 2, 3 and 5, the first
				// wins on 1–2 out of 10 (20%), else the second on 1–3 out of 8 (0.8 × 3/8 = 30%),
				// else the third on 1–5 out of 5 (the remaining 50%). Only the picked child is
				// visited, and its result is returned.
				int w = node.weight;//weight总频率
				for (int i = 0; i < nodes.Count; ++i)
				{
					int p = UnityEngine.Random.Range(1, w + 1);//1 - 总权值
					if (p <= nodes[i].weight)
					{
						return ProcessChild(obj, nodes[i], ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
					}
					w -= nodes[i].weight;
				}
			}
			else if (node.type == EBehaviorNodeType.Sequence)
			{
				// Sequence stops at the first failing child and returns its false; an empty
				// sequence returns false because r starts false.
				foreach (var n in nodes)
				{
					r = ProcessChild(obj, n, ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
					if (!r) break;
				}
			}
			else if (node.type == EBehaviorNodeType.SequenceRandom)
			{
				// Shuffles the same way as SelectRandom, then runs as a Sequence.
				InterruptNode(nodes);
				foreach (var n in nodes)
				{
					r = ProcessChild(obj, n, ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
					if (!r) break;
				}
			}
			else if (node.type == EBehaviorNodeType.Parallel)
			{
				// Every child is visited regardless of results; the node succeeds if at least one
				// child did.
				foreach (var n in nodes)
				{
					if (ProcessChild(obj, n, ref nextNodesToDo, ref nextConditonList, ref nextColdNode))
						r = true;
				}
			}
			else if (node.type == EBehaviorNodeType.ParallelAllTrue)
			{
				// All children are visited before any result is checked, so every reachable action
				// is queued even when one child fails. An empty list returns true.
				bool[] collectExe = new bool[nodes.Count];
				for (int i = 0; i < nodes.Count; ++i)
				{
					collectExe[i] = ProcessChild(obj, nodes[i], ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
				}
				for (int i = 0; i < collectExe.Length; ++i)
				{
					if (!collectExe[i])
					{
						return false;
					}
				}
				return true;
			}
			else if (node.type == EBehaviorNodeType.ParallelWeight)
			{
				bool[] collectExe = new bool[nodes.Count];
				for (int i = 0; i < nodes.Count; ++i)
				{
					collectExe[i] = ProcessChild(obj, nodes[i], ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
				}
				// node.weight is the raw XML weight attribute, used as the minimum number of
				// successful children. Weight 2 with results true, false, true gives a count of 2
				// and passes; a weight of 0 always passes.
				int count = 0;
				for (int i = 0; i < collectExe.Length; ++i)
				{
					if (collectExe[i])
					{
						count++;
					}
				}
				if (count >= node.weight)
				{
					return true;
				}
				return false;
			}
			else if (node.type == EBehaviorNodeType.Decorate)
			{
				//在decorator节点下的节点执行长度受控制
				r = obj.Counter(node.id, node.iCounterTime);
				// The gate's result is logged even when it fails, one entry per evaluated gate in
				// visit order.
				ConditionNode cn = new ConditionNode();
				cn.iNodeId = node.id;
				cn.result = r;
				nextConditonList.Add(cn);
				if (r)
				{
					// A passing gate is listed as cold. Then only its first child is visited, and
					// the child's result replaces the gate's.
					nextColdNode.Add(node);
					if (nodes != null && nodes.Count > 0)
						r = ProcessChild(obj, nodes[0], ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
				}
			}
			else if (node.type == EBehaviorNodeType.Cooldown)
			{
				//加入cooldown每次该节点都会被记录
				r = obj.Cooldown(node);
				ConditionNode cn = new ConditionNode();
				cn.iNodeId = node.id;
				cn.result = r;
				nextConditonList.Add(cn);
				if (r)
				{
					nextColdNode.Add(node);
					if (nodes != null && nodes.Count > 0)
						r = ProcessChild(obj, nodes[0], ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
				}
			}
			return r;
		}

		/// <summary>
		/// 执行或禁止该节点或该节点的子节点   另迭代计算子节点
		/// 决定迭代
		/// A ----  B  self
		///   ---- C  
		/// c1 c2 都是A的子节点
		/// B的父节点是A
		/// 将结果反馈给上一层，如果上一层属于action，则调用CallFunction
		/// </summary>
		/// <param name="node"></param>
		private bool ProcessChild(AIComponent obj, BTNode node, ref Queue<BTNode> nextNodesToDo, ref List<ConditionNode> nextConditonList, ref List<BTNode> nextColdNode)
		{
			// result starts true, so an Action always reports success to its parent.
			bool result = true;
			if (node.type == EBehaviorNodeType.Condition)
			{
				//评估获取条件结果
				result = BTInterface.CallFunction(obj, node);
				// Each evaluated condition appends one entry, in visit order.
				ConditionNode cn = new ConditionNode();
				cn.iNodeId = node.id;
				cn.result = result;
				nextConditonList.Add(cn);
			}
			else if (node.type == EBehaviorNodeType.Action)
			{
				//记录将要执行的行为
				nextNodesToDo.Enqueue(node);
				// behaviorID 51 is called right away as well as being queued; its return value is
				// ignored.
				if (node.behaviorID == 51)
				{
					BTInterface.CallFunction(obj, node);
				}
			}
			else
			{
				//是否继续迭代子节点
				result = ProcessChild(obj, node, node.nodes, ref nextNodesToDo, ref nextConditonList, ref nextColdNode);
			}
			return result;
		}

		/// <summary>
		/// 顺序打乱
		/// </summary>
		/// <param name="nodes"></param>
		private void InterruptNode(List<BTNode> nodes)
		{
			// Fewer than two children leaves the list as it is.
			if (nodes.Count < 2)
				return;
			BTNode tmpNode = null;
			// Makes five random swaps of neighbours. Random.Range with int bounds excludes the
			// maximum, so ii runs from 0 to Count-2 and jj stays inside the list; with three
			// children, ii is 0 or 1.
			for (int i = 0; i < 5; ++i)
			{
				int ii = UnityEngine.Random.Range(0, nodes.Count - 1);
				int jj = ii + 1;
				tmpNode = nodes[ii];
				nodes[ii] = nodes[jj];
				nodes[jj] = tmpNode;
			}
		}

		/// <summary>
		/// Each Free call clears one subtree and returns that node's parent. The loop stops at a
		/// node with no parent, which for a tree built by the manager is the root itself.
		/// </summary>
		public void Free()
		{
			for (BTNode n = root; n != null; )
				n = Free(n);
		}

		/// <summary>
		/// Clears and nulls the child lists of the whole subtree, depth first, then returns the
		/// node's parent. A node without a child list returns its parent at once.
		/// </summary>
		private BTNode Free(BTNode node)
		{
			if (node != null)
			{
				if (node.nodes == null)
				{
					BTNode back = node.parent;
					node = null;
					return back;
				}
				foreach (BTNode n in node.nodes)
					Free(n);
				node.nodes.Clear();
				node.nodes = null;
				BTNode backx = node.parent;
				node = null;
				return backx;
			}
			return null;
		}
	}
}

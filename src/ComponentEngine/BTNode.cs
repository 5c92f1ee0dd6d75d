/*
 * BTNode is one parsed behavior-tree node with its children and call parameters; ConditionNode
 * records one evaluated condition or gate by node id.
 */
using System.Collections.Generic;

namespace ComponentEngine
{
	public class BTNode
	{
		public int id;
		public EBehaviorNodeType type;
		public BTNode parent;
		public List<BTNode> nodes;
		public int behaviorID;
		public int weight;
		public float cdTime;
		public int iCounterTime;
		public double[] parmV;
		public string[] parmStr;
		public string behaviorName;
		public bool loop;
	}

	public sealed class ConditionNode
	{
		public bool result;
		public int iNodeId;
	}
}

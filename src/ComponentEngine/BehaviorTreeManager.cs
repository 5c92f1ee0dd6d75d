/*
 * Builds behavior trees from XML by name and caches them. ReadInterfaceTable fills two tables from
 * lines of the form name|parameter count|behavior ID. Build reads that table on first use and
 * parses the XML, whose top element is Node. ReadXmlNode turns each element into a BTNode, and
 * ComputeParms decodes its compile_script attribute into behaviorID, id and parameters. GetBT
 * returns a cached tree or builds one; FreeBT frees every cached tree and empties the cache. Files
 * come from disk under Resource.AI_DIR or from Unity Resources, chosen by the constructor flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// 角色行为可通过行为树实现，但执行效率不够
/// 按照预定的判断条件 执行action结点
/// 角色行为：//给当前的动作赋以动态分析确定的新值

///决定角色执行的是那一种行为，行为的执行规则很简单：使用者测试条件满足与否决定是否执行action，结果决定executing的状态；
///也就是说，行为通常是采用自顶而下的方式组织的层次化结构执行的，顶部节点一般称为root（根节点）；

///决定AI的模式，有选择模式、顺序模式、并行模式等；一般的，AI的子节点（children）执行完毕则结束；
///装饰模式一般是对AI的行为或条件进行取非等逆转操作，或循环操作的；
///条件判断则是决定AI如何执行的条件依据；效果则是直接影响AI的行为；
///AI执行的依据是帧驱动，为下一个AI确定有操作影响的数据来确定下一步执行那个AI，以及下一步执行什么效果；


/// </summary>
namespace ComponentEngine
{
	public class BehaviorTreeManager
	{
	
		#region WORLD

     	public static  float LIMIT_TIME = 0.3f;

		#endregion
		//All the tree for one AI method
		private Dictionary<string, BehaviorTree> allBehaviorTree;
		//All the method for component to read
		private Dictionary<string, int> interfaceTable;
		//接口需要的参数个数
		private Dictionary<string, int> paramTable;
		//是否已读取接口表
		private bool isReadTable;
		//是否从外部资源读取资源
		private bool isExternalRes = false;

		public BehaviorTreeManager(bool externalRes = true)
		{
			allBehaviorTree = new Dictionary<string, BehaviorTree>();
			interfaceTable = new Dictionary<string, int>();
			paramTable = new Dictionary<string,int>();
			isExternalRes = externalRes;
		}

		//读取接口问题名称与其ID
		public void ReadInterfaceTable()//读取接口列表文件
		{
			// Reads bt_interface.ini from disk when external resources are used, else the
			// bt_interface TextAsset under Resources.
			StreamReader reader = null;
			if (isExternalRes == true)
			{
				string config = Resource.AI_DIR + "bt_interface.ini";
				reader = new StreamReader(config);
			}
			else
			{
				TextAsset textAsset = (TextAsset)Resources.Load(Resource.AI_DIR + "bt_interface", typeof(TextAsset));
				Stream stream = new MemoryStream(textAsset.bytes);
				reader = new StreamReader(stream);
			}

			
			if (reader != null)
			{
				string line = null;
				while ((line = reader.ReadLine()) != null)
				{
					try
					{
						// interfaceTable gets the ID and paramTable the count. A name already
						// present keeps its first entry. A line with too few fields or a
						// non-numeric value throws, is logged and skipped.
						string[] vals = line.Split(new char[] { '|' });
						if (interfaceTable.ContainsKey(vals[0]))
						{
							//不正确
							continue;
						}
						interfaceTable.Add(vals[0], int.Parse(vals[2]));
						paramTable.Add(vals[0], int.Parse(vals[1]));
						vals = null;
					}
					catch (Exception ex)
					{
						Debuger.Log(ex.ToString());
					}
				}
				reader.Close();
				reader = null;
			}
			// Set even when the file had no usable lines, so Build never rereads it.
			isReadTable = true;
		}

		#region BEHAVIOR TREE
		/// <summary>
		/// The interface table must be loaded first because ComputeParms looks names up in it. On
		/// any exception the error is logged, null is returned and nothing is cached, so the next
		/// GetBT for that name tries again.
		/// </summary>
		private BehaviorTree Build(string name)
		{
			if (!isReadTable)
			{
				ReadInterfaceTable();
			}
			if (name == null || name == string.Empty)
			{
				return null;
			}
			BehaviorTree b = new BehaviorTree();
			// Ids handed to Cooldown and Decorate nodes start at 100000 and count up within this
			// tree.
			int tempid = 100000;
			BTNode root = new BTNode();
			b.SetRoot(root);
			try
			{
				XmlDocument doc = new XmlDocument();
				// With XmlResolver set to null, XmlDocument does not resolve external DTDs or
				// entities while loading.
				doc.XmlResolver = null;
				if (isExternalRes == true)
				{
					doc.Load(Resource.AI_DIR + name);
				}
				else
				{
					TextAsset textAsset = (TextAsset)Resources.Load(Resource.AI_DIR + name, typeof(TextAsset));
					Stream stream = new MemoryStream(textAsset.bytes);
					doc.Load(stream);
				}
				// The children of the top-level Node element become the root's children; since a
				// Root evaluates only its first child, only the first such element drives
				// behavior.
				XmlNodeList nodelist = doc.SelectSingleNode("Node").ChildNodes;
				ReadXmlNode(root, nodelist, ref tempid);
				allBehaviorTree[name] = b;
				doc = null;
				return b;
			}
			catch (Exception ex)
			{
				Debuger.LogError(ex.ToString());
				return null;
			}
		}

		//遍历行为树
		private int ReadXmlNode(BTNode parent, XmlNodeList nodeList, ref int temp_id)
		{

			// Returns the sum of the children's weight attributes, which a probableselector parent
			// stores as its own weight. The child list is created even when there are no children.
			int total = 0;
			if (nodeList == null)
			{
				return total;
			}
			parent.nodes = new List<BTNode>();
			foreach (XmlNode n in nodeList)
			{
				XmlElement elem = n as XmlElement;
				int id = int.Parse(elem.GetAttribute("id"));
				EBehaviorNodeType type = GetType(elem.GetAttribute("type"));
				int weight = 0;
				// A missing or empty weight attribute counts as 0.
				string strWeight = elem.GetAttribute("weight");
				if (strWeight != null && strWeight != string.Empty)
				{
					weight = int.Parse(strWeight);
				}
				BTNode child = new BTNode();
				child.id = id;
				child.type = type;
				child.weight = weight;
				child.parent = parent;

				child.behaviorName = elem.GetAttribute("script");

				// The XML weight is added here, before a probableselector's weight is replaced
				// below. One with weight 4 whose children weigh 2, 3 and 5 adds 4 to its parent's
				// total but keeps 10 for its own roll.
				total += child.weight;

				if (type == EBehaviorNodeType.Cooldown)
				{
					// Gate nodes take the next id from temp_id; ComputeParms below can still
					// replace it when the element has a compile_script.
					child.id = temp_id;
					child.cdTime = float.Parse(elem.GetAttribute("cd"), CultureInfo.InvariantCulture);
					temp_id = temp_id + 1;
				}
				else if (type == EBehaviorNodeType.Decorate)
				{
					child.id = temp_id;
					child.iCounterTime = int.Parse(elem.GetAttribute("count"));
					temp_id = temp_id + 1;
				}
				ComputeParms(ref child, elem.GetAttribute("compile_script"));
				parent.nodes.Add(child);
				if (child.type == EBehaviorNodeType.SelectWeight)
				{
					//权重选择
					child.weight = ReadXmlNode(child, n.ChildNodes, ref temp_id);
				}
				else
				{
					ReadXmlNode(child, n.ChildNodes, ref temp_id);
				}
			}
			return total;
		}

		/// <summary>
		/// Returns the cached tree or builds it; a failed build returns null and is retried on the
		/// next call.
		/// </summary>
		public BehaviorTree GetBT(string name)
		{
			if (name == null || name == string.Empty)
				return null;
			if (allBehaviorTree.ContainsKey(name))
				return allBehaviorTree[name];
			return Build(name);
		}

		public void FreeBT()
		{
			foreach (BehaviorTree b in allBehaviorTree.Values)
			{
				b.Free();
			}
			allBehaviorTree.Clear();
		}
		#endregion

		#region HELPER FUNCTION
		/// <summary>
		/// Maps the XML type attribute to a node type; null or any unlisted string gives Root.
		/// </summary>
		private EBehaviorNodeType GetType(string s)
		{
			EBehaviorNodeType type = EBehaviorNodeType.Root;
			if (s == null)
				return type;
			if (s.Equals("selector"))
			{
				type = EBehaviorNodeType.Select;
			}
			else if (s.Equals("randomselector"))
			{
				type = EBehaviorNodeType.SelectRandom;
			}
			else if (s.Equals("probableselector"))
			{
				type = EBehaviorNodeType.SelectWeight;
			}
			else if (s.Equals("sequence"))
			{
				type = EBehaviorNodeType.Sequence;
			}
			else if (s.Equals("randomsequence"))
			{
				type = EBehaviorNodeType.SequenceRandom;
			}
			else if (s.Equals("parallel"))
			{
				type = EBehaviorNodeType.Parallel;
			}
			else if (s.Equals("strictparallel"))
			{
				type = EBehaviorNodeType.ParallelAllTrue;
			}
			else if (s.Equals("hybirdparallel"))
			{
				type = EBehaviorNodeType.ParallelWeight;
			}
			else if (s.Equals("decorator"))
			{
				type = EBehaviorNodeType.Decorate;
			}
			else if (s.Equals("cooldown"))
			{
				type = EBehaviorNodeType.Cooldown;
			}
			else if (s.Equals("condition"))
			{
				type = EBehaviorNodeType.Condition;
			}
			else if (s.Equals("action"))
			{
				type = EBehaviorNodeType.Action;
			}
			return type;
		}

		/// <summary>
		/// Decodes a script such as Pursue(7,3.5f,'hi',b=2). The name before '(' selects behaviorID
		/// and the expected parameter count, and the first argument becomes node.id. Quoted
		/// arguments go to parmStr with their quotes stripped; the rest are parsed as doubles. This
		/// example gives id 7, parmV {3.5, 2} and parmStr {hi}. A name missing from the interface
		/// table leaves the node unchanged.
		/// </summary>
		private void ComputeParms(ref BTNode node, string compile_script)
		{
			if (compile_script == null || compile_script == string.Empty)
				return;
			int paramsMaxSize = 0;
			//对脚本进行解析，获取需要存储到树的NODE数据
			string[] s = compile_script.Split(new char[] { '(' });
			if (s != null && interfaceTable.ContainsKey(s[0]))
			{
				node.behaviorID = interfaceTable[s[0]];
				paramsMaxSize = paramTable[s[0]];
				int pos = s[1].LastIndexOf(")");
				//去除右侧的)括号
				string pl = s[1].Substring(0, pos);
				//分割参数，第一个参数为唯一键，对一组参数进行分析，获取脚本接口需要的参数值。存储串为关键
				string[] parms = pl.Split(new char[] { ',' });
				if (parms != null && parms.Length > 0)
				{
					node.id = int.Parse(parms[0]);
					int lpos = 0,rpos = 0;
					//统计数值参数与字符串参数的个数
					for (int i = 1; i < parms.Length; i++)
					{
						if (parms[i] == string.Empty)
							continue;
						if (parms[i].Contains("'"))
						{
							rpos++;
						}
						else
						{
							lpos++;
						}
					}
					node.parmV = new double[lpos];
					node.parmStr = new string[rpos];
					lpos = 0;
					rpos = 0;
					for (int i = 1; i < parms.Length; i++)
					{
                        if (parms[i] == string.Empty)
							continue;
						// For key=value arguments only the value is kept; the key is dropped.
						if (parms[i].Contains("="))
						{
							//parms[j] is like a=5 or b=2.8f
							string[] v = parms[i].Split(new char[] { '=' });
							if (v[1].Contains("'"))
							{
								node.parmStr[rpos++] = v[1].Substring(1, v[1].Length - 2);
							}
							else
							{
								// A trailing f or F is trimmed so literals like 2.8f parse;
								// InvariantCulture keeps '.' as the decimal point.
								node.parmV[lpos++] = Convert.ToDouble(v[1].Trim().TrimEnd('f', 'F'), CultureInfo.InvariantCulture);
							}
							v = null;
						}
						//parms[j] is a string
						else if (parms[i].Contains("'"))
						{
							node.parmStr[rpos++] = parms[i].Substring(1, parms[i].Length - 2);
						}
						else
						{
							node.parmV[lpos++] = Convert.ToDouble(parms[i].Trim().TrimEnd('f', 'F'), CultureInfo.InvariantCulture);
						}
					}
				}
			}
			//对参数集进一步处理
			if (paramsMaxSize > 0)
			{
				// When more arguments are given than the table expects, the last numeric value
				// also becomes cdTime. With an expected count of 2 and parmV {5, 1, 3}, 3 > 2, so
				// cdTime is 3. The value stays in parmV, so CallFunction may still pass it on.
				int tempSize = 0;
				//存储着的脚本的参数个数 tempSize
				if (node.parmV != null)
				{
					tempSize += node.parmV.Length;
				}
				if (node.parmStr != null)
				{
					tempSize += node.parmStr.Length;
				}
				//如果给定的参数个数大于脚本需要的参数个数
				if (paramsMaxSize < tempSize)
				{
					//最后一个参数作为冷却时间
					node.cdTime = (float)node.parmV[node.parmV.Length - 1];
				}
			}
		}
		#endregion 
	}
}

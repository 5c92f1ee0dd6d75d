using System;
using System.Collections.Generic;
using System.Globalization;

namespace ComponentEngine
{
	/// <summary>
	/// A damage, heal or armour formula from the skill data, such as
	/// "attacker.iAttack*1.5-target.iDefense*0.5+skill.skill_level*20". It is turned once into
	/// reverse Polish order, then evaluated for each hit. It knows numbers, + - * /, a leading minus,
	/// brackets and these names: attacker.X and target.X, the combat attribute X (an EnumAttrType
	/// name) of that unit; skill.X and bullet.X, the number field X of the SkillHelper or the Bullet.
	/// A missing unit, skill or bullet counts 0.
	/// </summary>
	public class RPN
	{
		private const char NEG = '~';
		// Each item is a double (a number), a char (an operator) or a string[] {owner, field}.
		private List<object> items = new List<object>();

		public RPN(string formula)
		{
			Stack<char> ops = new Stack<char>();
			bool operand_next = true;
			int i = 0;
			while (i < formula.Length)
			{
				char c = formula[i];
				if (char.IsWhiteSpace(c))
				{
					i++;
				}
				else if (char.IsDigit(c) || c == '.')
				{
					int start = i;
					while (i < formula.Length && (char.IsDigit(formula[i]) || formula[i] == '.'))
						i++;
					items.Add(double.Parse(formula.Substring(start, i - start), CultureInfo.InvariantCulture));
					operand_next = false;
				}
				else if (char.IsLetter(c) || c == '_')
				{
					int start = i;
					while (i < formula.Length && (char.IsLetterOrDigit(formula[i]) || formula[i] == '_' || formula[i] == '.'))
						i++;
					items.Add(Name(formula, formula.Substring(start, i - start)));
					operand_next = false;
				}
				else if (c == '(')
				{
					ops.Push(c);
					i++;
				}
				else if (c == ')')
				{
					while (ops.Count > 0 && ops.Peek() != '(')
						items.Add(ops.Pop());
					if (ops.Count == 0)
						throw new FormatException("unbalanced ) in formula: " + formula);
					ops.Pop();
					i++;
				}
				else if ("+-*/".IndexOf(c) >= 0)
				{
					char op = (c == '-' && operand_next) ? NEG : c;
					// The leading minus binds to the right, so it waits for its operand.
					while (op != NEG && ops.Count > 0 && ops.Peek() != '(' && Rank(ops.Peek()) >= Rank(op))
						items.Add(ops.Pop());
					ops.Push(op);
					operand_next = true;
					i++;
				}
				else
				{
					throw new FormatException("unknown character '" + c + "' in formula: " + formula);
				}
			}
			while (ops.Count > 0)
			{
				if (ops.Peek() == '(')
					throw new FormatException("unbalanced ( in formula: " + formula);
				items.Add(ops.Pop());
			}
		}

		public object Evaluate(DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill, Bullet bullet)
		{
			Stack<double> stack = new Stack<double>();
			foreach (object item in items)
			{
				if (item is double)
				{
					stack.Push((double)item);
				}
				else if (item is string[])
				{
					stack.Push(Value((string[])item, attacker, target, skill, bullet));
				}
				else if ((char)item == NEG)
				{
					stack.Push(-stack.Pop());
				}
				else
				{
					double b = stack.Pop();
					double a = stack.Pop();
					switch ((char)item)
					{
						case '+': stack.Push(a + b); break;
						case '-': stack.Push(a - b); break;
						case '*': stack.Push(a * b); break;
						default: stack.Push(a / b); break;
					}
				}
			}
			if (stack.Count != 1)
				throw new FormatException("formula does not give one value");
			return stack.Pop();
		}

		private static int Rank(char op)
		{
			return op == NEG ? 3 : (op == '*' || op == '/') ? 2 : 1;
		}

		private static string[] Name(string formula, string name)
		{
			string[] parts = name.Split(new char[] { '.' }, 2);
			if (parts.Length < 2 || Array.IndexOf(new string[] { "attacker", "target", "skill", "bullet" }, parts[0]) < 0)
				throw new FormatException("unknown name " + name + " in formula: " + formula);
			if ((parts[0] == "attacker" || parts[0] == "target") && !Enum.IsDefined(typeof(EnumAttrType), parts[1]))
				throw new FormatException("unknown attribute " + name + " in formula: " + formula);
			return parts;
		}

		private static double Value(string[] name, DomeUnitCore attacker, DomeUnitCore target, SkillHelper skill, Bullet bullet)
		{
			if (name[0] == "attacker" || name[0] == "target")
			{
				DomeUnitCore unit = name[0] == "attacker" ? attacker : target;
				if (unit == null || unit.CombatPart == null)
					return 0;
				return unit.CombatPart.GetAttr((EnumAttrType)Enum.Parse(typeof(EnumAttrType), name[1]));
			}
			object owner = name[0] == "skill" ? (object)skill : bullet;
			if (owner == null)
				return 0;
			var field = owner.GetType().GetField(name[1]);
			if (field == null)
				throw new FormatException("unknown field " + name[0] + "." + name[1]);
			return Convert.ToDouble(field.GetValue(owner), CultureInfo.InvariantCulture);
		}
	}
}

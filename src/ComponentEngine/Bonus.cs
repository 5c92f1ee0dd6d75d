namespace ComponentEngine
{
	/// <summary>
	/// One buff on an attribute: bType '*' multiplies by (1000 + iValue) thousandths, '+' adds iValue.
	/// </summary>
	public class Bonus
	{
		public int iRefid;
		public EnumAttrType attrName;
		public int iValue;
		public char bType;

		public static Bonus Clone(Bonus value)
		{
			return (Bonus)value.MemberwiseClone();
		}
	}
}

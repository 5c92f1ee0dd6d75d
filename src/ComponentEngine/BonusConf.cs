namespace ComponentEngine
{
	/// <summary>
	/// The range a buffed attribute is kept in, and the base attribute it is rebuilt from.
	/// </summary>
	public class BonusConf
	{
		public int iMinValue;
		public int iMaxValue;
		public EnumAttrType baseAttr;

		public BonusConf(int min, int max, EnumAttrType base_attr)
		{
			iMinValue = min;
			iMaxValue = max;
			baseAttr = base_attr;
		}
	}
}

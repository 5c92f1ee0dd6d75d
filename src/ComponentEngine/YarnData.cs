namespace ComponentEngine
{
	/// <summary>
	/// One entry on a unit's timeline: the affair or action, its meta, and whether it was cut short
	/// (a closed entry stays only as history until the fabric purges it).
	/// </summary>
	public class YarnData
	{
		public object userdata;
		public YarnMeta meta;
		public bool bClosed;

		public YarnData(object data, YarnMeta meta_info)
		{
			userdata = data;
			meta = meta_info;
		}
	}
}

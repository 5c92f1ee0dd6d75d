/// <summary>
/// Display style of one shop tab: a row of ti_shangcheng_peizhi.
/// </summary>
public class StoreShow
{
	public EStoreType Type;
	public byte bOutlineType;
	public byte bNamePos;
}

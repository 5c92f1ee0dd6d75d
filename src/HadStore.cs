/// <summary>
/// A saved purchase count ("guid,count" in STORE_STATE), applied to its store when the table loads.
/// </summary>
public class HadStore
{
	public int iStoreId;
	public int iBuyTime;
}

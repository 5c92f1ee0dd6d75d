/// <summary>
/// The item cost of an upgrade or unlock: one Goods, "propId[,count]" in the tables (count 1 when
/// left out, "~" for none).
/// </summary>
public class UpNeed
{
	public Goods goods;

	public void InitGoods(string str)
	{
		goods = null;
		if (str == null || str == string.Empty || str == "~")
			return;
		string[] kv = str.Split(',');
		int id, count = 1;
		if (!int.TryParse(kv[0], out id) || (kv.Length > 1 && !int.TryParse(kv[1], out count)))
			return;
		goods = new Goods();
		goods.iPropId = id;
		goods.NeedCount = count;
		PropsManager.GetPropBaseInfo(ref goods);
		goods.strCount = string.Format("0/{0}", count);
	}

	public void LoadIcon(bool free)
	{
		if (goods != null)
			goods.LoadIcon(free);
	}

	/// <summary>
	/// True when the player owns enough; refreshes goods.strCount. No cost is always met.
	/// </summary>
	public bool Check()
	{
		if (goods == null)
			return true;
		int had = PropsManager.GetPropsCount(goods.iPropId);
		goods.strCount = string.Format("{0}/{1}", had, goods.NeedCount);
		return had >= goods.NeedCount;
	}

	public void HandleUseGoods()
	{
		if (goods != null)
			PropsManager.HandleUseProps(goods.iPropId, goods.NeedCount);
	}

	public void HandleToGetGoods(int id)
	{
		if (goods != null)
			PropsManager.HandleToGetProps(goods.iPropId, id);
	}
}

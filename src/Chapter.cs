using System.Collections.Generic;

/// <summary>
/// A chapter of ti_pianzhang; its stages are added in table order, which is also the unlock order.
/// </summary>
public class Chapter
{
	public int iChapterID;
	public string strName;
	public string strIcon;
	public List<Scene> checkpoints;
}

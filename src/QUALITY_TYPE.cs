/// <summary>
/// Item quality (Goods.bQuality); blue and above count as high quality in the dig screens.
/// </summary>
public enum QUALITY_TYPE
{
	QUALITY_BLUE = 2
}

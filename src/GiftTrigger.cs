/// <summary>
/// When a gift prompt fires, parsed by GiftTip.ComputeTrigger: a type and its one parameter (a
/// stage or window id).
/// </summary>
public class GiftTrigger
{
	public GiftTip.ETrigger Type;
	public string Fir_parm;
}

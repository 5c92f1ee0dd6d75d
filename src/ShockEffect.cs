/// <summary>
/// A camera shake started start_point seconds late, lasting valid_time seconds, shock_rate swings a
/// second of shock_range units.
/// </summary>
public class ShockEffect
{
	public float start_point;
	public float valid_time;
	public float shock_rate;
	public float shock_range;

	public ShockEffect()
	{
	}

	public ShockEffect(ShockEffect shock)
	{
		start_point = shock.start_point;
		valid_time = shock.valid_time;
		shock_rate = shock.shock_rate;
		shock_range = shock.shock_range;
	}
}

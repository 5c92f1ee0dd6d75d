/// <summary>
/// A sound played start_point seconds late for valid_time seconds (-1: until stopped).
/// </summary>
public class SoundEffect
{
	public string asset;
	public float start_point;
	public float valid_time;
	public bool is_loop;
}

/// <summary>
/// How a bullet moves: speed in units a second, the arc height of a Line path, the turn speed in
/// degrees a second of an AutoTrack path.
/// </summary>
public class BulletPath
{
	public PathType type;
	public float speed;
	public float height;
	public float turn_speed;
}

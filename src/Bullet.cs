/// <summary>
/// A bullet: how it flies, the volume it hits with, the hit it gives, whom it may hit and its
/// effects. It lives valid_time seconds.
/// </summary>
public class Bullet
{
	public BulletTarget target = BulletTarget.Enemy;
	public float valid_time;
	public bool ignore_collision;
	public BulletPath path = new BulletPath();
	public Collision collision = new Collision();
	public Hit hit = new Hit();
	public VisualEffect visual_effect = new VisualEffect();
	public VisualEffect warn_effect = new VisualEffect();
	public SoundEffect sound;
	public ShockEffect shock;
}

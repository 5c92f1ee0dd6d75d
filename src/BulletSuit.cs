using System.Collections.Generic;

/// <summary>
/// A bullet and the emitters that fire it.
/// </summary>
public class BulletSuit
{
	public Bullet bullet;
	public List<Emiter> emiters = new List<Emiter>();
}

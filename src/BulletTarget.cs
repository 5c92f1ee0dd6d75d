/// <summary>
/// Which side a bullet targets: self, team or enemy, values 0 to 2.
/// </summary>
public enum BulletTarget
{
    Self,
    Team,
    Enemy,
}

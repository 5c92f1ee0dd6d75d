/// <summary>
/// Hit reactions where None is -1 and the others count from 0.
/// </summary>
public enum HitAnim
{
    None = -1,
    Fly,
    Stiff,
    Anim
}

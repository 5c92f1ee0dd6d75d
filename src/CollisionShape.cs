/// <summary>
/// Collision shape kinds, values 0 to 3 in declaration order.
/// </summary>
public enum CollisionShape
{
    Sphere,
    Square,
    Circular,
    Fan
}

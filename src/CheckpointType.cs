/// <summary>
/// Checkpoint kinds stored in a byte, values 0 through 4 in order.
/// </summary>
public enum CheckpointType : byte
{
    ENormal,
    EBoss,
    EGuardTower,
    EDestroyTower,
    EEscort
}

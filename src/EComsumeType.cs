/// <summary>
/// Consumption kinds; values 0 to 2, then 4 and 5, leaving 3 unassigned.
/// </summary>
public enum EComsumeType : int
{
    ERmb,
    EIngot,
    ECoins,
    EBossMoney = 4,
    EAthleticsMoney
}

/// <summary>
/// Daily mission kinds, explicitly numbered 1 through 5 as int.
/// </summary>
public enum DayMissionType : int
{
    ELevelUpEquipment = 1,
    ELevelUpPet = 2,
    ELevelUpPlayer = 3,
    EOpenCheckpoint = 4,
    EBuyCoins = 5
}

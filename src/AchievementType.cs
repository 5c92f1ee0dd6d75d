/// <summary>
/// Achievement categories stored as int, numbered explicitly and consecutively from 1 to 12.
/// </summary>
public enum AchievementType : int
{
    EPlayerLevel = 1,
    EFinishCheckpoint = 2,
    EEquipmentStar = 3,
    EEquipmentLevel = 4,
    EEquipmentCount = 5,
    ERMB = 6,
    ETenDigTime = 7,
    ECheckpointSumApp = 8,
    EMaxLevelSkillCount = 9,
    EClothCount = 10,
    EHeadCount = 11,
    EWeaponCount = 12
}

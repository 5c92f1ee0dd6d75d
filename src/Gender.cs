/// <summary>
/// Gender values stored as int: unknown 0, male 1, female 2.
/// </summary>
public enum Gender : int
{
    UNKNOW,
    MALE,
    FEMALE
}

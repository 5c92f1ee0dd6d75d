namespace ComponentEngine
{
	/// <summary>
	/// A unit's big type (DomeUnitCore.uType). Scene event and behaviour tree data give it as a number.
	/// </summary>
	public enum EUnitType
	{
		ENone = 0,
		EPlayer = 1,
		EMonster = 2,
		ENpc = 3,
		EPet = 4,
		ETower = 5,
		ECollection = 6,
		EMechansiam = 7,
		ESafeZone = 8,
		EStatue = 9,
		EVirtualPlayer = 10,
	}
}

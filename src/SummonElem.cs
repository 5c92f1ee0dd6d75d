/// <summary>
/// Only plays its effects on the unit: the summon itself is a scene event.
/// </summary>
public class SummonElem : BaseElem
{
}

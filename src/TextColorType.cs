/// <summary>
/// Colour index into the CommonText style arrays (the palette in CommonText.Load).
/// </summary>
public enum TextColorType
{
	LightYellow = 12
}

/// <summary>
/// Colour index into the CommonText style arrays (the palette in CommonText.Load); the name gives
/// the colour and the size the style array is meant for.
/// </summary>
public enum TextStyle
{
	white_18 = 0,
	white_30 = 0,
	yellow_20 = 5,
	gold_20 = 17
}

/// <summary>
/// Kind of hint box passed to IGUI.DrawHintBox; no screen draws one yet.
/// </summary>
public enum HintType
{
	ENone
}

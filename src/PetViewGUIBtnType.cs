/// <summary>
/// Button events of PetViewGUI.
/// </summary>
public enum PetViewGUIBtnType
{
	Close = 0,
	SelectSkill
}

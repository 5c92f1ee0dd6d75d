/// <summary>
/// Button events of PetGUI.
/// </summary>
public enum PetGUIBtnType
{
	Close = 0,
	SelectPet,
	SelectSkill,
	OpenBattle,
	LevelUp,
	GetGoods,
	HadPetGetGoods,
	ShowGoodsInfo
}

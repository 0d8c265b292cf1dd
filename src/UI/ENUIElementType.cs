// What an NUI element is, for the tutorial's pointers.
public enum ENUIElementType
{
	NONE,
	BACK_BUTTON,
	MAIN_BUTTON,
	PLUS_BUTTON,
	MISSIONS_BUTTON,
	MISSIONS_SCREEN,
	SHOP_ITEM,
	START_BUTTON
}

public enum ETutorialSprites
{
	NONE,
	FINGER,
	DEVICE
}

namespace Normandy.Player
{
	public enum ETypeDirectionEnter
	{
		ENTER_NONE_ROTATION,
		ENTER_ROTATION_180
	}
}

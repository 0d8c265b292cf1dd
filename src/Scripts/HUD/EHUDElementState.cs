public enum EHUDElementState
{
	Active,
	Disabled,
	Hidden
}

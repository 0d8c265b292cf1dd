public enum BlickMaterialType
{
	BLICK_TYPE_1,
	BLICK_TYPE_2,
	BLICK_TYPE_3
}

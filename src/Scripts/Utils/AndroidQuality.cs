/// <summary>
/// The class of an Android device, from the weakest to the strongest; Unknown when the device tells nothing.
/// </summary>
public enum AndroidQuality
{
	Unknown,
	SUPER_LOW,
	Basic,
	Low,
	Medium,
	High,
	Ultra
}

/// <summary>
/// Action needed to meet a requirement: upgrade, swap or buy.
/// </summary>
public enum RequirementType
{
	NeedUpgrade,
	NeedSwap,
	NeedBuy
}

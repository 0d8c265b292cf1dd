/// <summary>
/// Read-only reward description: type, ID, weight, amounts, container, name, prefab, shop item and
/// order.
/// </summary>
public interface IReward
{
    float RewardWeight { get; }
    RewardType RewardType { get; }
    string RewardId { get; }
    int BaseRewardAmount { get; }
    int RewardAmount { get; }
    string ContainerId { get; }
    string RewardName { get; }
    string RewardPrefab { get; }
    CommonShopItem CommonShopItem { get; }
    int RewardOrder { get; }
}

/*
 * A plain IReward data holder for weight, type, ids, amounts, name, prefab, shop item and order.
 */
using UnityEngine;

public class RewardObject : IReward
{
	public float RewardWeight
	{
		get; set;
	}
	public RewardType RewardType
	{
		get; set;
	}
	public string RewardId
	{
		get; set;
	}
	public int BaseRewardAmount
	{
		get; set;
	}
	public int RewardAmount
	{
		get; set;
	}
	public string ContainerId
	{
		get; set;
	}
	public string RewardName
	{
		get; set;
	}
	public string RewardPrefab
	{
		get; set;
	}
	public CommonShopItem CommonShopItem
	{
		get; set;
	}
	public int RewardOrder
	{
		get; set;
	}
}

/*
 * Empty subclass of CommonShopItemPlate that adds nothing to the plate.
 */
using UnityEngine;

public class ConsumableShopItemPlate : CommonShopItemPlate
{
	
}

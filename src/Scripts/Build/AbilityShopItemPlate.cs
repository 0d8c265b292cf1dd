/*
 * Empty subclass of CommonShopItemPlate that inherits all plate behaviour unchanged.
 */
using UnityEngine;

public class AbilityShopItemPlate : CommonShopItemPlate
{

}

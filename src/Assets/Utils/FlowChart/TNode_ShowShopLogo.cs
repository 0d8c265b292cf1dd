/*
 * Shows or hides the shop logo on activation, using the first ShopScreen found in the scene, which
 * must exist.
 */
using UnityEngine;

public class TNode_ShowShopLogo : TNode_Base 
{
  public bool show = true;
  
  public static string GetName()
  {
    return "Tutorial Show Shop Logo";
  }
  
  public override void Activate()
  {
    base.Activate();
    ShopScreen shop = GameObject.FindObjectOfType<ShopScreen>();
    shop.SetShowLogo(show);
  }
}

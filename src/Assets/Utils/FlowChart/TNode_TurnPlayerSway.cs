/*
 * On activation, sets the player's sway flag to swayEnabled, and does nothing when no player
 * instance exists.
 */
using UnityEngine;

public class TNode_TurnPlayerSway : TNode_Base
{
  public bool swayEnabled = true;

  public static string GetName()
  {
    return "Tutorial Turn Player Sway";
  }
  
  public override void Activate()
  {
    base.Activate();
    if (PlayerRoot.Exists)
    {
      PlayerRoot.Instance.SwayEnabled = swayEnabled;
    }
  }
}

/*
 * Gives every screen the Screen depth-order priority.
 */
using UnityEngine;

public abstract class NUIScreen : NUIWindow
{
    public override DepthOrderPriority GetDepthOrderPriority()
    {
        return DepthOrderPriority.Screen;
    }

    public override void Close()
    {
        base.Close();
    }
}

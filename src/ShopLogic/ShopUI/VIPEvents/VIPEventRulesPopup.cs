/*
 * A popup with only a close button. Awake wires the button to close the window, and Open shows the
 * popup.
 */
using UnityEngine;

public class VIPEventRulesPopup :
    NUIPopup
{
    public static VIPEventRulesPopup Open()
    {
        return NUIWindow.Open<VIPEventRulesPopup>();
    }

    protected virtual void Awake()
    {
        var closeButton = Util.FindComponentInChilds<UIBaseButton>(transform, "CloseButton");
        closeButton.onClick = () => Close();
    }
}

// Part of the stand-in for NGUI 2.x, written from the game's callers: a button that tints its target while pressed.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
    public float duration = 0.2f;
    Color mDefaultColor;
    bool mInit;

    public void OnPress(bool isPressed)
    {
        if (!enabled) return;
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        UIWidget w = target.GetComponent<UIWidget>();
        if (w == null) return;
        if (!mInit)
        {
            mInit = true;
            mDefaultColor = w.color;
        }
        TweenColor.Begin(target, duration, isPressed ? pressed : mDefaultColor);
    }
}

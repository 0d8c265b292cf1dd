// Part of the stand-in for NGUI 2.x, written from the game's callers: a bar whose foreground shows a value from 0 to 1,
// as the fill amount of a filled sprite, else by scaling the foreground's width.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public Transform foreground;
    [SerializeField] float rawValue = 1f;
    Vector3 mFullScale;
    bool mInit;

    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            rawValue = Mathf.Clamp01(value);
            if (foreground == null) return;
            UISprite sprite = foreground.GetComponent<UISprite>();
            if (sprite != null && sprite.type == UISprite.Type.Filled) sprite.fillAmount = rawValue;
            else
            {
                if (!mInit)
                {
                    mInit = true;
                    mFullScale = foreground.localScale;
                }
                foreground.localScale = new Vector3(mFullScale.x * rawValue, mFullScale.y, mFullScale.z);
            }
        }
    }
}

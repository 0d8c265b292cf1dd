// Part of the stand-in for NGUI 2.x, written from the game's callers: the top of the UI. It scales itself so that the
// screen is activeHeight UI pixels high (2 / activeHeight, the height of an orthographic camera of size 1).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    public int activeHeight
    {
        get
        {
            if (scalingStyle != Scaling.PixelPerfect) return Mathf.Max(2, manualHeight);
            return Mathf.Clamp(Screen.height, Mathf.Max(2, minimumHeight), Mathf.Max(minimumHeight, maximumHeight));
        }
    }

    // UI pixels per screen pixel.
    public float pixelSizeAdjustment { get { return (float)activeHeight / Mathf.Max(1, Screen.height); } }

    void Start() { Update(); }

    void Update()
    {
        float size = 2f / activeHeight;
        Vector3 ls = transform.localScale;
        if (ls.x != size || ls.y != size || ls.z != size) transform.localScale = new Vector3(size, size, size);
    }
}

// Part of the stand-in for NGUI 2.x, written from the game's callers: helpers for colors, cameras and the hierarchy.
using System.Globalization;
using UnityEngine;

public static class NGUITools
{
    // A color from six hex digits (RRGGBB) at offset; alpha 1.
    public static Color ParseColor(string text, int offset = 0)
    {
        int r = Hex(text, offset), g = Hex(text, offset + 2), b = Hex(text, offset + 4);
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    static int Hex(string text, int offset)
    {
        int v;
        return text != null && offset + 2 <= text.Length && int.TryParse(text.Substring(offset, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v) ? v : 0;
    }

    // The color as six hex digits (RRGGBB), the form of NGUI's [RRGGBB] text codes.
    public static string EncodeColor(Color c)
    {
        return Byte(c.r).ToString("X2") + Byte(c.g).ToString("X2") + Byte(c.b).ToString("X2");
    }

    static int Byte(float f) { return Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255); }

    // The camera that draws objects of this layer: a UICamera's first, else any camera on that layer.
    public static Camera FindCameraForLayer(int layer)
    {
        UICamera uiCam = UICamera.FindCameraForLayer(layer);
        if (uiCam != null && uiCam.cachedCamera != null) return uiCam.cachedCamera;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>()) if (cam.gameObject.layer == layer) return cam;
        return null;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
}

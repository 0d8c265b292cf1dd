// Part of the stand-in for NGUI 2.x, written from the game's callers: a bitmap font (a MonoBehaviour asset in NGUI 2.x).
// The art is blank, so text is measured plainly: every character is half the font size wide and a line is one size high.
using System;
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { None, Uncolored, Colored }

    internal const float CharWidth = 0.5f;

    // The printed size of the text in units of the font size, as NGUI 2.x gives it (multiply by the label's scale).
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle) { return Measure(text, encoding); }

    internal static Vector2 Measure(string text, bool encoding)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        string[] lines = text.Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Mathf.Max(longest, StripSymbols(line, encoding).Length);
        return new Vector2(longest * CharWidth, lines.Length);
    }

    // Takes out NGUI's color codes ([RRGGBB] and [-]) when encoding is on.
    internal static string StripSymbols(string text, bool encoding)
    {
        if (!encoding || text.IndexOf('[') < 0) return text;
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') { i += 2; continue; }
                if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6)) { i += 7; continue; }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }

    static bool IsHex(string s, int start, int count)
    {
        for (int i = start; i < start + count; i++) if (!Uri.IsHexDigit(s[i])) return false;
        return true;
    }
}

// Part of the stand-in for NGUI 2.x, written from the game's callers: a text widget. It keeps its text and style;
// its printed size and line wrapping are measured plainly (see UIFont), nothing is drawn.
using System;
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    // The game's localization hook on its labels: setting Id shows that text (keys are not translated here).
    [Serializable]
    public class LocalizedText
    {
        [SerializeField] string mId;
        [NonSerialized] internal UILabel label;

        public string Id
        {
            get { return mId; }
            set { mId = value; if (label != null && !string.IsNullOrEmpty(value)) label.text = value; }
        }
    }

    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    [SerializeField] int mMaxLineWidth;
    [SerializeField] int mMaxLineCount;
    [SerializeField] bool mShrinkToFit;
    [SerializeField] bool mEncoding = true;
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] Vector2 mEffectDistance = Vector2.one;
    [SerializeField] LocalizedText mLocalizedText = new LocalizedText();

    public string text { get { return mText; } set { value = value ?? ""; if (mText != value) { mText = value; mChanged = true; } } }
    public UIFont font { get { return mFont; } set { mFont = value; mChanged = true; } }
    public int lineWidth { get { return mMaxLineWidth; } set { mMaxLineWidth = value; mChanged = true; } }
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; mChanged = true; } }
    public bool shrinkToFit { get { return mShrinkToFit; } set { mShrinkToFit = value; mChanged = true; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; mChanged = true; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; mChanged = true; } }
    // The font size: the label's scale.
    public float BaseScale { get { return cachedTransform.localScale.y; } set { cachedTransform.localScale = new Vector3(value, value, 1f); mChanged = true; } }
    public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; mChanged = true; } }

    public LocalizedText localizedText
    {
        get { if (mLocalizedText != null) mLocalizedText.label = this; return mLocalizedText; }
        set { mLocalizedText = value; }
    }

    // The text as printed: wrapped at lineWidth (in pixels, the label's scale being its font size) and cut at maxLineCount.
    public string processedText
    {
        get
        {
            float size = cachedTransform.localScale.x;
            if (mMaxLineWidth <= 0 || size <= 0f) return Cut(mText);
            int maxChars = Mathf.Max(1, Mathf.FloorToInt(mMaxLineWidth / (size * UIFont.CharWidth)));
            StringBuilder sb = new StringBuilder();
            string[] lines = mText.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                if (i > 0) sb.Append('\n');
                int lineLength = 0;
                bool first = true;
                foreach (string word in line.Split(' '))
                {
                    int length = UIFont.StripSymbols(word, mEncoding).Length;
                    if (!first && lineLength + 1 + length > maxChars)
                    {
                        sb.Append('\n');
                        lineLength = 0;
                    }
                    else if (!first)
                    {
                        sb.Append(' ');
                        lineLength++;
                    }
                    sb.Append(word);
                    lineLength += length;
                    first = false;
                }
            }
            return Cut(sb.ToString());
        }
    }

    string Cut(string s)
    {
        if (mMaxLineCount <= 0) return s;
        string[] lines = s.Split('\n');
        return lines.Length <= mMaxLineCount ? s : string.Join("\n", lines, 0, mMaxLineCount);
    }

    public override Vector2 relativeSize { get { return UIFont.Measure(processedText, mEncoding); } }
}

/*
 * A progress bar with an arrow kept at the end of the filled part, shifted by arrowOffset and
 * placed at z -5. The bar width it reports never falls below 20.
 */
using UnityEngine;

public class XPProgressBar : UIProgressBarWithBack {
    private UISprite _arrow;
    public Vector2 arrowOffset = Vector2.zero;

    protected override void Awake() {
        Util.GetComponent(this, out _arrow, "Arrow");

        base.Awake();
    }

    protected override void UpdateState() {
        base.UpdateState();
        Vector2 barScale = bar.cachedTransform.localScale;
        Vector2 barOffset = Vector2.Scale(bar.pivotOffset, barScale);
        Vector2 arrowOffset = barOffset + new Vector2(GetBarWidth(),0) + this.arrowOffset;
        _arrow.cachedTransform.localPosition = bar.cachedTransform.localPosition + new Vector3(arrowOffset.x, arrowOffset.y, -5);
    }

    public override float GetBarWidth() {
        return Mathf.Max(base.GetBarWidth(), 20);
    }
}

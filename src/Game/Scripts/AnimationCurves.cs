/*
 * Holds four curves, X, Y, S and R. Each curve has a Vector2 whose x scales the curve's output and
 * whose y scales the input time. A curve with fewer than two keys counts as unused. Apply writes
 * local x, y, uniform scale and z rotation onto a transform, and keeps the current value for any
 * unused curve. ApplyAlpha sets a widget's alpha, clamped to 0..1, from the first used curve in X,
 * Y, S, R order. Each Sample method returns one scaled value, or 0 when its curve is unused.
 */
using UnityEngine;

[System.Serializable]
public class AnimationCurves {

    public Transform affectedTransform;
	/// <summary>
	/// x multiplies the result and y multiplies the time: XScale (2, 0.5) at time 4 gives 2 *
	/// X.Evaluate(2).
	/// </summary>
	public Vector2 XScale = Vector2.one;
	public Vector2 YScale = Vector2.one;
	public Vector2 SScale = Vector2.one;
	public Vector2 RScale = Vector2.one;
    public AnimationCurve X = new AnimationCurve ();
    public AnimationCurve Y = new AnimationCurve ();
    public AnimationCurve S = new AnimationCurve ();
    public AnimationCurve R = new AnimationCurve ();
    
    public void Apply(Transform t, float animationTime) {
        Vector3 newPosition = t.localPosition;
        Vector3 newScale = t.localScale;
        Quaternion newRotation = t.localRotation;

        // A curve with zero or one key is skipped, so it cannot pin a value.
        if (X.keys.Length > 1) {
            newPosition.x = XScale.x * X.Evaluate (animationTime * XScale.y);
        }
        if (Y.keys.Length > 1) {
			newPosition.y = YScale.x * Y.Evaluate (animationTime * YScale.y);
        }
        if (S.keys.Length > 1) {
			// Sets all three axes, z included, to the same value.
			newScale = Vector3.one *SScale.x* S.Evaluate (animationTime* SScale.y);
        }
        if (R.keys.Length > 1) {
			// Replaces the whole local rotation with a pure z rotation, so any x or y tilt is
			// dropped.
			newRotation = Quaternion.Euler (new Vector3 (0, 0, RScale.x * R.Evaluate (animationTime*RScale.y)));
        }

        t.localPosition = newPosition;
        t.localScale = newScale;
        t.localRotation = newRotation;
    }
	
    public void ApplyAlpha(UIWidget widget, float animationTime) {
        Color newColor = widget.color;
        
        // The else-if chain means only one curve drives alpha; if none has two keys, the alpha
        // stays as it was.
        if (X.keys.Length > 1) {
			newColor.a = Mathf.Clamp01( XScale.x * X.Evaluate (animationTime * XScale.y));
        }
        else if (Y.keys.Length > 1) {
			newColor.a = Mathf.Clamp01( YScale.x * Y.Evaluate (animationTime * YScale.y));
        }
        else if (S.keys.Length > 1) {
			newColor.a = Mathf.Clamp01(SScale.x* S.Evaluate (animationTime* SScale.y));
        }
        else if (R.keys.Length > 1) {
			newColor.a = Mathf.Clamp01(RScale.x *R.Evaluate (animationTime*RScale.y));
        }

        widget.color = newColor;
    }
    
    /// <summary>
    /// A return of 0 can mean either an unused curve or a curve that evaluates to 0.
    /// </summary>
    public float SampleX(float animationTime) {
        if (X.keys.Length > 1) {
			return XScale.x * X.Evaluate (animationTime*XScale.y);
        }
        
        return 0;
    }
    
    public float SampleY(float animationTime) {
        if (Y.keys.Length > 1) {
			return YScale.x * Y.Evaluate (animationTime*YScale.y);
        }
        
        return 0;
    }
    
    public float SampleS(float animationTime) {
        if (S.keys.Length > 1) {
			return SScale.x * S.Evaluate (animationTime*SScale.y);
        }
        
        return 0;
    }
    
    public float SampleR(float animationTime) {
        if (R.keys.Length > 1) {
			return RScale.x * R.Evaluate (animationTime*RScale.y);
        }
        
        return 0;
    }
}

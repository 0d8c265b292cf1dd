using UnityEngine;

public static class Interpolators
{
	public enum EasingType
	{
		Linear,
		QuadraticIn,
		QuadraticOut,
		CubicIn,
		CubicOut,
		SinusoidalIn,
		SinusoidalOut,
		ExponentialIn,
		ExponentialOut,
		BackIn,
		BackOut,
		BounceOut
	}

	// Penner's form: time t of duration d, from b by c.
	public static float cubicOut(float t, float b, float c, float d = 1f)
	{
		t = t / d - 1f;
		return c * (t * t * t + 1f) + b;
	}

	// The eased factor (0..1) of a linear factor (0..1).
	public static float Ease(EasingType type, float t)
	{
		switch (type)
		{
			case EasingType.QuadraticIn: return t * t;
			case EasingType.QuadraticOut: return t * (2f - t);
			case EasingType.CubicIn: return t * t * t;
			case EasingType.CubicOut: return cubicOut(t, 0f, 1f);
			case EasingType.SinusoidalIn: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EasingType.SinusoidalOut: return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EasingType.ExponentialIn: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EasingType.ExponentialOut: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EasingType.BackIn: return t * t * (2.70158f * t - 1.70158f);
			case EasingType.BackOut: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
			case EasingType.BounceOut: return BounceOut(t);
			default: return t;
		}
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}

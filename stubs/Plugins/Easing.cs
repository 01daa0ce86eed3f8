// Stand-in helper shared by the NGUI 2.x and iTween stand-ins: the standard easing curves (Penner's equations)
// mapping a time fraction 0..1 to a progress fraction (0 at the start, 1 at the end).
using System;

internal static class Easing
{
	const float HalfPi = MathF.PI * 0.5f;
	const float Back = 1.70158f;

	public static float Linear(float t) { return t; }

	public static float InPow(float t, int p) { return Pow(t, p); }
	public static float OutPow(float t, int p) { return 1f - Pow(1f - t, p); }
	public static float InOutPow(float t, int p) { return t < 0.5f ? Pow(2f * t, p) * 0.5f : 1f - Pow(2f - 2f * t, p) * 0.5f; }

	public static float InSine(float t) { return 1f - MathF.Cos(t * HalfPi); }
	public static float OutSine(float t) { return MathF.Sin(t * HalfPi); }
	public static float InOutSine(float t) { return 0.5f - 0.5f * MathF.Cos(t * MathF.PI); }

	public static float InExpo(float t) { return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f)); }
	public static float OutExpo(float t) { return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t); }
	public static float InOutExpo(float t) { return t < 0.5f ? InExpo(2f * t) * 0.5f : 0.5f + OutExpo(2f * t - 1f) * 0.5f; }

	public static float InCirc(float t) { return 1f - MathF.Sqrt(MathF.Max(0f, 1f - t * t)); }
	public static float OutCirc(float t) { return MathF.Sqrt(MathF.Max(0f, 1f - (1f - t) * (1f - t))); }
	public static float InOutCirc(float t) { return t < 0.5f ? InCirc(2f * t) * 0.5f : 0.5f + OutCirc(2f * t - 1f) * 0.5f; }

	public static float InBack(float t) { return t * t * ((Back + 1f) * t - Back); }
	public static float OutBack(float t) { return 1f - InBack(1f - t); }
	public static float InOutBack(float t) { return t < 0.5f ? InBack(2f * t) * 0.5f : 0.5f + OutBack(2f * t - 1f) * 0.5f; }

	// A decaying sine that overshoots and settles on the end value.
	public static float OutElastic(float t)
	{
		if (t <= 0f || t >= 1f) return t;
		const float period = 0.3f;
		return MathF.Pow(2f, -10f * t) * MathF.Sin((t - period / 4f) * (2f * MathF.PI) / period) + 1f;
	}
	public static float InElastic(float t) { return 1f - OutElastic(1f - t); }
	public static float InOutElastic(float t) { return t < 0.5f ? InElastic(2f * t) * 0.5f : 0.5f + OutElastic(2f * t - 1f) * 0.5f; }

	public static float OutBounce(float t)
	{
		const float k = 7.5625f;
		if (t < 1f / 2.75f) return k * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}
	public static float InBounce(float t) { return 1f - OutBounce(1f - t); }
	public static float InOutBounce(float t) { return t < 0.5f ? InBounce(2f * t) * 0.5f : 0.5f + OutBounce(2f * t - 1f) * 0.5f; }

	// Overshoots a little with a damped wobble, then settles.
	public static float Spring(float t)
	{
		if (t >= 1f) return 1f;
		return 1f - MathF.Cos(t * 2.5f * MathF.PI) * MathF.Exp(-4f * t) * (1f - t);
	}

	static float Pow(float t, int p)
	{
		float r = 1f;
		for (int i = 0; i < p; i++) r *= t;
		return r;
	}
}

// Stand-in helper for the iTween stand-in: the standard easing curves (Penner's equations)
// mapping a time fraction 0..1 to a progress fraction (0 at the start, 1 at the end).
using System;

internal static class Easing
{
	const float HalfPi = MathF.PI * 0.5f;
	const float Back = 1.70158f;

	public static float InPow(float t, int p) { return Pow(t, p); }
	public static float InOutPow(float t, int p) { return t < 0.5f ? Pow(2f * t, p) * 0.5f : 1f - Pow(2f - 2f * t, p) * 0.5f; }

	public static float InSine(float t) { return 1f - MathF.Cos(t * HalfPi); }

	public static float OutExpo(float t) { return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t); }

	public static float InBack(float t) { return t * t * ((Back + 1f) * t - Back); }

	// A decaying sine that overshoots and settles on the end value.
	public static float OutElastic(float t)
	{
		if (t <= 0f || t >= 1f) return t;
		const float period = 0.3f;
		return MathF.Pow(2f, -10f * t) * MathF.Sin((t - period / 4f) * (2f * MathF.PI) / period) + 1f;
	}

	static float Pow(float t, int p)
	{
		float r = 1f;
		for (int i = 0; i < p; i++) r *= t;
		return r;
	}
}

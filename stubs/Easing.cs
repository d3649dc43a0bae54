// Stand-in for the Easing helper the game uses (static classes of easing curves, t in 0..1 -> 0..1).
// Only the curves the game calls; standard easing formulas.
using System;

public static class Easing
{
	public static class Linear
	{
		public static float easeIn(float t) { return t; }
		public static float easeInOut(float t) { return t; }
	}

	public static class Sinusoidal
	{
		public static float easeIn(float t) { return 1f - (float)Math.Cos(t * Math.PI / 2.0); }
	}

	public static class Exponential
	{
		public static float easeIn(float t) { return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1.0)); }
		public static float easeOut(float t) { return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t); }
	}

	public static class Circular
	{
		public static float easeOut(float t) { float u = t - 1f; return (float)Math.Sqrt(Math.Max(0f, 1f - u * u)); }
	}

	public static class Back
	{
		const float s = 1.70158f;
		public static float easeOut(float t) { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
	}
}

// Stand-in for UnityEngine's Mathf: float maths helpers as Unity has them.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
		public const float Infinity = float.PositiveInfinity;
		public static float Abs(float f) => MathF.Abs(f);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Cos(float f) => MathF.Cos(f);
		public static float Tan(float f) => MathF.Tan(f);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}
}

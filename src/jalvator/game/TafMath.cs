/*
 * Constants for angles in radians: π, 2π, π/2 and 3π/2.
 */
using System;

namespace jalvator.game
{
	// 角度計算用の定数
	public static class TafMath
	{
		public const double PI = Math.PI;
		public const double PI2 = Math.PI * 2.0;
		public const double PIH = Math.PI * 0.5;
		public const double PI3H = Math.PI * 1.5;
	}
}

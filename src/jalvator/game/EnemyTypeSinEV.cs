/*
 * Moves an enemy left at mov_s while its y swings on a sine wave around base_y with amplitude
 * rang, and spins its body. The phase sa is a 16-bit angle where 65536 is a full turn, advanced by
 * ±512 per move, or 128 moves per cycle. It advances only once the next x is left of AREA_R. The
 * body angle uses 1024 units per turn and changes by ±16 per move.
 */
namespace jalvator.game
{
	using System;

	// EnemyTypeSinCellValidation
	public class EnemyTypeSinEV : EnemyCell
	{
		// constant
		protected const double CHECK_PR = 26;
		protected const double CHECK_CR = 31;
		protected const double CHECK_FR = 25;
		const float SPEED_MOVE = 3.0f;
		const float SPEED_MAX = 7.0f;
		const float ANGLE_HEX = (1024 / 359.9999f / ((float)Math.PI / 180f));

		// variables
		private double base_y;
		private double rang;
		private int sa;
		private int rs;
		private double ator;
		private int angle;
		private int rol;
		
		// constructor
		public EnemyTypeSinEV(EnemyCellParam p)
			: base(p, 11)
		{
			initCheckEV(CHECK_PR, CHECK_CR, CHECK_FR);
			// move area
			mov_s = SPEED_MOVE + p.round * 0.035f + p.count * 0.001f;
			if (mov_s > SPEED_MAX) {
				mov_s = SPEED_MAX;
			}
			int pat = p.v;
			// Even patterns, or count 0, start at phase 0xC000 (sine -1); odd ones start at 0x4000
			// (sine +1) with the opposite turn direction.
			if ((pat & 1) == 0 || p.count == 0) {
				sa = 0xC000;
				rs = 512;
				rol = -16;
			}
			else {
				sa = 0x4000;
				rs = -512;
				rol = 16;
			}
			// A negative radius uses its size as amplitude and starts at phase 0, on base_y
			// itself.
			if (p.r < 0) {
				rang = -p.r;
				sa = 0;
			}
			else {
				rang = p.r;
			}
			// Converts the 16-bit phase to radians.
			ator = (2 * Math.PI / 65536);
			base_y = p.y;
			mov_x = -mov_s;
			mov_y = 0;
			setSProtaion();
			angle = (int)(body.rotation * ANGLE_HEX);
			initPart();
		}

		// move
		protected override RESULT move(double px, double py)
		{
			double tx = pos_x + mov_x;
			if (tx < AREA_R) {
				sa = (sa + rs) & 0xFFFF;
			}
			double ty = base_y + rang * Math.Sin(sa * ator);
			angle = (angle + rol) & 1023;
			// 0.0061 is about 2π/1024, turning the 0..1023 angle back into radians.
			body.rotation = angle * 0.0061f;
			return moveSet(tx, ty, px, py);
		}
	}
}

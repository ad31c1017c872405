namespace jalvator.game
{
	using System;

	// EnemyTypeAimCellValidation : flies at heading v [deg], then turns to the ship
	public class EnemyTypeAimEV : EnemyCell
	{
		// constant
		protected const double CHECK_PR = 20;
		protected const double CHECK_CR = 30;
		protected const double CHECK_FR = 25;
		const float SPEED_MOVE = 4.0f;
		const float SPEED_MAX = 12.0f;
		const double ROL_SPEED = Math.PI / 180;		// turn per frame
		const double AIM_COS = 0.9998;				// facing the ship

		// constructor
		public EnemyTypeAimEV(EnemyCellParam p)
			: base(p, 10)
		{
			initCheckEV(CHECK_PR, CHECK_CR, CHECK_FR);
			// move area
			mov_s = SPEED_MOVE + p.round * 0.08f + p.count * 0.2f;
			if (mov_s > SPEED_MAX) {
				mov_s = SPEED_MAX;
			}
			// v is a heading in degrees.
			double r = p.v * Math.PI / 180;
			mov_x = mov_s * Math.Cos(r);
			mov_y = mov_s * Math.Sin(r);
			setSProtaion();
			initPart();
		}

		// move
		protected override RESULT move(double px, double py)
		{
			// turn to the ship until passing it
			if (px > 0 && pos_x > px && !isAngleCos(px, py, AIM_COS)) {
				setMovRol(isDirside(px, py) ? -ROL_SPEED : ROL_SPEED);
				setSProtaion();
			}
			return moveSet(pos_x + mov_x, pos_y + mov_y, px, py);
		}
	}
}

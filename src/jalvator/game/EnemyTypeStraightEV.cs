/*
 * Variant of the straight enemy whose overridden init runs from the base constructor, using the EV
 * hit check and its own speed constants. The horizontal speed is split into thirds by down (from
 * p.v). Each callEvent lowers the speed one step until down reaches 2.
 */
namespace jalvator.game
{
	// EnemyTypeStraightCellValidation
	public class EnemyTypeStraightEV : EnemyTypeStraight
	{
		// constant
		const float SPEED_MOVE = 3.8f;
		const float SPEED_MAX = 12f;

		// variables
		private int down;

		// constructor
		public EnemyTypeStraightEV(EnemyCellParam p)
			: base(p)
		{
		}

		// initialize
		protected override void init(EnemyCellParam p)
		{
			initCheckEV(CHECK_PR, CHECK_CR, CHECK_FR);
			// move area
			mov_s = SPEED_MOVE + p.round * 0.08f + p.count * 0.2f;
			if (mov_s > SPEED_MAX) {
				mov_s = SPEED_MAX;
			}
			down = p.v;
			// down 0 gives full speed, 1 gives two thirds and 2 gives one third; e.g. mov_s 6 with
			// down 1 gives mov_x -4.
			mov_x = -mov_s * (3 - down) / 3;
		}

		// event
		public override void callEvent()
		{
			if (down < 2) {
				down++;
				mov_x = -mov_s * (3 - down) / 3;
			}
		}
	}
}

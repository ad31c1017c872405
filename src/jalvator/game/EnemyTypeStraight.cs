/*
 * Moves an enemy straight left at a speed that grows with round and count, halved when p.f is set.
 * Its sprite pattern cycles 0-1-2-3-3-2-1-0 over time. callEvent halves the speed once.
 */
namespace jalvator.game
{
	// EnemyTypeStraightCell
	public class EnemyTypeStraight : EnemyCell
	{
		// constant
		protected const double CHECK_PR = 20;
		protected const double CHECK_CR = 30;
		protected const double CHECK_FR = 27;
		const float SPEED_MOVE = 4.0f;
		const float SPEED_MAX = 12.0f;

        // variables
        private bool half;
		private int[] pat_tbl = { 0, 1, 2, 3, 3, 2, 1, 0 };
        
		// constructor
		public EnemyTypeStraight(EnemyCellParam p)
			: base(p, 7)
		{
			init(p);
			mov_y = 0;
			// body settings
			setSProtaion();
			// part
			initPart();
			// light
			light.f_scal = true;
		}

		// initialize
		protected override void init(EnemyCellParam p)
		{
			initCheck(CHECK_PR, CHECK_CR, CHECK_FR);
			// move area
			mov_s = SPEED_MOVE + p.round * 0.09f + p.count * 0.27f;
			if (mov_s > SPEED_MAX) {
				mov_s = SPEED_MAX;
			}
			half = p.f;
			if (half) {
				mov_s /= 2;
			}
			mov_x = -mov_s;
		}
		
		// move
		protected override RESULT move(double px, double py)
		{
			// pattern
			setPattern(pat_tbl[(time_pass >> 7) & 7]);
			return moveSet(pos_x + mov_x, pos_y, px, py);
		}

		// event
		public override void callEvent()
		{
			// half guards the halving so repeated events slow it only once.
			if (half == false) {
				half = true;
				mov_x /= 2;
			}
		}
	}
}

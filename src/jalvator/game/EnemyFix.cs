/*
 * Keeps the pile of enemies fixed at the deadline: setFix, or a check that finds contact, adds a
 * cell; update runs every cell against the player's position and drops erased ones; setFall and
 * checkBoss pass on to every cell; init empties the pile.
 */
namespace jalvator.game
{
	using System.Collections.Generic;

	// check result
	public enum EnemyFixResult {
		NONE, TOUCH, ALERT1, ALERT2, OUT
	}

	// EnemyFix : enemies fixed to the deadline
	public class EnemyFix
	{
		// constant
		protected const float LAYER_STEP = 0.0001f;

		// variables
		private List<EnemyFixCell> cells;
		private Player player;

		// constructor
		public EnemyFix(AppBaseParam p, Player player)
		{
			this.player = player;
			cells = new List<EnemyFixCell>();
		}

		// initialize
		public void init()
		{
			cells.Clear();
		}

		// update
		public void update(int pt)
		{
			// x = -1 stands for no player, and after a HIT the remaining cells of the same pass
			// also get -1.
			double x = player.isLive() ? player.pos_x : -1;
			double y = player.pos_y;
			cells.RemoveAll(cell => {
				switch (cell.update(pt, x, y)) {
				case EnemyFixCell.RESULT.HIT:
					player.setExpl();
					x = -1;
					break;
				case EnemyFixCell.RESULT.ERASE:
					return true;
				}
				return false;
			});
		}

		// draw
		public void draw()
		{
			foreach (EnemyFixCell cell in cells) {
				cell.draw();
			}
		}

		// fix an enemy
		public void setFix(EnemyCell enemy)
		{
			// The depth offset grows with the pile size, so the fourth cell gets 3 × 0.0001 =
			// 0.0003 and sits deeper than the earlier ones while none is erased.
			cells.Add(new EnemyFixCell(enemy, LAYER_STEP * cells.Count));
		}

		// an enemy touching a fixed one is fixed too
		public EnemyFixResult check(EnemyCell enemy)
		{
			EnemyFixResult result = EnemyFixResult.NONE;
			// Stops at the first cell that reports contact; any result but NONE also fixes the
			// enemy, so it joins the pile.
			foreach (EnemyFixCell cell in cells) {
				result = cell.check(enemy.pos_x, enemy.pos_y, enemy.chk_fix_r);
				if (result != EnemyFixResult.NONE) {
					break;
				}
			}
			if (result != EnemyFixResult.NONE) {
				setFix(enemy);
			}
			return result;
		}

		// all fall
		public void setFall()
		{
			foreach (EnemyFixCell cell in cells) {
				cell.setFall();
			}
		}

		// boss shoot
		public void checkBoss(double x, double y, double s)
		{
			foreach (EnemyFixCell cell in cells) {
				cell.checkBoss(x, y, s);
			}
		}
	}
}

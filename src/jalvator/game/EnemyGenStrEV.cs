/*
 * Spawns straight-moving enemies, two per wave of the leader type, within a band that widens over
 * the first four rounds. setSlow raises the slowdown level passed to the wave's later spawns.
 */
using System;

// 敵発生処理

namespace jalvator.game
{
	// まっすぐザコ
	public class EnemyGenStrEV : EnemyGenStr
	{
		private const double LIMIT_SIZE = 64.0;	// 制限サイズ
		private const double LIMTT_LEAD = 32.0;	// 誘導敵制限サイズ

		protected int sub_num;
		private int	slow;
		private double base_y;
		private double rnd_y;
		private double lead_y;

		public EnemyGenStrEV(Enemy mgr, System.Random rnd) : base(mgr, rnd)
		{
		}

		public override void reset( int pt )
		{
			base.reset( pt );

			slow = 0;

			if( count == 0 ){
				max = 7;
			}else{
				max = 7 + count*2;
			};

			// The first leader index is limited to 0 through round (or max - 1). The second may be
			// any other index and is redrawn until it differs.
			leader_num = rnd.Next( (round<max) ? round+1 : max );
			do
			{
				sub_num = rnd.Next( max );
			} while( sub_num == leader_num );

			if( round < 4 ){
				// Round 0 leaves a 64-pixel margin on each side, plus a further 32 for leaders;
				// round 3 leaves 40 and 20. From round 4 the full area is used.
				double l = LIMIT_SIZE * (double)(8-round) / 8.0;
				base_y = (POS_Y + l);
				rnd_y = (AREA_Y - l * 2.0);
				lead_y = LIMTT_LEAD * (double)(8-round) / 8.0;
			}else{
				base_y = POS_Y;
				rnd_y = AREA_Y;
				lead_y = 0.0;
			}
			wait = 450 - round * 2;

			instant();
		}

		public override void create()
		{
			prm.v = slow;

			if( (leader_num == num) || (sub_num == num) ){
				prm.y = base_y + lead_y + (float)((rnd_y-lead_y*2.0)*rnd.NextDouble());
				mgr.addEnemy( new EnemyTypeLeaderEV( prm ) );
			}else{
				prm.y = base_y + (float)(rnd_y*rnd.NextDouble());
				mgr.addEnemy( new EnemyTypeStraightEV( prm ) );
			}
		}

		// 減速
		public override void setSlow()
		{
			// Capped at 2 and reset to 0 by reset. For leaders, level 2 means one third of normal
			// speed.
			if( slow < 2 ){
				slow++;
			}
		}
	}
}

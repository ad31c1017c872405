/*
 * Spawns a wave of aiming enemies; the wave's size and speed spread grow with the boss count kept
 * in GameInfo.
 */
using System;

// 敵発生処理

namespace jalvator.game
{
	//──────────────────────────────────────────────────────────────────

	public class EnemyGenAimEV : EnemyGenerate
	{
		private const int CNT_MAX = 10;
		public const int MOV_MAX = 90;
		public const int RND_MIN = 30;
		private const int RND_MAX = 60;

		private int rnd_max;

		public EnemyGenAimEV(Enemy mgr, System.Random rnd) : base(mgr, rnd)
		{
		}

		public override void reset( int pt )
		{
			base.reset( pt );

			// The wave holds 5 plus the number of bosses beaten, capped at 10. rnd_max ends
			// between 30 and 90; with 3 bosses it is 36, so create draws v from 90 to 125.
			max = 5 + mgr.ginf.bscnt;
			if( max > CNT_MAX ){
				max = CNT_MAX;
			};
			rnd_max = mgr.ginf.bscnt*2;
			if( rnd_max > RND_MAX ){
				rnd_max = RND_MAX;
			};
			rnd_max += RND_MIN;
			wait = 600 - round * 2;

			instant();
		}

		public override void create()
		{
			prm.y = POS_Y + (float)(AREA_Y * rnd.NextDouble());
			prm.v = MOV_MAX + rnd.Next(rnd_max);
			mgr.addEnemy( new EnemyTypeAimEV( prm ) );
		}
	}
}

/*
 * Spawns rush enemies at random heights; round and count set the wave size and spacing.
 */
using System;

// 敵発生処理

namespace jalvator.game
{
	// 移動ラッシュ
	public class EnemyGenRushEV : EnemyGenRush
	{
		public EnemyGenRushEV(Enemy mgr, System.Random rnd) : base(mgr, rnd)
		{
		}

		public override void reset( int pt )
		{
			base.reset( pt );

			// Integer division raises the size by 2 every 7 rounds, capped at 4. Round 15 with
			// count 4 gives 4 + 8 + 2 = 14 enemies and a wait of 440.
			max = round / 7 * 2;
			if( max > 4 ){
				max = 4;
			};
			max += 8 + count/3 * 2;
			wait = 500 - round * 4;

			instant();
		}

		public override void create()
		{
			prm.y = POS_Y + (float)(AREA_Y * rnd.NextDouble());
			mgr.addEnemy( new EnemyTypeRushEV( prm ) );
		}
	}
}

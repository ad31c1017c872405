/*
 * Spawns a wave of sine-path enemies that all share one random centre height and radius, and
 * numbers them by spawn order.
 */
using System;

// 敵発生処理

namespace jalvator.game
{
	//──────────────────────────────────────────────────────────────────

	// サイン上
	public class EnemyGenSinEV : EnemyGenerate
	{
		public const double R_DEF = 128.0;
		private const double R_MIN = 16.0;	// ランダム最小
		private const double R_RND = 0.48;	// ランダム率

		protected float base_y;
		protected double sin_r;

		public EnemyGenSinEV(Enemy mgr, System.Random rnd) : base(mgr, rnd)
		{
		}

		public override void reset( int pt )
		{
			base.reset( pt );

			max = round / 7 * 2;
			if( max > 4 ){
				max = 4;
			};
			max += 4 + count*2;
			wait = 450 - round * 2;

			// 高さランダム
			sin_r = R_DEF;
			rnd.NextDouble();
			// Keeps base_y at least sin_r (128) away from both edges of the spawn area by drawing
			// only within the band between those margins.
			base_y = POS_Y + (float)(sin_r + (AREA_Y - sin_r*2.0) * rnd.NextDouble());

			instant();
		}

		public override void create()
		{
			prm.y = base_y;
			prm.r = sin_r;
			prm.v = num;

			mgr.addEnemy( new EnemyTypeSinEV( prm ) );
		}
	}
}

/*
 * Spawns vertex enemies at random heights; a wave holds 5 plus count enemies.
 */
using System;

// 敵発生処理

namespace jalvator.game
{
	public class EnemyGenVertexEV : EnemyGenVertex
	{
		public EnemyGenVertexEV(Enemy mgr, System.Random rnd) : base(mgr, rnd)
		{
		}

		public override void reset( int pt )
		{
			base.reset( pt );

			if( count == 0 ){
				max = 5;
			}else{
				max = 5 + count;
			}
			// The spacing drops by 10 each round, so round 20 gives 600.
			wait = 800 - round * 10;

			instant();
		}

		public override void create()
		{
			prm.y = POS_Y + (float)(AREA_Y * rnd.NextDouble());
			mgr.addEnemy( new EnemyTypeVertexEV( prm ) );
		}
	}
}

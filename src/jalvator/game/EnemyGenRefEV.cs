/*
 * Spawns reflecting enemies, each at a random height within the spawn area.
 */
using System;

// 敵発生処理

namespace jalvator.game
{
	// 反射
	public class EnemyGenRefEV : EnemyGenRef
	{
		public EnemyGenRefEV(Enemy mgr, System.Random rnd) : base(mgr, rnd)
		{
		}

		public override void create()
		{
			prm.y = POS_Y + (float)(AREA_Y * rnd.NextDouble());
			mgr.addEnemy( new EnemyTypeReflectEV( prm ) );
		}
	}
}

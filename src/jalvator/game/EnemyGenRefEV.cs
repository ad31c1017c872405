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
			prm.y = 96.0f + (float)(592.0 * rnd.NextDouble());
			mgr.addEnemy( new EnemyTypeReflectEV( prm ) );
		}
	}
}

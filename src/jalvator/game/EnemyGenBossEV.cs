/*
 * Chooses what a mid-boss spawns according to its type. start_init prepares per-type settings
 * once. Each later bossEnemy call then adds one enemy of the matching class, or asks the manager
 * to advance the boss appearance.
 */
using System;

// 敵発生処理

namespace jalvator.game
{
	//──────────────────────────────────────────────────────────────────

	// 中ボス
	public class EnemyGenBossEV : EnemyGenBoss
	{
		private int	aim_mov;
		private int sin_num;
		
		public EnemyGenBossEV(Enemy mgr, System.Random rnd) : base(mgr, rnd)
		{
		}

		// 弾生成開始初期化
		protected override void start_init()
		{
			EnemyBoss.ENETYPE t = (EnemyBoss.ENETYPE)type;
			switch( t ){
			case EnemyBoss.ENETYPE.STR:			// まっすぐザコ
			case EnemyBoss.ENETYPE.HEAD:		// 予防型ザコ
				// The leader type reads v as its slowdown step, so 0 starts it at full speed.
				prm.v = 0;
				break;
			case EnemyBoss.ENETYPE.AIM:			// スコアトレース
				aim_mov = 180;
				break;
			case EnemyBoss.ENETYPE.SIN:			// のたうちサイン上
				sin_num = 0;
				// Sine enemies from the boss use the negated default radius, and sin_num numbers
				// them from 0 as they spawn.
				prm.r = -EnemyGenSinEV.R_DEF;
				break;
			}
		}

		// 弾生成
		protected override void bossEnemy()
		{
			EnemyBoss.ENETYPE t = (EnemyBoss.ENETYPE)type;
			switch( t ){
			case EnemyBoss.ENETYPE.RUSH:
				mgr.addEnemy( new EnemyTypeRushEV( prm ) );
				break;
			case EnemyBoss.ENETYPE.REF:
				mgr.addEnemy( new EnemyTypeReflectEV( prm ) );
				break;
			case EnemyBoss.ENETYPE.STR:
				mgr.addEnemy( new EnemyTypeStraightEV( prm ) );
				break;
			case EnemyBoss.ENETYPE.HEAD:
				mgr.addEnemy( new EnemyTypeLeaderEV( prm ) );
				break;
			case EnemyBoss.ENETYPE.VTEX:
				mgr.addEnemy( new EnemyTypeVertexEV( prm ) );
				break;
			case EnemyBoss.ENETYPE.AIM:
				// Each aiming enemy gets a speed value from 180 to 209.
				prm.v = aim_mov + rnd.Next(30);
				mgr.addEnemy( new EnemyTypeAimEV( prm ) );
				break;
			case EnemyBoss.ENETYPE.SIN:
				prm.v = sin_num++;
				mgr.addEnemy( new EnemyTypeSinEV( prm ) );
				break;
			case EnemyBoss.ENETYPE.APPR:
				// count is passed first and then incremented, so successive calls report 0, 1, 2
				// and so on.
				mgr.bossApper( count++ );
				break;
			}
		}
	}
}

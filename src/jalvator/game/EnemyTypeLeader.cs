/*
 * Defines an enemy that moves straight left at a speed set from round and count. Its variant
 * splits that speed into thirds and can lower it step by step through callEvent.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

// EnemyClass

namespace jalvator.game
{
	// 予防的に移動するザコ
	public class EnemyTypeLeader : EnemyCell
	{
		protected const double CHECK_PR = 26.0;
		protected const double CHECK_CR = 30.0;
		protected const double CHECK_FR = 30.0;

		private const float SPEED_MOVE = 4.0f;
		private const float SPEED_MAX = 12.0f;

		//──────────────────────────────────────

		public EnemyTypeLeader( EnemyCellParam p ) : base( p, 8 )
		{
			// init is virtual and called from this constructor, so a subclass override runs before
			// the subclass constructor body.
			init( p );

			mov_y = 0;

			setSProtaion();
			initPart();

			light.f_scal = true;
			exp_evnt = EVENT.SPEEDDOWN;
		}

		// 初期化
		protected override void init( EnemyCellParam p )
		{
			initCheck( CHECK_PR, CHECK_CR, CHECK_FR );

			// ラウンド補正
			mov_s = SPEED_MOVE + (float)p.round * 0.09f + (float)p.count * 0.27f;
			if( mov_s > SPEED_MAX ){
				mov_s = SPEED_MAX;
			};

			mov_x = -mov_s;
		}

		// 移動
		protected override RESULT move( double px, double py )
		{
			return moveSet( pos_x + mov_x, pos_y, px, py );
		}
	}

	//──────────────────────────────────────────────────────────────────

	// 予防的に移動するザコ(EV)
	public class EnemyTypeLeaderEV : EnemyTypeLeader
	{
		private const float SPEED_MOVE = 3.8f;
		private const float SPEED_MAX = 12.0f;

		private int down;

		public EnemyTypeLeaderEV( EnemyCellParam p ) : base( p )
		{
		}

		// 初期化
		protected override void init( EnemyCellParam p )
		{
			initCheckEV( CHECK_PR, CHECK_CR, CHECK_FR );

			// ラウンド補正
			mov_s = SPEED_MOVE + (float)p.round * 0.08f + (float)p.count * 0.20f;
			if( mov_s > SPEED_MAX ){
				mov_s = SPEED_MAX;
			};

			down = p.v;
			// down 0 keeps full speed, 1 gives two thirds and 2 gives one third; mov_s 6 with down
			// 1 gives mov_x -4.
			mov_x = -mov_s * (float)(3-down) / 3;
		}

		public override void callEvent()
		{
			// Each event lowers the speed by one third, never below one third.
			if( down < 2 ){
				down++;
				mov_x = -mov_s * (float)(3-down) / 3;
			};
		}
	}
}

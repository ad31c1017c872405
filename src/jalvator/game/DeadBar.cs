/*
 * Animates a vertical bar of 21 sprite cells near the left edge and tests the player and enemies
 * against its x position. On each update, DeadBar moves every cell to the bar's shared x, advances
 * the cells' pattern from the tick count and passes them the spin step. The bar slides in during
 * its DEMO stage and stays put in KEEP. After fall(), it drifts right while each cell spins at its
 * own random speed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

// ゲーム

namespace jalvator.game
{
	// デッドラインセル
	public class DeadlBarCell : easy.EasySprite
	{
		/// <summary>
		/// Number of animation patterns; update wraps the per-cell pattern index into 0 to 27.
		/// </summary>
		public const int	PAT_MAX = 28;

		private const float POS_TOP = 72;	// デッドラインセル初期位置(上)
		private const float POS_BTM = 720;	// デッドラインセル初期位置(下)

		private int id;
		private int rol_angle;
		private int rol_add;

		private Vector2 scal;

		public DeadlBarCell( SpriteBatch spb, SpTexture tex, int no ) : base( spb, tex,0.9f )
		{
			id = no;
			setTex( (int)SPRITE_NO.BG_DEADLBAR, 0 );
			scal = new Vector2( 1.5f, 1.0f );
		}

		public void init()
		{
			rol_angle = 0;
			rol_add = 0;

			pos.X = 16;
			// Cells sit 32 pixels apart starting at y 72, so the last of the 21 cells starts at 72
			// + 32 × 20 = 712.
			pos.Y = POS_TOP+32*id;
			rotation = 0f;
		}

		public void update( float x, int c, int t )
		{
			pos.X = x;

			// Adding id staggers the pattern along the bar. One subtraction is enough because the
			// value DeadBar passes is at most 27, giving at most 27 + 20 = 47.
			c += id;
			if( c >= PAT_MAX ){
				c -= PAT_MAX;
			};
			setChr( c );

			// rol_add stays 0 until fall is called, so cells do not spin before that.
			rol_angle += (t * rol_add);
			// The angle is shifted down by 3, its low 10 bits are kept, and the result is scaled
			// by about 2π/1024, so one full turn spans 0 to roughly 6.28 radians.
			rotation = ( (rol_angle>>3) & 0x3ff ) * 0.006135f;
		}

		public void fall( int s )
		{
			// A random input of 0 to 31 gives a spin speed of 1 to 32.
			rol_add = s+1;
		}

		public override void draw()
		{
			// Draws with the stored scale of 1.5 by 1, which stretches the cell horizontally.
			spb.Draw( tex, pos, rect, color, rotation, origin, scal, effect, layer );
		}
	}

	// デッドライン
	public class DeadBar
	{
		const int CELL_MAX = 21;

		private const double CHECK_PR = 44.0;	// 予防衝突処理の判定半径
		private const double CHECK_FR = 46.0;	// フレット衝突処理の判定半径

		private const float POS_OUT_X = -16.0f;	// ゲーム開始位置
		private const float POS_GAME_X = 16.0f;	// ゲーム開始位置
		private const float SPEED_NEAR = 4.0f;	// ゲーム開始速度
		private const float SPEED_LEAD = -1.0f;	// ゲーム開始速度

		//──────────────────────────────────────────────────────

		private enum TASK {
			DEMO, KEEP, FALL,
		};

		//──────────────────────────────────────────────────────

		//──────────────────────────────────────────────────────

		private TASK task;

		private int time;
		private float pos_x;

		private int	rol_spd;	// 回転段数

		private System.Random	rnd;	// 乱数

		private DeadlBarCell[]	cells;	// 自身

		private int	cell_time;	// 時間
		private int cell_rol;	// セル回転値

		//──────────────────────────────────────────────────────

		public DeadBar( AppBaseParam p )
		{
			cells = new DeadlBarCell[CELL_MAX];
			for( int i=0 ; i<CELL_MAX ; i++ ){
				cells[i] = new DeadlBarCell( p.spb, p.sptex, i );
			};
			rnd = new System.Random();
		}

		public void init()
		{
			foreach( DeadlBarCell c in cells ){
				c.init();
			};

			pos_x = POS_OUT_X;

			rol_spd = 2;
			cell_rol = 0;

			task = TASK.DEMO;
		}

		
		// 描画
		public void draw()
		{
			foreach( DeadlBarCell c in cells ){
				c.draw();
			};
		}

		// ゲーム処理
		public bool update( int pt, float x )
		{
			switch( task ){
				case TASK.DEMO:		// スタート待ち
				exec_demo( pt );
				break;
				case TASK.FALL:		// 生存時間終了
				exec_fall( pt );
				break;
			};

			// Takes 8 bits of the shifted tick and maps them to a pattern from 0 to 27; with
			// rol_spd 2 and pt 400, 100 × 28 >> 8 gives 10. A smaller rol_spd makes the pattern
			// advance faster.
			int s = ((pt>>rol_spd)&0xff) * DeadlBarCell.PAT_MAX >> 8;

			foreach( DeadlBarCell c in cells ){
				c.update( pos_x, s, cell_rol );
			};

			// A negative x always reports no contact. Otherwise, contact means x is less than 44
			// to the right of the bar.
			if( x < 0.0f ){
				return false;
			};
			return (x - pos_x) < CHECK_PR;
		}

		// スタート処理
		private void exec_demo( int pt )
		{
			// The bar holds off-screen until tick 400, moves right 4 per call until 1000, drifts
			// back 1 per call (but not past x 16) until 3000, waits, and switches to KEEP from
			// 3500.
			if( pt < 400 ){
				return;
			};
			if( pt < 1000 ){
				pos_x += SPEED_NEAR;
			}else if( pt < 3000 ){
				pos_x += SPEED_LEAD;
				if( pos_x < POS_GAME_X ){
					pos_x = POS_GAME_X;
				}
			}else if( pt >= 3500 ){
				task = TASK.KEEP;
			}
		}

		// 終了処理
		private void exec_fall( int pt )
		{
			// time is -1 only right after fall(), so this block runs on the first FALL update. It
			// records the start tick and gives each cell its own random spin speed.
			if( time < 0 ){
				time = pt;
				cell_time = pt;
				foreach( DeadlBarCell c in cells ){
					c.fall( rnd.Next(32) );
				}
			};

			// The tick difference since the previous update becomes the spin step for every cell.
			cell_rol = pt - cell_time;
			cell_time = pt;
			// Measured from the first FALL update, the bar moves right half a unit per tick,
			// starting from x 0.
			pt -= time;
			// セルの描画位置を更新
			pos_x = (float)pt * (1.0f/2.0f);
		}
		//──────────────────────────────────────────────────────

		// 敵判定
		public bool check( EnemyCell enemy )
		{
			if( (enemy.pos_x - pos_x) < CHECK_FR ){
				return true;
			};
			return false;
		}

		// 最大ラウンド値
		public void rolup( int n )
		{
			// n is mapped to 1 - n and the smaller value is kept, so rol_spd can only drop: n 0
			// gives 1 and n 1 gives 0. init restores it to 2.
			n = 1 - n;
			if( rol_spd > n ){
				rol_spd = n;
			}
		}

		// 終了
		public void fall()
		{
			time = -1;
			task= TASK.FALL;
		}
	}

}

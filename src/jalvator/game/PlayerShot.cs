/*
 * Keeps the player's bullets. shot() spawns one at a point when a fire-rate bitmask and a capacity
 * limit both allow it. update() moves each bullet right and removes it once it is past the area or
 * the enemy reports a hit, and draw() renders the rest.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
	public class PlayerShot
	{
		public const double CHECK_R = 28;

		protected class Cell : EasySprite
		{
			const float SPEED_MOVE = 16;

			/// <summary>
			/// A bullet is removed once x passes 1248 (64 × 19.5).
			/// </summary>
			const float AREA_R = 64 * 19.5f;

			// 弾の初期化
			public Cell( SpriteBatch spb, EasySpriteTexture tex, float x, float y )
				: base( spb, tex, 0.24f )
			{
				// タイトル時は(15,0)
				setTex( 3, 0 );
				pos.X = x;
				pos.Y = y;
			}

			// 弾の移動
			// (71,11)
			public bool update( Enemy enemy )
			{
				pos.X += SPEED_MOVE;
				return ( pos.X > AREA_R || enemy.checkShot( pos.X, pos.Y ) );
			}
		}

		protected const int CELL_MAX = 8;

		// 内部変数
		protected SpriteBatch spb;
		protected EasySpriteTexture tex;
		protected List<Cell> cells;
		protected uint scnt;

		protected int shot_max;


		// 初期化
		public PlayerShot( AppBaseParam p )
		{
			spb = p.spb;
			tex = p.sptex;
			cells = new List<Cell>();
		}

		public void init( GameMode mode )
		{
			cells.Clear();
			scnt = 0;
			// MONOSHOT allows one bullet on screen at a time; other modes allow up to eight.
			shot_max = ( mode == GameMode.MONOSHOT ) ? 1 : CELL_MAX;
		}

		public void update( Enemy enemy )
		{
			cells.RemoveAll(
				delegate( Cell shot )
				{
					return shot.update( enemy );
				}
			);
			scnt <<= 1;
		}

		public void draw()
		{
			foreach( Cell shot in cells )
			{
				shot.draw();
			}
		}

		// ショット開始
		public bool shot( float x, float y )
		{
			// update() shifts scnt left each cycle and this sets bit 0, so the low three bits
			// equal 1 only when this call comes after two update cycles with no shot() call; a
			// steady stream of calls reads 7 and spawns nothing.
			scnt |= 1;
			if( ( scnt & 7 ) != 1 )	// 8カウントに1回
			{
				return false;
			}
			if( cells.Count >= shot_max )	// 何個でも出せるようにすると同時遷移のプラズマ弾と矛盾する
			{
				return false;
			}
			cells.Add( new Cell( spb, tex, x, y ) );
			return true;
		}

		// すべての終了
		public bool isOver()
		{
			return ( cells.Count == 0 );
		}
	}
}

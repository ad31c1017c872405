/*
 * Drives the player's explosion as a list of particles that follow a given position. small() makes
 * update() add a randomly offset cell every SMALL_INT time units, while large() adds one centred
 * large cell and ends that stream. update() drops cells that report themselves finished, and
 * draw() renders the rest.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
	public class PlayerExpl
	{
		SpriteBatch spb;
		EasySpriteTexture tex;
		Random rnd;

		private enum MODE
		{
			NONE,
			SMALL,
		}

		const int SMALL_INT = 40;	// 小爆発発射間隔

		// 内部変数
		List<PlayerExplCell> cells;
		MODE mode;
		int tint;


		// 初期化
		public PlayerExpl( SpriteBatch spb, EasySpriteTexture tex )
		{
			this.spb = spb;
			this.tex = tex;
			rnd = new Random();
			cells = new List<PlayerExplCell>();
		}

		// 爆発初期化
		public void init()
		{
			cells.Clear();
			mode = MODE.NONE;
			tint = 0;
		}

		// 爆発の移動
		public void update( int pt, double x, double y )
		{
			float px = (float)x;
			float py = (float)y;
			cells.RemoveAll(
				delegate( PlayerExplCell obj )
				{
					return obj.update( pt, px, py );
				}
			);
			// For example, with tint 50 a call at pt 90 adds a cell and sets tint to 90, so no
			// further cell appears before pt 130.
			if( mode == MODE.SMALL && ( pt - tint ) >= SMALL_INT )
			{
				tint = pt;
				cells.Add( new PlayerExplCell( spb, tex, rnd ) );
			}
		}

		// 爆発の描画
		public void draw()
		{
			foreach( PlayerExplCell expl in cells )
			{
				expl.draw();
			}
		}

		// 小爆発
		public void small()
		{
			mode = MODE.SMALL;
		}

		// 大爆発
		public void large()
		{
			cells.Add( new PlayerExplCell( spb, tex, null ) );
			mode = MODE.NONE;
		}
	}
}

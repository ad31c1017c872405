/*
 * A single explosion particle that follows a point plus a fixed offset and steps through animation
 * frames until its lifetime ends.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
	public class PlayerExplCell : EasySprite
	{
		const float TIME_END = 400;

		float pos_x;
		float pos_y;

		int time;	// 時間変数基準


		// パーティクル初期化
		// ゲーム時は(16,0)、タイトル時(29,0)
		public PlayerExplCell( SpriteBatch spb, EasySpriteTexture tex, Random rnd )
			: base( spb, tex, 0.2f )
		{
			setTex( 4, 0 );
			if( rnd == null )
			{
				scale = 1.5f;
				pos_x = 0;
				pos_y = 0;
			}
			else
			{
				scale = 0.6f;
				pos_x = (float)( rnd.NextDouble() * 64 - 32 );
				pos_y = (float)( rnd.NextDouble() * 64 - 32 );
			}
			color.A = 180;
			// -1 means the start time is unset; the first update() stores pt here, so age counts
			// from that call.
			time = -1;
		}

		// 移動と寿命管理
		public bool update( int pt, float x, float y )
		{
			pos.X = pos_x + x;
			pos.Y = pos_y + y;
			if( time < 0 )
			{
				time = pt;
			}
			pt -= time;
			if( pt >= TIME_END )
			{
				return true;
			}
			// The frame index is age divided by 50, so an age of 120 shows frame 2.
			setChr( ( pt ) / 50 );
			return false;
		}
	}
}

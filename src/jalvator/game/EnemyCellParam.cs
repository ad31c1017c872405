/*
 * Holds one enemy's spawn values: the constructor copies the sprite batch, texture and player from
 * the enemy manager and takes the spawn x, and set stamps the time and the player's current
 * position as the aim point.
 */
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
	// 敵ユニット生成パラメータ（EnemyGenerate が設定し、EnemyCell が読む）
	public class EnemyCellParam
	{
		public SpriteBatch spb;
		public EasySpriteTexture tex;
		public int time;			// 発生時刻
		public double x;			// 発生位置
		public double y;
		public double px;			// 狙う位置（発生時の自機）
		public double py;
		public int round;
		public int count;
		public int v;				// 種類ごとの値
		public double r;			// 半径（負の値は反転）
		public bool f;				// 減速フラグ

		private Player player;

		public EnemyCellParam( Enemy mgr, int x )
		{
			spb = mgr.spb;
			tex = mgr.tex;
			player = mgr.player;
			this.x = x;
		}

		// 発生時の時刻と自機の位置
		public void set( int pt )
		{
			time = pt;
			px = player.pos_x;
			py = player.pos_y;
		}
	}
}

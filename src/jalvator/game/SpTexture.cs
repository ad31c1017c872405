/*
 * Loads every sprite sheet the game draws, with one load call per sheet in a fixed sequence:
 * ships, shot, crash, enemies, explosion, bosses and their bullets, scenery, messages, logo, pause
 * screen and fonts. Each call passes a content path and either a cell size with two grid counts or
 * a shared parameter object.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using jalvator.easy;

namespace jalvator.game
{
	public class SpTexture : EasySpriteTexture
	{
		/// <summary>
		/// Shared by the five enemy sheets that use a 64×64 cell with counts 5 and 1; sp_enemy3 and
		/// sp_enemy5 pass counts 5 and 4 directly.
		/// </summary>
		EasySpriteTextureParam prm_enemy = new EasySpriteTextureParam( 64, 64, 5, 1 );
		/// <summary>
		/// Shared by the five sp_font sheets, which all use a 32×32 cell with counts 16 and 8.
		/// </summary>
		EasySpriteTextureParam prm_font = new EasySpriteTextureParam( 32, 32, 16, 8 );

		// データロード
		public SpTexture( ContentManager Content, int max )
			: base( Content, max )
		{
			// The three ship sheets share a 64×64 cell with counts 4 and 3.
			load( "sprite\\sp_ship", new Point( 64, 64 ), 4, 3 );
			load( "sprite\\sp_ship_m", new Point( 64, 64 ), 4, 3 );
			load( "sprite\\sp_ship_s", new Point( 64, 64 ), 4, 3 );
			load( "sprite\\sp_shot", new Point( 64, 64 ), 2, 1 );
			load( "sprite\\sp_crash", new Point( 64, 64 ), 4, 2 );

			// 敵
			load( "sprite\\sp_enemy1", prm_enemy );
			load( "sprite\\sp_enemy2", prm_enemy );
			load( "sprite\\sp_enemy3", new Point( 64, 64 ), 5, 4 );
			load( "sprite\\sp_enemy4", prm_enemy );
			load( "sprite\\sp_enemy5", new Point( 64, 64 ), 5, 4 );
			load( "sprite\\sp_enemy6", prm_enemy );
			load( "sprite\\sp_enemy7", prm_enemy );

			// 敵の爆発
			load( "sprite\\sp_expl", new Point( 128, 128 ), 4, 3 );

			// ボス
			load( "sprite\\sp_boss1", new Point( 368, 128 ), 1, 6 );
			load( "sprite\\sp_boss2", new Point( 368, 128 ), 1, 6 );

			// ボスの弾
			load( "sprite\\sp_bossP", new Point( 64, 64 ), 8, 2 );
			load( "sprite\\sp_bossP2", new Point( 64, 64 ), 8, 2 );

			// デッドライン
			load( "sprite\\sp_dline", new Point( 32, 32 ), 4, 9 );

			// 背景（星／砂）
			load( "sprite\\sp_star", new Point( 16, 16 ), 1, 1 );

			// 惑星
			load( "sprite\\sp_planet_1", new Point( 512, 512 ), 1, 1 );
			load( "sprite\\sp_planet_2", new Point( 256, 256 ), 1, 1 );
			load( "sprite\\sp_planet_3", new Point( 1024, 1024 ), 1, 1 );
			load( "sprite\\sp_planet_4", new Point( 1024, 1024 ), 1, 1 );
			load( "sprite\\sp_planet_5", new Point( 512, 1536 ), 1, 1 );
			load( "sprite\\sp_planet_6", new Point( 1024, 1024 ), 1, 1 );

			// ゲームオーバー
			load( "sprite\\sp_over", new Point( 352, 48 ), 1, 1 );

			// ステージクリア
			load( "sprite\\sp_clear", new Point( 1024, 64 ), 1, 7 );

			// ロゴ
			load( "sprite\\sp_logo", new Point( 1280, 160 ), 1, 1 );

			// ポーズ（メドテーション）
			load( "sprite\\sp_pause", new Point( 448, 320 ), 1, 1 );

			// 音楽のスポット（タイトルの）
			load( "sprite\\sp_music_spot", new Point( 64, 64 ), 1, 1 );

			// フォント
			load( "sprite\\sp_font_b", prm_font );
			load( "sprite\\sp_font_r", prm_font );
			load( "sprite\\sp_font_g", prm_font );
			load( "sprite\\sp_font_w", prm_font );
			load( "sprite\\sp_font_d", prm_font );
		}
	}
}

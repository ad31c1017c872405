/*
 * Loads textures through the ContentManager and appends a grid of equal cells from each one to a
 * single shared list. It records in top where each texture's cells begin, so getNo turns a
 * texture's load index into its first cell number and getCell returns any cell by that number.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace jalvator.easy
{
	// テクスチャをセルに切り分けて管理する
	// セル番号はテクスチャの読込順、各テクスチャ内は左上から右へ、上から下へ
	public class EasySpriteTexture
	{
		protected ContentManager content;
		public List<EasySpriteTextureCell> cells;
		private int[] top;		// テクスチャごとの先頭セル番号
		private int num;		// 読込済みテクスチャ数

		public EasySpriteTexture( ContentManager Content, int max )
		{
			content = Content;
			cells = new List<EasySpriteTextureCell>();
			top = new int[max];
			num = 0;
		}

		public void load( string name, Point cell, int nx, int ny )
		{
			Texture2D tex = content.Load<Texture2D>( name );
			// At most max textures can be loaded, because num indexes the fixed-size top array.
			top[num++] = cells.Count;
			for( int y = 0; y < ny; y++ ){
				for( int x = 0; x < nx; x++ ){
					// For example, with 32x32 cells, x = 2 and y = 1 give the rectangle at (64,
					// 32).
					cells.Add( new EasySpriteTextureCell( tex,
						new Rectangle( x * cell.X, y * cell.Y, cell.X, cell.Y ) ) );
				}
			}
		}

		public void load( string name, EasySpriteTextureParam prm )
		{
			load( name, new Point( prm.size_x, prm.size_y ), prm.num_x, prm.num_y );
		}

		// 画像全体で1セル
		public void load( string name )
		{
			Texture2D tex = content.Load<Texture2D>( name );
			load( name, new Point( tex.Width, tex.Height ), 1, 1 );
		}

		// テクスチャの先頭セル番号
		public int getNo( int tex )
		{
			return top[tex];
		}

		public EasySpriteTextureCell getCell( int no )
		{
			return cells[no];
		}
	}
}

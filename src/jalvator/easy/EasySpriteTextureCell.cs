/*
 * Defines two data holders: a struct of four integers set by its constructor, and a cell pairing a
 * Texture2D with a Rectangle whose size EasySpriteText uses as its glyph size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace jalvator.easy
{
	public struct EasySpriteTextureParam
	{
		public int size_x;
		public int size_y;
		public int num_x;
		public int num_y;
		public EasySpriteTextureParam( int xs, int ys, int nx, int ny )
		{
			size_x = xs;
			size_y = ys;
			num_x = nx;
			num_y = ny;
		}
	}

	public class EasySpriteTextureCell
	{
		public Texture2D tex;
		public Rectangle rect;
		public EasySpriteTextureCell( Texture2D tex, Rectangle rect )
		{
			this.tex = tex;
			this.rect = rect;
		}
	}
}

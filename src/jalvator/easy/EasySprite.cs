/*
 * Holds every argument of one SpriteBatch.Draw call for a single sprite and draws it with draw().
 * setTex picks a base number from the EasySpriteTexture table through getNo, and setChr offsets
 * from that base to choose a cell, copying its texture and source rectangle and centring the
 * origin. draw relies on the caller having already begun the batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace jalvator.easy
{
    public class EasySprite
    {
		public SpriteBatch spb;
		public EasySpriteTexture texs;
		public Vector2 pos;
		public float rotation;
		public Vector2 origin;
		public float scale;
		public Color color;
		public SpriteEffects effect;
		public float layer;
		public Texture2D tex;
		public int texno;
		public Point size;
		public Rectangle rect;

		public EasySprite(SpriteBatch spb, EasySpriteTexture stex, float pri)
		{
			this.spb = spb;
			this.texs = stex;
			// Runs after texs is assigned because setTex reads it; this selects base 0, cell 0.
			this.setTex(0, 0);
			this.pos = new Vector2(0f, 0f);
			this.rotation = 0f;
			this.scale = 1f;
			this.color = new Color(255, 255, 255, 255);
			this.effect = SpriteEffects.None;
			this.layer = pri;
		}

		public virtual void draw()
		{
			this.spb.Draw(this.tex, this.pos, this.rect, this.color, this.rotation, this.origin, this.scale, this.effect, this.layer);
		}

		public void setTex(int no)
		{
			this.setTex(no, 0);
		}

		public void setTex(int no, int c)
		{
			this.texno = this.texs.getNo(no);
			this.setChr(c);
		}

		public void setChr(int no)
		{
			EasySpriteTextureCell cell = this.texs.getCell(this.texno + no);
			this.tex = cell.tex;
			this.rect = cell.rect;
			this.size.X = this.rect.Width;
			this.size.Y = this.rect.Height;
			// Integer division: a cell 33 pixels wide gives origin 16.
			this.origin.X = this.size.X / 2;
			this.origin.Y = this.size.Y / 2;
		}

		public void setColor(byte r, byte g, byte b)
		{
			this.color.R = r;
			this.color.G = g;
			this.color.B = b;
		}

		public void setColor(byte r, byte g, byte b, byte a)
		{
			this.color.R = r;
			this.color.G = g;
			this.color.B = b;
			this.color.A = a;
		}

		public void setGray(byte c)
		{
			this.color.R = this.color.G = this.color.B = c;
		}

		public void setAlpha(int a)
		{
			// Also resets the tint to white, so an earlier setColor or setGray is lost.
			this.color.B = 255;
			this.color.R = this.color.G = 255;
			this.color.A = (byte)a;
		}
    }
}

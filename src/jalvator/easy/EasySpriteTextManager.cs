/*
 * Keeps a list of sprite texts that share one sprite batch, one texture set and one draw layer,
 * and applies draw, scroll, alpha and gray changes to every text in the list at once. addText and
 * addNum build each text with the texture number held at that moment. So a caller sets the number
 * with init(tno) or setTexture first, and a later change affects only texts added after it.
 */
namespace jalvator.easy
{
	using System.Collections.Generic;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

	public class EasySpriteTextManager
    {
		// data
		protected SpriteBatch spb;
		protected EasySpriteTexture sptex;
		public List<EasySpriteText> texts;

		protected float layer;
		protected int tex_no;

		// constrauctor
		public EasySpriteTextManager(SpriteBatch spb, EasySpriteTexture sptex, float layer)
		{
			this.spb = spb;
			this.sptex = sptex;
			this.layer = layer;
			texts = new List<EasySpriteText>();
		}

		// intitialize
		public void init()
		{
			texts.Clear();
		}
		/// <summary>
		/// Clears the list and selects the texture for texts added next; the plain init() keeps the
		/// previous texture number.
		/// </summary>
		public void init(int tno)
		{
			texts.Clear();
			tex_no = tno;
		}

		// draw
		public virtual void draw()
		{
			foreach (EasySpriteText text in texts) {
				text.draw();
			}
		}

		// set texture no
		public void setTexture(int no)
		{
			tex_no = no;
		}

		// add text
		public EasySpriteText addText(float x, float y, string str)
		{
			EasySpriteText text = new EasySpriteText(spb, sptex);
			// Uses the manager's current tex_no and layer, so switching textures between adds
			// gives mixed styles within one list.
			text.init(tex_no, new Vector2(x, y), layer);
			text.drawText(str);
			texts.Add(text);
			return text;
		}

		// add number
		public EasySpriteText addNum(float x, float y, int num, int max)
		{
			EasySpriteText text = new EasySpriteText(spb, sptex);
			text.init(tex_no, new Vector2(x, y), layer);
			text.drawNumR(num, max);
			texts.Add(text);
			return text;
		}

		// scroll
		public void scroll(float x, float y)
		{
			foreach (EasySpriteText text in texts) {
				text.scroll(x, y);
			}
        }

		// change alpha
		public void resetAlpha(int a)
		{
			foreach (EasySpriteText text in texts) {
				text.changeAlpha(a);
			}
		}

		// change color
		public void changeGray(int c)
		{
			foreach (EasySpriteText text in texts) {
				text.changeGray(c);
			}
		}
	}
}

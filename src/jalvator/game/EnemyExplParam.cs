/*
 * Carries the spawn values for two self-timed effect sprites. Each update call takes the frame
 * time, the first call latches it as the start, and true is returned once the effect has finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
	public class EnemyExplParam
	{
		public SpriteBatch spb;
		public EasySpriteTexture tex;
		public float x;
		public float y;
		public float l;
		public float layer;
		public int  num;
	}

    public class EnemyExplHit:EasySprite
    {
		protected int time;

		public EnemyExplHit(EnemyExplParam p)
			:base(p.spb, p.tex, 0.995f)
        {
			this.pos.X = p.x;
			this.pos.Y = p.y;
			this.setTex(3, 1);
			this.time = -1;
		}

        public virtual bool update(int pt)
        {
			if (this.time < 0)
			{
				this.time = pt;
			}
			// Elapsed time is doubled, so the effect ends once elapsed exceeds 90; at elapsed 50,
			// alpha is 100 and scale is 0.4.
			pt = (pt - this.time) * 2;
			if (pt > 180)
			{
				return true;
			}
			this.setAlpha(200 - pt);
			this.scale = 0.6f - ((float)pt * 0.002f);
			return false;
		}
	}

    public class EnemyExplNum:EasySprite
    {
		protected int time;
		protected float base_x;
		protected float offs_x;

		public EnemyExplNum(EnemyExplParam p)
			:base(p.spb, p.tex, p.layer)
		{
			this.base_x = p.x;
			this.offs_x = p.l;
			this.pos.Y = p.y;
			this.setTex(31, p.num);
			this.time = -1;
		}

        public virtual bool update(int pt)
        {
			if (this.time < 0)
			{
				this.time = pt;
			}
			// Integer division by 8 means the effect is done once elapsed reaches 968. At elapsed
			// 400 the scale is 1.3 and alpha is 205, and the offset from base_x grows with the
			// scale.
			pt = (pt - this.time) / 8;
			if (pt > 120)
			{
				return true;
			}
			this.setAlpha(255 - pt);
			this.scale = ((float)pt * 0.01f + 0.8f);
			this.pos.X = this.base_x + this.offs_x * this.scale;
			return false;
		}
	}
}

/*
 * Glow sprite that follows the boss position and uses time to select one of three modes. At 0 it
 * pulses in gray. A positive start time, set by off, fades it out. At -1 it stays transparent and
 * unchanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using jalvator.easy;

namespace jalvator.game
{
    public class EnemyBossLight : EasySprite
    {
        protected int time;

        public EnemyBossLight(SpriteBatch spb, EasySpriteTexture tex) :
            base(spb, tex, 0.998f)
        {
        }

        public void reset()
        {
            this.time = 0;
            setTex(13, 5);
            setAlpha(255);
        }

        public void update(int pt, EasySprite sp)
        {
            pos.X = sp.pos.X;
            pos.Y = sp.pos.Y;

            switch (time)
            {
                case 0:
                    // pt/4 is wrapped to 0–255 and folded into a triangle wave: 0 gives 128, 127
                    // and 128 give 255, and 255 gives 128 again. One full pulse takes 1024 clock
                    // units.
                    pt = ((pt / 4) & 0xff);
                    pt = (pt < 128) ? pt + 128 : 383 - pt;
                    setGray((byte)pt);
                    break;
                case -1:
                    break;
                default:
                    // Alpha drops by 1 every 4 units after off. Once elapsed time reaches 960,
                    // alpha would fall below 16, so it is set to 0 and the mode becomes -1.
                    pt = 255 - ((pt - time) / 4);
                    if (pt < 16)
                    {
                        time = -1;
                        pt = 0;
                    }
                    setAlpha(pt);
                    break;
            }
        }

        public void off(int pt)
        {
            time = pt;
        }

        public void changeChr()
        {
            setTex(14, 5);
        }
    }
}

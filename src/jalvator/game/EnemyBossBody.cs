/*
 * Boss body sprite that can flash toward red. setExpl records a start time, and update then lowers
 * the green and blue channels from 255 as time passes until they settle at 160. reset restores the
 * first texture, clears the timer and sets the color back to full gray 255.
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
    public class EnemyBossBody : EasySprite
    {
        protected int time;

        public EnemyBossBody(SpriteBatch spb, EasySpriteTexture tex) :
            base(spb, tex, 0.999f)
        {
        }

        public void reset()
        {
            setTex(13, 0);
            time = 0;
            setGray(255);
        }

        public void update(int pt)
        {
            if (time > 0)
            {
                // The shift divides elapsed time by 64. For example, 640 units gives 245, and 160
                // is reached at 95 * 64 = 6080 units, where time returns to 0 and updates stop
                // changing the color.
                pt = 255 - ((pt - time) >> 6);
                if (pt <= 160)
                {
                    pt = 160;
                    time = 0;
                }
                setColor(255, (byte)pt, (byte)pt);
            }
        }

        /// <summary>
        /// time 0 means idle, so a start time of 0 does not begin the flash.
        /// </summary>
        public void setExpl(int pt)
        {
            time = pt;
        }

        public void changeChr()
        {
            setTex(14, 0);
        }
    }
}

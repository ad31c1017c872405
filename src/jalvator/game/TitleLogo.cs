/*
 * Holds one title logo sprite at a fixed position and draws it only while init has enabled it; the
 * constructor leaves it hidden.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using jalvator.easy;

namespace jalvator.game
{
    public class TitleLogo
    {
        private const float POS_X = 640;
        private const float POS_Y = 216;

        private EasySprite sp;
        private bool exist;

        public TitleLogo(AppBaseParam param)
        {
            exist = false;
            sp = new EasySprite(param.spb, param.sptex, 0.06f);
            sp.setTex(27, 0);
        }

        /// <summary>
        /// Passing false hides the logo. The fixed position is restored in either case.
        /// </summary>
        public void init(bool f)
        {
            exist = f;
            sp.pos.X = POS_X;
            sp.pos.Y = POS_Y;
        }

        public void draw()
        {
            if (exist)
            {
                sp.draw();
            }
        }
    }
}

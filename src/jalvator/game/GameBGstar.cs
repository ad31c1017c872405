/*
 * Scrolling starfield background. init fills the field with 200 stars at random x. update moves
 * each star left at a speed set by its depth h, removes stars that pass the left edge, and adds
 * new stars at the right edge on some calls. GameBGstarParam is a single reused template whose
 * fields are set before each GameBGstarCell is built. Each cell copies those values, so later
 * template changes leave existing stars alone. After 1000 clock units the stars speed up and fade,
 * and once alpha reaches 0 all of them are removed.
 */
using System.Collections.Generic;
using System;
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
    public class GameBGstarParam
    {
        public SpriteBatch spb;
        public SpTexture tex;
        public float x;
        public float y;
        public float h;
        public Color color;

        public GameBGstarParam(AppBaseParam p)
        {
            spb = p.spb;
            tex = p.sptex;
            color = new Color(0, 0, 0);
        }

        public void setColor(int r, int g, int b)
        {
            color.R = (byte)r;
            color.G = (byte)g;
            color.B = (byte)b;
        }
    }

    public class GameBGstarCell : EasySprite
    {
        private const float AREA_OUT = -8;
        private float mov_x;

        /// <summary>
        /// h ranges from 0.0 to 0.9, so deeper stars draw on a higher layer (0.99 to 0.999), larger
        /// and faster. Example: h = 0.5 gives layer 0.995, scale 1.3 and a move of -0.65 per clock
        /// unit.
        /// </summary>
        public GameBGstarCell(GameBGstarParam p) :
            base(p.spb, p.tex, 0.99f + p.h * 0.01f)
        {
            setTex(18, 0);
            pos.X = p.x;
            pos.Y = p.y;
            color.R = p.color.R;
            color.G = p.color.G;
            color.B = p.color.B;

            scale = 1 + p.h * 0.6f;
            mov_x = -0.5f - 0.3f * p.h;
        }

        /// <summary>
        /// t is elapsed clock units. The star is removed once it is 8 pixels past the left edge.
        /// </summary>
        public bool update(float t, byte a)
        {
            pos.X += mov_x * t;
            if (pos.X < AREA_OUT)
            {
                return true;
            }
            color.A = a;
            return false;
        }
    }


    public class GameBGstar
    {
        private const int STAR_MAX = 200;

        private const int POS_TOP = 64;
        private const int AREA_SIZE_X = 1280;
        private const int AREA_SIZE_Y = 656;

        private List<GameBGstarCell> cells;

        private System.Random rnd;

        private GameBGstarParam param;

        private int time;


        public GameBGstar(AppBaseParam p)
        {
            rnd = new System.Random();
            param = new GameBGstarParam(p);

            cells = new List<GameBGstarCell>();
        }

        public void init()
        {
            cells.Clear();
            for (int i = 0; i < STAR_MAX; i++)
            {
                param.x = rnd.Next(AREA_SIZE_X);
                setStar();
            }
            // Placed after the loop so stars added later by update start at the right edge, x =
            // 1280.
            param.x = AREA_SIZE_X;
            time = 0;
        }

        public void clear()
        {
            cells.Clear();
        }

        private void setStar()
        {
            param.h = rnd.Next(10) * 0.1f;
            param.y = rnd.Next(AREA_SIZE_Y) + POS_TOP;
            // c (120–239) is always brighter than d (60–109). The switch then sets a gray star 1
            // time in 20 and weights the other channel mixes; the default (d, c, c) covers the
            // remaining 11 of 20 cases.
            int c = 120 + rnd.Next(120);
            int d = 60 + rnd.Next(50);
            switch (rnd.Next(20))
            {
            case 0:
                param.setColor(c, c, c);
                break;
            case 1:
                param.setColor(c, d, d);
                break;
            case 2:
            case 3:
                param.setColor(d, d, c);
                break;
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                param.setColor(c, c, d);
                break;
            default:
                param.setColor(d, c, c);
                break;
            }

            cells.Add(new GameBGstarCell(param));
        }

        public void update(int pt)
        {
            int a;
            // The first update after init measures from 0.
            float t = pt - time;
            time = pt;

            if (pt < 1000)
            {
                // STAR_MAX doubles as the alpha value, so stars are drawn at 200, not 255.
                a = STAR_MAX;
            }
            else
            {
                t *= 1.5f;
                // Fades 1 step per 10 units, e.g. pt 2000 gives alpha 100, and reaches 0 at pt
                // 3000; speed is 1.5 times normal.
                a = STAR_MAX - (pt - 1000) / 10;
                if (a < 0)
                {
                    a = 0;
                }
            }
            byte aa = (byte)a;

            // When alpha is 0, the || short-circuit removes every star without calling update.
            cells.RemoveAll(star => ((aa == 0) || star.update(t, aa)));

            // A new star is added only on calls where pt is a multiple of 16, and stops once alpha
            // is 32 or below.
            if ((aa > 32) && ((pt & 15) == 0))
            {
                setStar();
            }
        }

        public void draw()
        {
            foreach (GameBGstarCell star in cells)
            {
                star.draw();
            }
        }
    }
}

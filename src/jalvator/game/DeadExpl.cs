/*
 * Plays short explosion animations on the shared game clock. setExpl adds a cell at a random x
 * between 16 and 32 and the given y. update advances every cell and removes those that report they
 * are finished, and draw renders the remaining cells. Each cell steps through six frames of 67
 * clock units each and fades out during the last three.
 */
using System.Collections.Generic;
using System;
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
    public class DeadExplCell : EasySprite
    {
        protected int time;
        private int CHR_NO = 28;

        public DeadExplCell(SpriteBatch spb, EasySpriteTexture tex, float x, float y) :
            base(spb, tex, 0.8f)
        {
            setTex(17, CHR_NO);
            pos.X = x;
            pos.Y = y;

            // -1 marks "not started": the first update call, not construction, fixes the start
            // time.
            time = -1;
        }

        public bool update(int pt)
        {
            if (time < 0)
            {
                time = pt;
            }
            pt -= time;

            // Example: 250 units after the start, no = 3, so frame CHR_NO + 3 shows with alpha 200
            // - 125 = 75. At 402 units no reaches 6 and the cell is removed.
            int no = pt / 67;
            if (no >= 6)
            {
                return true;
            }
            setChr(CHR_NO + no);
            if (no > 2)
            {
                setAlpha(200 - pt / 2);
            }
            return false;
        }
    }

    public class DeadExpl
    {
        public SpriteBatch spb;
        public EasySpriteTexture tex;
        private List<DeadExplCell> expls;
        private System.Random rnd;

        public DeadExpl(AppBaseParam p)
        {
            spb = p.spb;
            tex = p.sptex;
            expls = new List<DeadExplCell>();
            rnd = new System.Random();
        }

        public void init()
        {
            expls.Clear();
        }

        public void update(int pt)
        {
            expls.RemoveAll(exp => exp.update(pt));
        }

        public void draw()
        {
            foreach (DeadExplCell exp in expls)
            {
                exp.draw();
            }
        }

        public void setExpl(float y)
        {
            // NextDouble is in [0, 1), so x falls in [16, 32).
            expls.Add(new DeadExplCell(spb, tex, (float)(rnd.NextDouble() * 16 + 16), y));
        }
    }
}

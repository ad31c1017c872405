/*
 * Draws a fading trail of afterimages behind the boss. Each update ages out old cells, then copies
 * the given sprite's position and a direction-dependent frame into a new Cell. draw shows only
 * these cells, not this sprite itself. Each Cell captures tex_no, chr_no, layer and f_scal when it
 * is created, so changeChr or a change to f_scal affects only cells made afterwards.
 */
using System.Collections.Generic;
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
    public class EnemyBossBlur : EasySprite
    {
        List<Cell> sps;
        protected int ill_cnt;
        /// <summary>
        /// Stays 0 until reset sets it to 13; changeChr switches it to 14.
        /// </summary>
        public int tex_no;
        public int chr_no;
        public bool f_scal;

        public EnemyBossBlur(SpriteBatch spb, EasySpriteTexture tex) :
            base(spb, tex, 0.998f)
        {
            sps = new List<Cell>();
            chr_no = 1;
            f_scal = false;
        }

        public void reset()
        {
            sps.Clear();
            tex_no = 13;
        }

        public void update(int pt, EasySprite sp, BOSS_DIR dir)
        {
            // Expired cells are removed before the new one is added, so the new cell is never aged
            // in the same call.
            sps.RemoveAll(obj => obj.update(pt));

            switch (dir)
            {
                case BOSS_DIR.RIGHT:
                    chr_no = 1;
                    break;
                case BOSS_DIR.LEFT:
                    chr_no = 2;
                    break;
                case BOSS_DIR.DOWN:
                    chr_no = 3;
                    break;
                case BOSS_DIR.UP:
                    chr_no = 4;
                    break;
                // An unknown direction adds no new afterimage, but existing ones still age and
                // expire.
                default:
                    return;
            }
            setChr(chr_no);
            pos.X = sp.pos.X;
            pos.Y = sp.pos.Y;

            sps.Add(new Cell(pt, this));
        }

        public override void draw()
        {
            foreach (Cell s in sps)
            {
                s.draw();
            }
        }

        public void changeChr()
        {
            tex_no = 14;
        }

        protected class Cell : EasySprite
        {
            protected int time;
            protected bool f_scal;

            public Cell(int pt, EnemyBossBlur sp) :
                base(sp.spb, sp.texs, sp.layer)
            {
                time = pt;
                setTex(sp.tex_no, sp.chr_no);
                pos.X = sp.pos.X;
                pos.Y = sp.pos.Y;
                scale = 1;
                f_scal = sp.f_scal;
            }

            /// <summary>
            /// Alpha is 255 minus the cell's age. Example: age 100 gives alpha 155 and, with
            /// f_scal, scale 1 + 100 * 0.0008 = 1.08. The cell is dropped once its age reaches 224
            /// (alpha below 32).
            /// </summary>
            public bool update(int pt)
            {
                pt = 255 - (pt - time);

                if (pt < 32)
                {
                    return true;
                }

                setAlpha(pt);

                if (f_scal)
                {
                    scale = 1 + (255 - pt) * 0.0008f;
                }
                return false;
            }
        }
    }
}

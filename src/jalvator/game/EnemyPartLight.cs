/*
 * Draws a fading trail for a sprite. Each update copies the followed sprite's pose and adds a Blur
 * snapshot of it, older snapshots fade and are dropped, and draw shows only the snapshots.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game {
    public class EnemyPartLight : EasySprite {

        public class Blur : EasySprite {
            protected int time;
            protected bool f_scal;
            public Blur(int pt, EnemyPartLight sp)
                : base(sp.spb, sp.texs, sp.layer) {
                    time = pt;
                    texno = sp.texno;
                    setChr(sp.chr_no);
                    pos.X = sp.pos.X;
                    pos.Y = sp.pos.Y;
                    rotation = sp.rotation;
                    scale = 1.2f;
                    f_scal = sp.f_scal;
            }

            public bool update(int pt) {
                // Alpha is 255 minus the elapsed time: 100 units give 155 and, with f_scal, scale
                // 1.5. Below 32, after more than 223 units, the blur is expired.
                pt = 255 - (pt - time);
                if (pt < 32) return true;
                setAlpha((byte)pt);
                if (f_scal)
                    scale = 1 + (255 - pt) * 0.005f;
                return false;
            }
        }

        private List<Blur> sps;

        protected int ill_cnt;
        public int chr_no;
        public bool f_scal;

        public EnemyPartLight(EasySprite sp) :
            base(sp.spb, sp.texs, sp.layer - 0.001f) {
            sps = new List<Blur>();
            chr_no = 2;
            f_scal = false;
            texno = sp.texno;
            setChr(chr_no);
            setAlpha(128);
        }

        public void update(int pt, EasySprite sp) {
            pos.X = sp.pos.X;
            pos.Y = sp.pos.Y;
            rotation = sp.rotation;

            // Each blur is advanced by its update, whose true result marks it expired, before this
            // frame's snapshot is added.
            Extensions.RemoveAll(sps, (Blur obj) => obj.update(pt));
            sps.Add(new Blur(pt, this));
        }

        public override void draw() {
            foreach (Blur sp in sps) {
                sp.draw();
            }
        }

        public void setPattern(int n) {
            // Frames are grouped in fives, and the light uses offset 2 within each group.
            chr_no = n * 5 + 2;
            setChr(chr_no);
        }
    }
}

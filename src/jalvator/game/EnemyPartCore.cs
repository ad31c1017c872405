/*
 * Overlay sprite that copies another sprite's position each frame, pulsing its gray level until
 * setFix, then fading out and hiding.
 */
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game {
    public class EnemyPartCore : EasySprite {
        /// <summary>
        /// atim serves as both state and clock: 0 pulses, 1 waits to record the start time, -1 is
        /// finished, and any other value is the time the fade began.
        /// </summary>
        protected int atim;

        public EnemyPartCore(EasySprite sp)
            : base(sp.spb, sp.texs, sp.layer - 0.002f) {
                texno = sp.texno;
                setChr(4);
                atim = 0;
        }

        public void update(int pt, EasySprite sp) {
            switch (atim) {
                case -1: return;
                case 0: //点滅
                    // Triangle wave between 128 and 255: pt 400 gives 100, so gray 228; pt 800
                    // gives 200, so gray 183.
                    pt = ((pt - atim) / 4) & 255;
                    pt = (pt < 128 ? pt + 128 : 383 - pt);
                    setGray((byte)pt);
                    break;
                case 1: //消滅準備
                    atim = pt;
                    break;
                default: //消滅
                    // Alpha falls by one per four time units, and the sprite hides once 1020 units
                    // have passed.
                    pt = (pt - atim) / 4;
                    if (pt < 255)
                        setAlpha((byte)(255 - pt));
                    else {
                        atim = -1;
                        return;
                    }
                    break;
            }
            pos.X = sp.pos.X;
            pos.Y = sp.pos.Y;
        }

        public override void draw() {
            if (atim >= 0) base.draw();
        }

        public void setFix() {
            atim = 1;
        }
    }
}

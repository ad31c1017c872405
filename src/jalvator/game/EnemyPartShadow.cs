/*
 * Shadow sprite that copies another sprite's position and rotation each update, drawn at the
 * followed sprite's layer plus 0.001, and showing frame n times five plus one for pattern n.
 */
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game {
    public class EnemyPartShadow : EasySprite {
        public EnemyPartShadow(EasySprite sp)
            : base(sp.spb, sp.texs, sp.layer + 0.001f) {
            texno = sp.texno;
            setChr(3);
            setAlpha(255);
        }

        public void update(EasySprite sp) {
            pos.X = sp.pos.X;
            pos.Y = sp.pos.Y;
            rotation = sp.rotation;
        }

        public void setPattern(int n) {
            setChr(n * 5 + 1);
        }
    }
}

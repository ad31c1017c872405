/*
 * Body sprite of an enemy part at draw layer 0.3; setPattern shows frame n times five, and setFix
 * raises the layer and shows frame 1.
 */
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game {
    public class EnemyPartBody : EasySprite {
        public EnemyPartBody(SpriteBatch spb, EasySpriteTexture tex, int tno)
            : base(spb, tex, 0.3f) {
            setTex(tno, 0);
        }

        public void setFix(float layer) {
            this.layer = 0.3f + layer;
            setChr(1);
        }

        public void setPattern(int n) {
            setChr(n * 5);
        }
    }
}

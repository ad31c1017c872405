/*
 * One positioned piece of a shared texture, using a texture cell's texture and source rectangle
 * and drawn through the caller's SpriteBatch. init fixes a base position and layer, scroll places
 * the cell at an offset from that base, and setAlpha and setGray adjust the tint.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace jalvator
{
    namespace easy
    {
        public class EasySpriteTextCell
        {
            /// <summary>
            /// Set by init, and scroll offsets are measured from it rather than added to the
            /// current pos.
            /// </summary>
            protected Vector2 basepos;
            protected Texture2D tex;
            protected Rectangle rect;
            public Vector2 pos;
            protected float rotation;
            protected Vector2 origin;
            protected float scale;
            protected Color color;
            protected SpriteEffects effect;
            protected float layer;
            public EasySpriteTextCell(EasySpriteTextureCell txcell)
            {
                tex = txcell.tex;
                rect = txcell.rect;
                basepos = new Vector2(0.0f, 0.0f);
                pos = new Vector2(0.0f, 0.0f);
                rotation = 0.0f;
                scale = 1.0f;
                color = new Color(255, 255, 255, 255);
                effect = SpriteEffects.None;
                layer = 0.0f;
            }
            public void init(Vector2 pos, float layer)
            {
                basepos.X = pos.X;
                basepos.Y = pos.Y;
                this.pos.X = pos.X;
                this.pos.Y = pos.Y;
                this.layer = layer;
            }
            public void draw(SpriteBatch spb)
            {
                spb.Draw(tex, pos, rect, color, rotation, origin, scale, effect, layer);
            }
            /// <summary>
            /// The offset is absolute: after init at (100,50), scroll(10,-5) gives (110,45), and
            /// scroll(0,0) puts the cell back at (100,50).
            /// </summary>
            public void scroll(float x, float y)
            {
                pos.X = basepos.X + x;
                pos.Y = basepos.Y + y;
            }
            public void setAlpha(byte a)
            {
                color.A = a;
            }
            /// <summary>
            /// Sets R, G and B to the same value and leaves alpha alone, so the tint dims the
            /// texture evenly.
            /// </summary>
            public void setGray(byte c)
            {
                color.R = c;
                color.G = c;
                color.B = c;
            }
        }
    }
}

/*
 * Draws a full-screen colour overlay whose alpha ramps on each update, fading the screen to or
 * from black or white. setMode chooses the tint, speed and direction, update moves the 0–255 light
 * value and copies it into the alpha, and draw paints the overlay while a fade runs or is held. A
 * fade-in starts from whatever light the last fade left, such as 255 after a completed fade-out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace jalvator.easy
{
    public enum SPRITEFADE_EFFECT { BLACKIN, BLACKOUT, WHITEIN, WHITEOUT };

    public class EasySpriteFade
    {
        public const float Layer = 0.0f;

        private const float SPEED_BLACKIN  = 10;
        private const float SPEED_BLACKOUT =  4;
        private const float SPEED_WHITEIN  = 18;
        private const float SPEED_WHITEOUT = 16;
        /// <summary>
        /// WHITEIN and WHITEOUT mean lowering and raising the alpha for either colour; SET lasts
        /// one update after a fade-in ends, and KEEP holds a finished fade-out on screen.
        /// </summary>
        private enum STAT { NONE = 0, KEEP, SET, WHITEIN, WHITEOUT };

        private SpriteBatch spb;
        private Texture2D  tex;
        private Vector2    pos;
        private Color      col;

        private STAT  stat;
        private float light;
        private float speed;

        public EasySpriteFade( GraphicsDevice grp, SpriteBatch spb, int xs, int ys )
        {
            this.spb = spb;
            this.tex = new Texture2D( grp, xs, ys, false, SurfaceFormat.Color );
            // Opaque white pixels, so the draw colour alone sets the overlay's tint and alpha.
            uint[] data = new uint[this.tex.Width * this.tex.Height];
            for (int p = 0;  p < data.Length;  p++)
            {
                data[p] = 0xFFFFFFFF;
            }
            this.tex.SetData( data);
            this.pos = new Vector2( 0.0f, 0.0f );
            this.col = new Color( 0xFF, 0xFF, 0xFF, 0xFF );

            this.stat  = STAT.NONE;
            // Starts opaque but in NONE, so nothing is drawn until a mode is set.
            this.light = 255.0f;
        }

        public void setMode( SPRITEFADE_EFFECT mode )
        {
            switch( mode )
            {
            case SPRITEFADE_EFFECT.BLACKIN:
                this.stat = STAT.WHITEIN;
                this.col.R =
                this.col.G =
                this.col.B = 0x00;
                this.speed = SPEED_BLACKIN;
                break;

            case SPRITEFADE_EFFECT.BLACKOUT:
                this.stat = STAT.WHITEOUT;
                this.col.R =
                this.col.G =
                this.col.B = 0x00;
                this.speed = SPEED_BLACKOUT;
                break;

            case SPRITEFADE_EFFECT.WHITEIN:
                this.stat = STAT.WHITEIN;
                this.col.R =
                this.col.G =
                this.col.B = 0xFF;
                this.speed = SPEED_WHITEIN;
                break;

            case SPRITEFADE_EFFECT.WHITEOUT:
                this.stat = STAT.WHITEOUT;
                this.col.R =
                this.col.G =
                this.col.B = 0xFF;
                this.speed = SPEED_WHITEOUT;
                break;
            }
        }

        public void setSpeed( float spd )
        {
            // Overrides the speed chosen by setMode, so it has to be called after setMode.
            this.speed = spd;
        }

        public void update()
        {
            switch( this.stat )
            {
            case STAT.SET:
                this.stat = STAT.NONE;
                break;

            case STAT.WHITEIN:
                this.light -= speed;
                // Example: BLACKIN at speed 10 from 255 reaches 5 after 25 updates; the 26th drops
                // below 1, clamps to 0 and enters SET, and the next update ends in NONE.
                if( this.light < 1.0f )
                {
                    this.light = 0.0f;
                    this.stat = STAT.SET;
                }
                break;

            case STAT.WHITEOUT:
                this.light += speed;
                // Example: BLACKOUT at speed 4 from 0 reaches 252 after 63 updates and clamps to
                // 255 on the 64th.
                if( this.light >= 255.0f )
                {
                    this.light = 255.0f;
                    this.stat  = STAT.KEEP;
                }
                break;
            }
            this.col.A = (byte)light;
        }

        public bool isBusy()
        {
            switch( this.stat )
            {
            case STAT.NONE:
            // A held fade-out is not busy, so callers can move on while the screen stays covered.
            case STAT.KEEP:
                return false;
            }
            return true;
        }

        public void draw()
        {
            // KEEP and SET still draw; only NONE hides the overlay.
            if( this.stat != STAT.NONE )
            {
                spb.Draw( this.tex, this.pos, null, this.col, 0.0f, this.pos, 1.0f, SpriteEffects.None, Layer );
            }
        }
    }
}

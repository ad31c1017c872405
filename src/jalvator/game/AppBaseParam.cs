/*
 * Bundles the shared engine objects and game-wide managers into one object. Constructors such as
 * DeadExpl, GameBGstar, GameMes, Gameover and TitleLogo take only this object and copy out the
 * references they need. The constructor just stores references without creating or checking them,
 * so whatever is passed, null included, is what every consumer sees.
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
    public class AppBaseParam
    {
        public ContentManager cont;
        public GraphicsDevice grp;
        public SpriteBatch spb;

        public SpTexture sptex;

        public EasyPad pad;
        public EasySound snd;
        public EasyGuide guide;
        public EasyStorage storage;

        public GameInfo ginf;
        public ScoreBoard scbd;
        public Award awmgr;

        public EasySpriteFade fade;
        public EasyFps fps;

        /// <summary>
        /// The thirteen parameters are stored as given, in the same order as the fields.
        /// </summary>
        public AppBaseParam(ContentManager cont, GraphicsDevice grp, SpriteBatch spb, SpTexture sptex,
            EasyPad pad, EasySound snd, EasyGuide guide, EasyStorage storage,
            GameInfo ginf, ScoreBoard scbd, Award awmgr, EasySpriteFade fade, EasyFps fps)
        {
            this.cont = cont;
            this.grp = grp;
            this.spb = spb;

            this.sptex = sptex;

            this.pad = pad;
            this.snd = snd;
            this.guide = guide;
            this.storage = storage;

            this.ginf = ginf;
            this.scbd = scbd;
            this.awmgr = awmgr;

            this.fade = fade;
            this.fps = fps;
        }
    }
}

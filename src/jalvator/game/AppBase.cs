/*
 * Base class for one screen of the game. The constructor takes shared services from a parameter
 * object, and appOpen resets the timers before calling the subclass's open. appUpdate advances
 * time each frame and runs the subclass's exec only while the screen is active. appDraw calls the
 * draw hooks inside four sprite batches. A subclass asks for a screen switch by returning
 * appChange's result, which leaves the target in ret_call and ret_param for the caller to read.
 */
using jalvator.easy;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace jalvator.game
{
    public enum APP_CALL { BOOT, START, TITLE, HOWTO, CREDIT, GAME, GAMES, INST, BUY, MUSIC, RANKL, RANKN, AWARD, EXIT };
    /// <summary>
    /// EXEC keeps the current screen running; CHANGE means ret_call and ret_param name the screen
    /// to switch to.
    /// </summary>
    public enum APP_RESULT { EXEC, CHANGE, EXIT };

    public class AppBase
    {
        public APP_CALL ret_call;
        public int ret_param;
        protected EasySpriteFade fade;
        protected SpriteBatch spriteBatch;
        protected EasyPad pad;
        protected EasySound snd;
        protected EasyGuide guide;
        protected EasyStorage storage;
        protected GameInfo ginf;
        protected ScoreBoard scboard;
        protected Award award;
        /// <summary>
        /// time_real adds every frame's milliseconds. time_total is rolled back on inactive frames,
        /// so it only advances while the screen is active. time_pass holds the last frame's step.
        /// </summary>
        protected int time_real;
        protected int time_total;
        protected int time_pass;
        protected bool active_stat;
        /// <summary>
        /// True for exactly one update after the screen becomes active again, because appUpdate
        /// clears it at the start of every frame.
        /// </summary>
        protected bool active_trig;

        public AppBase(AppBaseParam param)
        {
            fade = param.fade;
            spriteBatch = param.spb;
            pad = param.pad;
            snd = param.snd;
            guide = param.guide;
            storage = param.storage;
            ginf = param.ginf;
            scboard = param.scbd;
            award = param.awmgr;
        }
        public void appOpen(int param)
        {
            time_real = 0;
            time_total = 0;
            time_pass = 0;
            active_stat = true;
            active_trig = false;
            award.flush();

            open(param);
        }
        protected virtual void open(int param)
        {
        }
        public APP_RESULT appUpdate(GameTime gt, bool act)
        {
            time_pass = gt.ElapsedGameTime.Milliseconds;
            time_real += this.time_pass;
            time_total += this.time_pass;
            guide.update();
            active_trig = false;
            if (act == true)
            {
                if (active_stat != true)
                {
                    active_stat = true;
                    active_trig = true;
                }
            }
            else
            {
                active_stat = false;
                timeStop();
                return APP_RESULT.EXEC;
            }
            APP_RESULT ret = exec();
            scboard.update();
            fade.update();
            award.update();
            return ret;
        }
        public virtual APP_RESULT exec()
        {
            return APP_RESULT.EXEC;
        }

        /// <summary>
        /// Stores the target for the caller and returns CHANGE, so a subclass can write return
        /// appChange(...) directly from exec.
        /// </summary>
        protected APP_RESULT appChange(APP_CALL app, int param)
        {
            ret_call = app;
            ret_param = param;
            return APP_RESULT.CHANGE;
        }
        protected void timeStop()
        {
            time_total -= time_pass;
        }
        public void appDraw()
        {
            // With FrontToBack sorting, order inside a batch follows each sprite's layer depth
            // rather than call order. The batches themselves draw in sequence: opaque background,
            // then alpha background, then additive sprites, then the alpha batch.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.Opaque);
            drawBG();
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);
            drawBGS();
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.Additive);
            drawSpriteAdd();
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);
            if (scboard != null)
            {
                scboard.draw();
            }
            drawSpriteAlpha();
            fade.draw();
            spriteBatch.End();

            // Called after the last End, so anything drawn here must open its own batch.
            drawOther();
            award.draw();
        }

        public virtual void drawBG()
        {
        }
        public virtual void drawBGS()
        {
        }
        public virtual void drawSpriteAdd()
        {
        }
        public virtual void drawSpriteAlpha()
        {
        }
        public virtual void drawOther()
        {
        }
    }
}

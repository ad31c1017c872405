/*
 * Runs the game-over sequence. The first update after init records the start time. The sequence
 * then waits until at least TIME_EXPL has passed and the caller's flag f is true, plays the
 * game-over voice, and spins and shrinks the sprite while fading it in. It then holds the sprite
 * and reports completion. All timing is measured from the first update, not from when f turned
 * true.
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
    public class Gameover
    {
        private const int TIME_EXPL = 2000;
        private const int TIME_ZOOM = 1000;
        private const int TIME_END = 1000;
        private const float POS_OVER_X = 640;
        private const float POS_OVER_Y = 360;

        private TASK task;
        int time;

        EasySprite sp;
        private EasyPad pad;
        private EasySound snd;
        private GameInfo ginf;

        private enum TASK
        {
            NONE,
            WAIT,
            ROLL,
            DISP,
            EXIT,
        }

        public Gameover(AppBaseParam p)
        {
            pad = p.pad;
            snd = p.snd;
            ginf = p.ginf;
            sp = new EasySprite(p.spb, p.sptex, 0.06f);
            sp.setTex(25, 0);
        }

        public void init()
        {
            sp.pos.X = POS_OVER_X;
            sp.pos.Y = POS_OVER_Y;
            sp.scale = 11;
            sp.setAlpha(0);

            // The -1 is never used for timing, because the NONE case replaces it before pass
            // matters.
            time = -1;
            task = TASK.NONE;
        }

        public bool update(int pt, bool f)
        {
            int pass = pt - time;

            switch (task)
            {
                case TASK.NONE:
                    time = pt;
                    task = TASK.WAIT;
                    return false;
                case TASK.EXIT:
                    return true;
            }

            // Setting ROLL here lets the same call fall through into the ROLL step.
            if (task == TASK.WAIT)
            {
                if (pass < TIME_EXPL || !f)
                {
                    return false;
                }
                snd.playVOICE(VOICE_NO.GAME_OVER);
                task = TASK.ROLL;
            }

            if (task == TASK.ROLL)
            {
                // If f arrived after 3000 units, the zoom is skipped and the sprite appears at its
                // final state at once.
                if (pass >= TIME_EXPL + TIME_ZOOM)
                {
                    task = TASK.DISP;
                }
                else
                {
                    // pass is now 0–999 into the zoom. Example: 500 gives alpha 155, scale 6 and
                    // rotation 5. Over the zoom, alpha goes from 55 to 255, scale from 11 to 1 and
                    // rotation from 10 to 0.
                    pass -= TIME_EXPL;
                    sp.setAlpha(255 + (pass - TIME_ZOOM) / 5);
                    sp.scale = 11 - pass / 100.0f;
                    sp.rotation = (TIME_ZOOM - pass) / 100.0f;
                    return false;
                }
            }

            if (task == TASK.DISP)
            {
                sp.setAlpha(255);
                sp.scale = 1.0f;
                sp.rotation = 0.0f;

                // Finishes once more than 4000 units have passed since the start.
                if (pass > TIME_EXPL + TIME_ZOOM + TIME_END)
                {
                    task = TASK.EXIT;
                    return true;
                }
            }
            return false;
        }

        public void draw()
        {
            // Relies on enum order: the sprite draws only in ROLL, DISP and EXIT.
            if (task >= TASK.ROLL)
            {
                sp.draw();
            }
        }
    }
}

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

        EasySprite sp1;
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
            sp1 = new EasySprite(p.spb, p.sptex, 0.06f);
            sp1.setTex(25, 0);
        }

        public void init()
        {
            sp1.pos.X = POS_OVER_X;
            sp1.pos.Y = POS_OVER_Y;
            sp1.scale = 11;
            sp1.setAlpha(0);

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
                if (pass >= TIME_EXPL + TIME_ZOOM)
                {
                    task = TASK.DISP;
                }
                else
                {
                    pass -= TIME_EXPL;
                    sp1.setAlpha(255 + (pass - TIME_ZOOM) / 5);
                    sp1.scale = 11 - pass / 100.0f;
                    sp1.rotation = (TIME_ZOOM - pass) / 100.0f;
                    return false;
                }
            }

            if (task == TASK.DISP)
            {
                sp1.setAlpha(255);
                sp1.scale = 1.0f;
                sp1.rotation = 0.0f;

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
            if (task >= TASK.ROLL)
            {
                sp1.draw();
            }
        }
    }
}

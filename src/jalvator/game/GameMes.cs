/*
 * Shows a banner message, START! or SECRET BONUS!, that fades in, holds, then fades out on the
 * game clock. set rebuilds the text at a fixed position with font base 33 and alpha 0. update
 * measures time since the current phase began and dispatches to the handler for that phase. A full
 * cycle takes about 510 + 2000 + 510 units.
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
    public class GameMes : EasySpriteText
    {
        public enum MESSAGE
        {
            START,
            SECRET
        }
        private enum TASK
        {
            NONE,
            FADEIN,
            DISP,
            FADEOUT
        }

        TASK task;
        int time;
        int pass;

        public GameMes(AppBaseParam p) :
            base(p.spb, p.sptex)
        {
            task = TASK.NONE;
        }

        public void set(int pt, MESSAGE n)
        {
            // Set first because init copies the value it receives into both base_pos and the
            // cursor.
            pos.X = 512;
            pos.Y = 320;

            init(33, pos, 0.08f);
            task = TASK.FADEIN;
            time = pt;
            switch (n)
            {
                case MESSAGE.START:
                    drawText("START!");
                    break;
                case MESSAGE.SECRET:
                    drawText("SECRET BONUS!");
                    break;
            }
            changeAlpha(0);
        }

        public void update(int pt)
        {
            pass = pt - time;
            switch (task)
            {
                case TASK.NONE:
                    return;
                case TASK.FADEIN:
                    fadein();
                    return;
                case TASK.DISP:
                    disp();
                    return;
                case TASK.FADEOUT:
                    fadeout();
                    return;
            }
        }

        private void fadein()
        {
            // Alpha rises 1 per 2 units and is full at 510 units. Moving time forward by pass
            // makes the next phase start now.
            int a = pass / 2;
            if (a < 255)
            {
                changeAlpha(a);
            }
            else
            {
                changeAlpha(255);
                task = TASK.DISP;
                time += pass;
            }
        }

        private void disp()
        {
            // Holds the fully visible text for 2000 units.
            if (pass < 2000)
            {
                return;
            }
            task = TASK.FADEOUT;
            time += pass;
        }

        private void fadeout()
        {
            // Alpha falls 1 per 2 units. At 0, init() drops all cells, so nothing remains to draw.
            int a = 255 - (pass / 2);
            if (a > 0)
            {
                changeAlpha(a);
            }
            else
            {
                task = TASK.NONE;
                init();
            }
        }
    }
}

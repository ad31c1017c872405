/*
 * Start screen that shows the title background, logo, a blinking start prompt and a credit line.
 * It waits for a start press, then works through sign-in, storage selection and loading of awards
 * and rankings before switching to the title screen. exec drives a TASK state machine one step per
 * frame, and each step polls a service until it is ready. blink sets the prompt's alpha every
 * frame from time_total.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
    public class AppStart : AppBase
    {
        private const string STORAGE_CONT = "SaveData";
        private const Single POS_START_X = 384.0f;
        private const Single POS_START_Y = 384.0f;
        private EasySpriteBG bg;
        private TitleLogo logo;

        private EasySpriteTextManager texts;
        private EasySpriteText text;

        /// <summary>
        /// Set to WHITEIN by open, then advanced by exec through the enum in declaration order.
        /// </summary>
        private TASK task;

        private enum TASK
        {
            WHITEIN,
            UPDATE,
            SIGNIN,
            STORAGE,
            LOAD,
            TITLE
        }
        public AppStart(AppBaseParam prm):base(prm)
        {
            bg = new EasySpriteBG(prm.spb,prm.cont,1);
            bg.load("sprite\\bg_title");
            bg.setTex(0);

            logo = new TitleLogo(prm);

            texts = new EasySpriteTextManager(prm.spb, prm.sptex, 0.06f);
        }
        protected override void open(int param)
        {
            scboard.disp(true);
            logo.init(true);

            texts.init(33);
            text = texts.addText(POS_START_X, POS_START_Y, "PRESS START BUTTON");
            texts.setTexture(32);
            texts.addText(AppTitle.POS_COPY_X, AppTitle.POS_COPY_Y, "   @ 2011 ZENMEVO\nMUSIC @ NORTHWIND AUDIO");

            snd.playBGM(BGM_NO.TITLE);
            fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
            task = TASK.WHITEIN;
        }
        public override void drawBG()
        {
            bg.draw();
        }
        public override void drawSpriteAlpha()
        {
            texts.draw();
            logo.draw();
        }

        public override APP_RESULT exec()
        {
            switch (task)
            {
                case TASK.WHITEIN:
                    // The start press is not accepted until the white-in fade has finished.
                    if (fade.isBusy() != true)
                    {
                        task = TASK.UPDATE;
                    }
                    break;
                case TASK.UPDATE:
                    exec_press();
                    break;
                case TASK.SIGNIN:
                    exec_signin();
                    break;
                case TASK.STORAGE:
                    exec_storage();
                    break;
                case TASK.LOAD:
                    exec_load();
                    break;
                case TASK.TITLE:
                    // Returns before blink runs, which ends this screen.
                    return appChange(APP_CALL.TITLE, (int)AppTitle.PARAM.INIT);
            }
            blink();
            return APP_RESULT.EXEC;
        }
        private void blink()
        {
            // Masking gives a 1024 ms cycle: full alpha for 0–383, fading to 0 over 384–639,
            // hidden for 640–767, and rising to 255 over 768–1023. For example, time_total 1500
            // gives 476, so the alpha is 255-92 = 163. Because time_total stops while the screen
            // is inactive, the blink pauses too.
            int cnt = time_total & 0x3ff;
            if (cnt < 384)
            {
                cnt = 255;
            }
            else if (cnt < 640)
            {
                cnt = 255 - (cnt - 384);
            }
            else if (cnt < 768)
            {
                cnt = 0;
            }
            else
            {
                cnt = cnt - 768;
            }
            text.changeAlpha(cnt);
        }
        private void exec_press()
        {
            if (pad.selectStart())
            {
                snd.playSE(SE_NO.DECIDE);
                // The pad that pressed start becomes the player's controller id, and sign-in is
                // requested for that pad.
                ginf.id = pad.ID;
                guide.OnlineIn(pad.ID);
                task = TASK.SIGNIN;
            }
        }
        private void exec_signin()
        {
            // There is no timeout: the screen stays in this step until the guide reports a
            // signed-in gamer.
            if (guide.gamer != null)
            {
                storage.select(STORAGE_CONT);
                task = TASK.STORAGE;
            }
        }
        private void exec_storage()
        {
            // OK starts loading awards and rankings, and NO asks for a device again. Any other
            // result leaves the task unchanged, so the check repeats next frame.
            switch (storage.checkDevice())
            {
                case EasyStorage.RESULT.OK:
                    award.load();
                    ginf.rankLoad();
                    task = TASK.LOAD;
                    break;
                case EasyStorage.RESULT.NO:
                    storage.select(STORAGE_CONT);
                    break;
            }
        }
        private void exec_load()
        {
            // Both loads must be finished before the network ranking starts and the title screen
            // opens.
            bool wt_f = award.isBusy();
            wt_f |= ginf.rankIsLoad();

            if (wt_f == true)
            {
                return;
            }
            ginf.netrank.autoStart();
            task = TASK.TITLE;
        }
    }
}

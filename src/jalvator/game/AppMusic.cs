/*
 * Music-room scene: the player cycles through the unlocked tracks with LEFT and RIGHT, plays one
 * with A, stops it with X, and leaves with B or BACK. exec moves from fade-in to the input loop,
 * and then through fade-out back to the title menu. Two Spot sprites circle on ellipses as
 * decoration.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using jalvator.easy;

namespace jalvator.game
{
    public class AppMusic : AppBase
    {
        private const float POS_TITLE_X = 448.0f;
        private const float POS_TITLE_Y = 384.0f;

        private enum TASK
        {
            WHITEIN, UPDATE, WHITEOUT
        };

        //----------------------------------------------------------
        // メンバー変数
        //----------------------------------------------------------
        private TASK                task;
        /// <summary>
        /// play_no is the selected index into data_name and BGM_NO; sel_max is the highest
        /// selectable index.
        /// </summary>
        private int                 play_no, sel_max;
        private EasySpriteBG        bg;
        private EasySpriteTextManager text;


        private Spot[]              spots = new Spot[2];

        /// <summary>
        /// play_no indexes this list and is also cast to BGM_NO, so the names must follow that
        /// enum's numbering.
        /// </summary>
        string[] data_name = {
                            "TEST BOUNCE",
                            "THE FRONTIER",
                            "TAIL WHIP",
                            "MARAUDER",
                            "EPIC",
                            "HIGH DENSITY"
                            };

        public AppMusic(AppBaseParam prm)
            : base(prm)
        {
            bg = new EasySpriteBG(prm.spb, prm.cont, 1);
            bg.load("sprite\\bg_music");
            bg.setTex(0);

            text = new EasySpriteTextManager(prm.spb, prm.sptex, 0.06f);

            spots[0] = new Spot(prm, 0);
            spots[1] = new Spot(prm, 1);
        }

        protected override void open(int param)
        {
            play_no = 0;
            sel_max = 0;
            // sel_max comes from the highest unlocked award checked: BGM1 and BGM3 unlocked give
            // 3, which makes 0 to 3 selectable even if BGM2 is locked. Index 0 is always
            // selectable.
            if(award.checkUnlock(Award.ItemNo.BGM1) == true)
                sel_max = 1;
            if(award.checkUnlock(Award.ItemNo.BGM2) == true)
                sel_max = 2;
            if(award.checkUnlock(Award.ItemNo.BGM3) == true)
                sel_max = 3;
            if(award.checkUnlock(Award.ItemNo.BGM4) == true)
                sel_max = 4;
            if(award.checkUnlock(Award.ItemNo.BGM5) == true)
                sel_max = 5;
            snd.stopBGM();

            scboard.disp(false);

            text.init(33);
            text.addText(POS_TITLE_X, POS_TITLE_Y, data_name[0]);

            fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
            task = TASK.WHITEIN;
        }

        public override APP_RESULT exec()
        {
            switch(task) {
                case TASK.WHITEIN:
                    if(fade.isBusy() == false) {
                        task = TASK.UPDATE;
                    }
                    break;

                case TASK.UPDATE:
                    exec_update();
                    break;

                case TASK.WHITEOUT:
                    if(fade.isBusy() == false) {
                        return appChange(APP_CALL.TITLE, (int)AppTitle.PARAM.MENU);
                    }
                    break;
            }

            return APP_RESULT.EXEC;
        }

        private void exec_update()
        {
            if(pad.checkTrigger(EASYPAD.B) || pad.checkTrigger(EASYPAD.BACK)) {
                snd.stopBGM();
                snd.playSE(SE_NO.DECIDE);

                fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
                task = TASK.WHITEOUT;

                return;
            }

            if (pad.checkTrigger(EASYPAD.LEFT)){
                play_no--;
                // Wraps around: LEFT from 0 goes to sel_max, and RIGHT past sel_max goes back to
                // 0.
                if(play_no < 0){
                    play_no = sel_max;
                }
                // The title text is rebuilt from scratch on each change.
                text.init(33);
                text.addText(POS_TITLE_X, POS_TITLE_Y, data_name[play_no]);
            }

            if(pad.checkTrigger(EASYPAD.RIGHT)){
                play_no ++;
                if(play_no > sel_max){
                    play_no = 0;
                }
                text.init(33);
                text.addText(POS_TITLE_X, POS_TITLE_Y, data_name[play_no]);
            }

            if (pad.checkTrigger(EASYPAD.A)){
                // Casts play_no straight to BGM_NO.
                snd.playBGM((BGM_NO)play_no);
            }

            if(pad.checkTrigger(EASYPAD.X)){
                snd.stopBGM();
            }

            foreach(Spot d in spots)
                d.upate();
        }

        public override void drawBG()
        {
            bg.draw();
        }

        public override void drawSpriteAdd()
        {
            foreach(Spot d in spots)
                d.draw();
        }        
        
        public override void drawSpriteAlpha()
        {
            text.draw();
        }

        private class Spot : EasySprite
        {
            private const double POS_BASE_L = 320.0;
            private const double POS_BASE_R = 960.0;
            private const double POS_BASE_Y = 220.0;
            private const double SPOT_RX = 128.0;
            private const double SPOT_RY = 80.0;
           

            private double base_x, base_y;
            private int angle, dir;

            public Spot(AppBaseParam prm, int no)
                : base(prm.spb, prm.sptex, 0.09f)
            {
                // Spot 0 circles the left centre and spot 1 the right centre.
                base_x = (no == 0) ? POS_BASE_L : POS_BASE_R;
                base_y = POS_BASE_Y;
                setTex(29, 0);
                scale = 2.0f;

                if(no == 0) {
                    // angle is measured in 1/65536 of a turn, so 0x8000 starts the second spot
                    // half a turn away; dir values of 320 and -300 spin the two spots in opposite
                    // directions at slightly different rates.
                    angle = 0x0000;
                    dir = 320;
                }
                else {
                    angle = 0x8000;
                    dir = -300;
                }
            }

            public void upate()
            {
                this.angle += (dir);
                // The mask keeps angle in 0..65535: 65500 plus 320 is 65820, which masks to 284.
                this.angle &= 0xffff;
                // Converts the angle to radians and traces an ellipse with radius 128 across and
                // 80 down.
                double rad = (this.angle / 65536.0) * MathHelper.TwoPi;
                this.pos.X = (float)(base_x + Math.Cos(rad) * SPOT_RX);
                this.pos.Y = (float)(base_y + Math.Sin(rad) * SPOT_RY);
            }
        }


    }
}

/*
 * Local ranking screen for one of three game modes, showing a per-mode background, a header and
 * ten records. A negative open parameter shows a plain list, while a non-negative one names the
 * row of a new entry, which then blinks. exec runs a small state machine: it waits for the
 * white-in fade, handles input, runs the reset confirmation, then waits for the white-out fade
 * before switching back to the title. Text is split across managers so the blinking row can be
 * drawn in the additive pass with its own alpha.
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

namespace jalvator
{
    namespace game
    {
        public class AppRankL : AppBase
        {
            private const float POS_TITLE_X = 272.0f;
            private const float POS_TITLE_Y = 40.0f;
            private const float POS_MODE_X = 304.0f;
            private const float POS_MODE_Y = 80.0f;
            private const float POS_ITEM_X = 512.0f;
            private const float POS_ITEM_Y = 128.0f;
            private const float POS_RESET_X = 448.0f;
            private const float POS_RESET_Y = 672.0f;
            private const float POS_LIST_Y = 168.0f;
            private const float POS_RANK = 64.0f;
            private const float POS_NAME = 160.0f;
            private const float POS_SCORE = 672.0f;
            private const float POS_CHAIN = 992.0f;
            private const float POS_WAVE = 1120.0f;

            private enum TASK
            {
                WHITEIN,
                UPDATE,
                RESET,
                WHITEOUT
            };

            /// <summary>
            /// Holds the three mode backgrounds, loaded in order so the mode number selects one.
            /// </summary>
            private EasySpriteBG bg;
            /// <summary>
            /// texta holds the fixed headings, textr the ordinary rows, and text0 and text1 two
            /// layers of the highlighted row.
            /// </summary>
            private EasySpriteTextManager texta;
            private EasySpriteTextManager textr;
            private EasySpriteTextManager text0;
            private EasySpriteTextManager text1;
            private TASK task;

            /// <summary>
            /// Indexed by mode 0 to 2, in the same order as the backgrounds.
            /// </summary>
            private string[] rankmode = { "--- ANCESTOR GAME ---", "--- MONO SHOT GAME ---", "--- STANDARD GAME ---" };

            /// <summary>
            /// -1 in list mode, otherwise the 0-based row of the newly ranked record.
            /// </summary>
            private int rankin;
            /// <summary>
            /// Blink level for the highlighted row, recomputed each update and handed to text1 when
            /// drawing.
            /// </summary>
            int alpha;

            public AppRankL(AppBaseParam prm)
                : base(prm)
            {
                //BG読み込み
                bg = new EasySpriteBG(prm.spb, prm.cont, 3);
                bg.load("sprite\\bg_rankloc0");
                bg.load("sprite\\bg_rankloc1");
                bg.load("sprite\\bg_rankloc2");
                //文字表示
                texta = new EasySpriteTextManager(prm.spb, prm.sptex, 0.06f);
                textr = new EasySpriteTextManager(prm.spb, prm.sptex, 0.06f);
                text0 = new EasySpriteTextManager(prm.spb, prm.sptex, 0.05f);
                text1 = new EasySpriteTextManager(prm.spb, prm.sptex, 0.05f);
            }

            /// <summary>
            /// A negative param means list mode and encodes the mode as -1 - param, so -1 selects
            /// mode 0 and -3 mode 2, and that mode is stored in ginf. Zero or more is the new
            /// entry's row, and the mode is read back from ginf.
            /// </summary>
            protected override void open(int param)
            {
                int mode;
                //ランキングモード取得
                if (param < 0)
                {
                    //ランキング一覧モード
                    mode = -1 - param;
                    ginf.localMode(mode);
                    rankin = -1;
                }
                else
                {
                    //ランキング発生付き
                    rankin = param;
                    mode = ginf.localMode();
                }
                //BG表示
                bg.setTex(mode);
                //スコアボード非表示
                scboard.disp(false);
                //文字表示
                texta.init(33);
                texta.addText(POS_TITLE_X, POS_TITLE_Y, "<<<< LOCAL RANKING >>>>");
                texta.addText(POS_ITEM_X, POS_ITEM_Y, "NAME    SCORE  CH  WAV");
                texta.setTexture(32);
                // Odd modes shift the mode caption 16 px to the left.
                texta.addText(POS_MODE_X - (mode & 1) * 16, POS_MODE_Y, rankmode[mode]);
                // The reset hint appears only in list mode, the only case where X is accepted.
                if (rankin < 0)
                {
                    texta.setTexture(30);
                    texta.addText(POS_RESET_X, POS_RESET_Y, "\u00082:RANKING RESET");
                }
                //リスト表示
                draw_list();

                alpha = 0;
                fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
                task = TASK.WHITEIN;
            }

            public override APP_RESULT exec()
            {
                switch (task)
                {
                    case TASK.WHITEIN:
                        if (!fade.isBusy()) task = TASK.UPDATE;
                        break;
                    case TASK.UPDATE:
                        exec_update();
                        break;
                    case TASK.RESET:
                        exec_reset();
                        break;
                    case TASK.WHITEOUT:
                        if (!fade.isBusy())
                        {
                            // List mode returns to the title's ranking entry, and a fresh ranking
                            // returns to its menu.
                            if (rankin < 0) return appChange(APP_CALL.TITLE, (int)AppTitle.PARAM.RANK);
                            else return appChange(APP_CALL.TITLE, (int)AppTitle.PARAM.MENU);
                        }
                        break;
                }
                return APP_RESULT.EXEC;
            }
            private void exec_update()
            {
                //ランキング人点滅
                int tim = (time_total >> 1) & 511;
                // tim runs 0..511 over 1024 ticks. alpha climbs from 256 to 511 while tim is below
                // 256, then falls from 255 to 0: tim 0 gives 256, 255 gives 511, 256 gives 255 and
                // 511 gives 0.
                alpha = (tim < 256) ? (256 + tim) : (511 - tim);
                //キー入力チェック
                bool f0 = (rankin >= 0 && pad.checkTrigger(EASYPAD.A));
                if (f0 || pad.checkTrigger(EASYPAD.CANCEL))
                {
                    //タイトルへ戻る
                    snd.playSE(SE_NO.DECIDE);
                    fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
                    task = TASK.WHITEOUT;
                }
                //ランキング消去
                if (rankin < 0 && pad.checkTrigger(EASYPAD.X))
                {
                    // The options are YES at index 0 and NO at index 1, and exec_reset reads back
                    // the chosen index.
                    guide.boxWarning("RESET OK?", new string[2] { "YES", "NO" }, 1);
                    task = TASK.RESET;
                }
            }
            private void exec_reset()
            {
                // Only choice 0, YES, clears the records and rebuilds the rows, and every result
                // ends with the task set to UPDATE.
                int sel = guide.boxResult();
                if (sel == 0)
                {
                    ginf.localReset();
                    draw_list();
                }
                task = TASK.UPDATE;
            }

            public override void drawBG()
            {
                bg.draw();
            }
            /// <summary>
            /// The highlighted row is drawn in this additive pass: text0 as it is and text1 with
            /// the current blink alpha.
            /// </summary>
            public override void drawSpriteAdd()
            {
                text0.draw();
                text1.resetAlpha(alpha);
                text1.draw();
            }
            public override void drawSpriteAlpha()
            {
                texta.draw();
                textr.draw();
            }

            /// <summary>
            /// Rebuilds all row text from ginf's local records and restarts the white-in fade. Each
            /// manager is cleared first, so a rebuild after a reset leaves no old text behind.
            /// </summary>
            public void draw_list()
            {
                //クリア
                textr.init(33);
                text0.init(33);
                text1.init(33);
                //表示
                int i;
                float y = POS_LIST_Y;
                // Ten rows 48 px apart starting at y=168, so row 9 sits at y=600, above the reset
                // hint at 672.
                for (i = 0; i < 10; i++)
                {
                    // The new entry's row goes into both highlight managers with two different
                    // textures, and every other row goes into textr.
                    if (rankin == i)
                    {
                        draw_record(text0, i, y, 31);
                        draw_record(text1, i, y, 32);
                    }
                    else
                    {
                        draw_record(textr, i, y, 31);
                    }
                    y += 48.0f;
                }

                alpha = 0;
                fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
                task = TASK.WHITEIN;
            }
            /// <summary>
            /// The rank number always uses texture 33, and the name, score, chain and wave use c.
            /// </summary>
            private void draw_record(EasySpriteTextManager text, int n, float y, int c)
            {
                RankCellBase.Record rec = ginf.localRecord(n);
                //順位
                text.setTexture(33);
                text.addNum(POS_RANK, y, n + 1, 2);
                //名前
                text.setTexture(c);
                text.addText(POS_NAME, y, rec.name);
                //スコア
                text.addNum(POS_SCORE, y, rec.score, 8);
                //チェイン
                text.addNum(POS_CHAIN, y, rec.chain, 2);
                //ウェーブ
                text.addNum(POS_WAVE, y, rec.wave, 3);
            }
        }
    }
}

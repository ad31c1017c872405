/*
 * Runs the enemy side of a round: the list of regular enemy units, the wave schedule, the boss and
 * the explosion effects. Each update advances the wave state machine (the map picks the next
 * generator, the generator runs until done, and no generator ends the schedule), then updates the
 * boss and every unit. Units that finish inside an explosion or at the deadline are removed, as
 * are units that report ERASE. checkShot tests a player shot against units first and then the
 * boss; the 32nd boss hit since the round or the latest boss appearance began gives a bonus and
 * unlocks an award. open prepares a game and reset prepares a round.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;

using jalvator.easy;


namespace jalvator.game
{
    /*************************************************************
     * gameシーンの敵攻撃描写クラス
     *************************************************************/
    public class Enemy
    {
        protected const int BONUS_SECRET = 32;       // シークレットゲットに必要なボスヒット数
        protected const double BONUS_POS_X = 704;
        protected const double BONUS_POS_Y = 392;

        private List<EnemyCell> cells;      // 敵(通常攻撃/ノンターゲットホーミング)ユニット
        public SpriteBatch spb;             // SpriteBatch
        public EasySpriteTexture tex;       // 敵スプライト用テクスチャ
        private EasySound snd;              // 爆発音再生用
        public GameInfo ginf;               // ゲーム情報
        public Player player;               // プレイヤ情報(敵から見た)
        protected Deadline dead;            // デッドライン情報
        protected EnemyMap map;             // 敵出現マップ
        protected EnemyGenerate gen;        // 敵発生コマンド
        protected enum TASK {
            MAP,
            GEN,
            END
        }
        protected TASK task;
        protected Random rnd;               // 乱数発生源
        protected EnemyExpl expl;           // 爆発処理クラス
        protected EnemyBoss boss;           // ボス管理クラス
        protected int bns_cnt;              // ボスの連続ヒットカウンタ
        protected int bns_max;              // シークレットゲット回数

        /*----------------------------------------------
        * constructor
        *----------------------------------------------*/
        public Enemy(AppBaseParam p, Player player, Deadline dead)
        {
            snd = p.snd;
            spb = p.spb;
            tex = p.sptex;
            ginf = p.ginf;
            this.player = player;
            this.dead = dead;
            cells = new List<EnemyCell>();
            rnd = new Random();

            expl = new EnemyExpl(p);
            init(p);
        }
        /// <summary>
        /// Called from the constructor after player, dead and expl are set, so overrides can use
        /// them. The boss receives the map's generator cast to EnemyGenBoss.
        /// </summary>
        protected virtual void init(AppBaseParam p)
        {
            map  = new EnemyMap(this);
            boss = new EnemyBoss(p, player, dead, (EnemyGenBoss)map.gen, expl);
        }

        /*----------------------------------------------
        * open
        *----------------------------------------------*/
        public void open()
        {
            // bns_max is cleared only here, so a bonus earned once keeps changing boss hit effects
            // for the rest of the game.
            cells.Clear();
            expl.init();
            map.init();
            boss.init();
            bns_max = 0;
        }

        /*----------------------------------------------
        * 1ラウンドの状態を初期化
        *----------------------------------------------*/
        public void reset()
        {
            // The hit counter and the wave task restart every round, with the map and boss set up
            // for the current round.
            map.reset(ginf.round);
            boss.reset(ginf.round);
            bns_cnt = 0;
            task = TASK.MAP;
        }

        /*----------------------------------------------
        * 敵/敵爆発の表示
        *
        * ※カメラ(背景)表示よりも先に実行
        *----------------------------------------------*/
        public void drawA()
        {
            foreach (EnemyCell e in cells) {
                e.drawA();
            }
            expl.drawA();
            boss.drawA();
        }

        /*----------------------------------------------
        * 敵/敵爆発の表示
        *
        * 自機表示よりも後に実行
        *----------------------------------------------*/
        public void drawB()
        {
            foreach (EnemyCell e in cells) {
                e.drawB();
            }
            expl.drawB();
            boss.drawB();
        }

        /*----------------------------------------------
        * 敵のモード可変処理
        * return = false:継続 / true:クリア
        *----------------------------------------------*/
        public bool update(int pt)
        {
            mapGen(pt);                                        // 攻撃パターン可変
            // The boss result is held and returned only after all units and explosions have
            // updated.
            bool result = boss.update(pt);        // ボスモード変更

            // A target x of -1 tells units there is no target while the player is dead.
            double tx = (player.isLive() ? player.pos_x : (-1));
            double ty = player.pos_y;

            List<EnemyCell.EVENT> evnts = new List<EnemyCell.EVENT>();    // 詰め直し中の一覧は巡回できないので後で通知
            cells.RemoveAll(obj => {
                switch (obj.update(pt, tx, ty)) {
                    case EnemyCell.RESULT.HIT:
                        player.setExpl();
                        // After one unit hits the player, the remaining units this frame are also
                        // given no target.
                        tx = (-1);
                        break;
                    case EnemyCell.RESULT.DONE:
                        // A finished unit inside an explosion radius is removed and its event
                        // queued; otherwise it is removed if the deadline check claims it, and if
                        // not, it stays.
                        if (expl.check(obj.pos_x, obj.pos_y, obj.chk_expl_rr)) {
                            evnts.Add(obj.exp_evnt);
                            return true;
                        }
                        if (dead.check(obj)) {
                            return true;
                        }
                        break;
                    case EnemyCell.RESULT.ERASE:
                        return true;
                    default:
                        break;
                }
                return false;
            });
            // explEvent iterates cells and calls callEvent on each, so units removed above are not
            // notified.
            evnts.ForEach(explEvent);

            expl.update(pt);

            return result;
        }

        /*----------------------------------------------
        * 敵発生パターンのモード可変処理
        *----------------------------------------------*/
        protected void mapGen(int pt)
        {
            // While the player is dead the wave schedule does not advance.
            if (player.isLive() == false) {
                return;
            }

            switch (task) {
                case TASK.MAP:
                    // A null generator means the schedule is exhausted; TASK.END is one of the
                    // conditions isClear requires.
                    if (map.update(pt)) {
                        gen = map.gen;
                        if (gen != null) {
                            gen.reset(pt);
                            ginf.incWave();
                            task = TASK.GEN;
                        }
                        else {
                            task = TASK.END;
                        }
                    }
                    break;
                case TASK.GEN:
                    if (gen.update(pt)) {
                        task = TASK.MAP;
                    }
                    break;
                default:
                    break;
            }
        }

        /*----------------------------------------------*/
        public int getNum()
        {
            return cells.Count;
        }

        /*----------------------------------------------
        * 敵ユニットを登録
        *----------------------------------------------*/
        public void addEnemy(EnemyCell cell)
        {
            cells.Add(cell);
        }

        /*----------------------------------------------
        * ボスの出現を指示（脱皮）
        *----------------------------------------------*/
        public void bossApper(int no)
        {
            bns_cnt = 0;
            boss.apper(no);
        }

        /*----------------------------------------------
         * ボスが生存しているか
         *----------------------------------------------*/
        public bool isBossExist()
        {
            return boss.isExist();
        }

        /*----------------------------------------------
        * ショットやチェインによる攻撃判定
        *----------------------------------------------*/
        public bool checkShot(double x, double y)
        {
            // まず、普通の敵ユニットとの判定
            foreach (EnemyCell cell in cells) {
                // The loop returns on the first unit hit, so a shot scores at most one unit and is
                // never tested against the boss.
                if (cell.checkShot(x, y)) {
                    ginf.addScore(SCORE_PTS.SHOT);
                    ginf.setHit();
                    expl.setExpl(0, cell.pos_x, cell.pos_y);
                    explEvent(cell.exp_evnt);
                    return true;
                }
            }

            // 次にボス判定
            if (boss.checkShot(x, y)) {
                expl.setHit(x, y);              // ヒットしたフレームの爆発
                snd.playSE(SE_NO.BOSS_BODY, x, y);
                bns_cnt++;
                // Example: hits 1..31 show the counter effect only if a bonus was already earned
                // this game. The 32nd hit gives the bonus. Hits from 33 on only play the body
                // effect and sound until reset or bossApper clears bns_cnt.
                if (bns_cnt < BONUS_SECRET) {
                    if (bns_max > 0) {          // シークレットゲット後はフレームが満タン
                        expl.setBoss(bns_cnt, x, y);
                    }
                }
                else if (bns_cnt == BONUS_SECRET) {
                    snd.playVOICE(VOICE_NO.EXCELLENT);
                    ginf.addScore(SCORE_PTS.BONUS);
                    ginf.secret = true;                         // シークレットゲット
                    // The bonus effect appears at a fixed screen position, with the score value
                    // passed in the count slot.
                    expl.setBoss((int)SCORE_PTS.BONUS, BONUS_POS_X, BONUS_POS_Y);
                    bns_max++;
                    ginf.award.unlock(Award.ItemNo.SBONUS, Award.UnlockPos.UC);
                }

                return true;
            }

            return false;
        }

        /*----------------------------------------------
        * 爆発イベント発生
        * チェインで敵を破壊したとき呼ばれる
        *----------------------------------------------*/
        public void explEvent(EnemyCell.EVENT n)
        {
            // A NONE event does nothing. Any other event slows the current generator if one
            // exists, notifies every unit and slows the boss.
            if (n == EnemyCell.EVENT.NONE) {
                return;
            }
            if (gen != null) {
                gen.setSlow();
            }
            foreach (EnemyCell cell in cells) {
                cell.callEvent();
            }
            boss.setSlow();
        }

        /*----------------------------------------------
        * ラウンドクリア判定
        * 
        * ○ Boss生存フラグＯＦＦ
        * ○ 爆発ユニットが消滅
        *----------------------------------------------*/
        public bool isClear()
        {
            // A round clears only when the schedule has ended, no boss exists and every explosion
            // has finished.
            if (task != TASK.END) {
                return false;
            }
            if (boss.isExist()) {
                return false;
            }
            return expl.isClear();
        }

        /*----------------------------------------------
        * ラウンド終了判定(自機が死んだときに呼ばれる)
        * 
        * ○ 爆発ユニットが消滅
        *----------------------------------------------*/
        public bool isOver()
        {
            // After the player dies, only the explosions must finish; waves and boss state are
            // ignored.
            return expl.isClear();
        }
    }
}

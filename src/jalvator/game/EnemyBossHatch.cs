/*
 * A hatch sprite mounted left or right of the boss, which opens, has the boss generator release
 * enemies from its position, then closes. update makes it follow the parent sprite and steps a
 * state machine. setAttack starts OPEN, and the gate counter grows with elapsed time until the
 * hatch is fully open. MAKE calls gen.start once, then gen.set on each call until it returns
 * false. CLOSE runs the gate back to zero before settling in KEEP. The gate value also selects the
 * animation cell, and setClose, setLeave, setStop and setExpl cut the sequence short from outside.
 */
using jalvator.easy;

namespace jalvator.game
{
    public class EnemyBossHatch : EasySprite
    {
        protected const float POS_LEFT  = -128.0f;
        protected const float POS_RIGHT = 128.0f;
        protected const float POS_TOP   = 0.0f;
        protected const float POS_BTM   = 120.0f;

        protected const int GATE_SHIFT = 6;     // 開閉アニメ：6bits(64frame) × 16パターン = 1024frame

        protected int id;

        protected enum TASK {
            NONE,
            KEEP,
            OPEN,
            MAKE,
            CLOSE,
        }
        protected TASK task;

        protected int time;
        protected int gate;     // 単位は[1/60frame]
        public float pos_x;
        public float pos_y;

        protected EnemyGenBoss gen;
        protected int type;
        protected int max;

        /*---------------------------------- public functions */
        public EnemyBossHatch(EasySprite sp, int n, EnemyGenBoss gen) : base(sp.spb, sp.texs, 0.99600005f)
        {
            this.gen = gen;
            id = n;
            // n == 0 puts the hatch on the left; any other value puts it on the right.
            pos_x = (n == 0) ? POS_LEFT : POS_RIGHT;
            pos_y = 0.0f;
        }

        /*-----------------------------------------------------*/
        public void reset()
        {
            // The hatch starts closed in KEEP, where update only keeps its position on the parent.
            setTex(15, 1);      // 閉じる
            task = TASK.KEEP;
            gate = 0;
            setChr(1);
        }

        /*-----------------------------------------------------*/
        public void update(int pt, EasySprite sp)
        {
            pos.X = pos_x + sp.pos.X;
            pos.Y = pos_y + sp.pos.Y;

            switch (task) {
                case TASK.NONE:     break;
                case TASK.OPEN:     exec_open(pt);  break;
                case TASK.MAKE:     exec_make(pt);  break;
                case TASK.CLOSE:    exec_close(pt); break;
                default:            break;
            }
        }
        /*------------------------------------------------------------*/
        protected void exec_open(int pt)
        {
            // The gate grows by the frames elapsed since the last call, so skipped frames still
            // count. At 960 (15 × 64) it is clamped to 959 and the task moves to MAKE, where time
            // = -1 marks the first call.
            gate += pt - time;
            time = pt;

            if (gate >= (64 * 15)) {
                gate = (64 * 15 - 1);
                task = TASK.MAKE;
                time = -1;
            }

            // Cell index is 1 + (gate >> 6): gate 640 gives 11, and gate 959 gives 15.
            setChr(1 + (gate >> GATE_SHIFT));
        }
        /*------------------------------------------------------------*/
        protected void exec_make(int pt)
        {
            if (time < 0) {
                // The generator starts with the stored type and count at the hatch's current
                // screen position; later calls pass the updated position each frame.
                gen.start(type, max, pos.X, pos.Y);
            }
            else {
                if (gen.set(pos.X, pos.Y) == false) {
                    task = TASK.CLOSE;
                }
            }
            time = pt;
        }
        /*------------------------------------------------------------*/
        protected void exec_close(int pt)
        {
            // The decrement is skipped while time is not positive. For example, after setLeave
            // right as opening ends, time is -1, and the first CLOSE call only records pt.
            if (time > 0) {
                gate -= pt - time;
            }
            time = pt;

            if (gate <= 0) {
                gate = 0;
                task = TASK.KEEP;
            }

            setChr(1 + (gate >> GATE_SHIFT));
        }

        /*------------------------------------------------------------*/
        public override void draw()
        {
            // The hatch is hidden only after setExpl has set NONE.
            if (task != TASK.NONE) {
                base.draw();
            }
        }

        /*------------------------------------------------------------
         * 新しい敵の発生を指示
         *------------------------------------------------------------*/
        public void setAttack(int pt, int tno, int num)
        {
            time = pt;
            type = tno;
            max = num;
            task = TASK.OPEN;
        }

        /*------------------------------------------------------------
         * 発生動作を実行中か
         *------------------------------------------------------------*/
        public bool isAttack()
        {
            // True in every state but KEEP, including NONE after setExpl.
            return (task != TASK.KEEP);
        }

        /*------------------------------------------------------------
         * フレームを閉じる
         *------------------------------------------------------------*/
        public void setClose(int pt)
        {
            // Only KEEP and OPEN switch to CLOSE here; a hatch in MAKE keeps releasing enemies.
            switch (task) {
                case TASK.KEEP:
                case TASK.OPEN:
                    time = pt;
                    task = TASK.CLOSE;
                    break;
                default:
                    break;
            }
        }

        /*------------------------------------------------------------
         * 新規敵の生成を中止
         *------------------------------------------------------------*/
        public void setLeave()
        {
            // Only OPEN and MAKE are cut short. time is left as it was, so CLOSE measures from the
            // last recorded pt.
            switch (task) {
                case TASK.OPEN:
                case TASK.MAKE:
                    task = TASK.CLOSE;
                    break;
                default:
                    break;
            }
        }

        /*------------------------------------------------------------
         * フレームの動作を中止
         *------------------------------------------------------------*/
        public void setStop()
        {
            // gate is not changed, so the cell last shown stays on screen.
            task = TASK.KEEP;
        }

        /*------------------------------------------------------------
         * フレームの爆破状態に移行
         *------------------------------------------------------------*/
        public double setExpl()
        {
            task = TASK.NONE;
            return (double)this.pos.X;      // 爆風の原点を戻り値とする
        }

        /*------------------------------------------------------------
         * EVバージョンのスプライトに差し替える
         *------------------------------------------------------------*/
        public void changeChr()
        {
            setTex(16, 1);      // 閉じる(EV)
        }
    }
}

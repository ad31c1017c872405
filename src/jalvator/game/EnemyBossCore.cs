/*
 * Drives a boss part that rides on another sprite at a horizontal offset between -48 and 48,
 * slides sideways on command, fades its gray level in and out, and reports when an explosion hits
 * it. The owner calls reset, then update each frame with the time and the sprite to follow.
 * setMove, setLight and setLeave change the state, and isKeep or isLeave tell the owner when a
 * move or exit has finished. A hit sets NONE, after which the part is neither updated nor drawn.
 */
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game {
    public class EnemyBossCore : EasySprite {
        /// <summary>
        /// Squared hit radius of 78, passed to expl.check with the current position.
        /// </summary>
        private const double CHECK_RR = 78 * 78;

        protected const float AREA_LEFT = -48f;
        protected const float AREA_RIGHT = 48f;

        protected const float SPEED_AROUND = 2;
        protected const float SPEED_ATTACK = 4;
        protected const float SPEED_LEAVE = 5;

        /// <summary>
        /// lit_light holds the gray level times LIGHT_FIX, so a fade moves one gray step per four
        /// time units.
        /// </summary>
        protected const int LIGHT_FIX = 4;
        protected const int LIGHT_MIN = 120;

        /// <summary>
        /// KEEP stands still at the current offset, MOVE and LEAVE run move, and NONE means
        /// destroyed.
        /// </summary>
        protected enum TASK { NONE, KEEP, MOVE, LEAVE }

        protected TASK task;
        protected float pos_x;
        protected float mov_x;
        protected int mov_cnt;

        protected int lit_mode;
        protected int lit_light;
        protected int lit_time;

        protected EnemyExpl expl;

        public EnemyBossCore(EasySprite sp, EnemyExpl expl)
            : base(sp.spb, sp.texs, 0.99600005f) {
            this.expl = expl;
        }

        public void reset(int round) {
            setTex(15, 0);
            pos_x = AREA_RIGHT;
            mov_x = 0;

            lit_mode = 0;
            lit_light = LIGHT_MIN * LIGHT_FIX;
            setGray((byte)(lit_light / LIGHT_FIX));

            task = TASK.KEEP;
        }

        public override void draw() {
            if (task != TASK.NONE)
                base.draw();
        }

        public bool update(int pt, EasySprite sp) {
            switch (task) {
                case TASK.NONE: return false;
                case TASK.MOVE:
                    move();
                    break;
                case TASK.LEAVE:
                    exec_leave(pt);
                    break;
            }

            pos.X = sp.pos.X + pos_x;
            pos.Y = sp.pos.Y;

            // The hit test uses the position just computed, so it follows the carrier even while
            // the part stands still.
            if (expl.check(pos.X, pos.Y, CHECK_RR)) {
                task = TASK.NONE;
                return true;
            }
            light(pt);
            return false;
        }

        protected void move() {
            bool f_area = false;
            pos_x += mov_x;
            if (pos_x < AREA_LEFT) {
                pos_x = AREA_LEFT;
                f_area = true;
            }
            if (pos_x > AREA_RIGHT) {
                pos_x = AREA_RIGHT;
                f_area = true;
            }
            // On reaching an edge, mov_cnt decides the next step: 0 stops and sets KEEP, -1
            // bounces without end, and a positive count bounces and counts down.
            if (f_area) {
                switch (mov_cnt) {
                    case 0:
                        task = TASK.KEEP;
                        break;
                    case -1:
                        mov_x = -mov_x;
                        break;
                    default:
                        mov_cnt--;
                        mov_x = -mov_x;
                        break;
                }
            }
        }

        protected void exec_leave(int pt) {
            // Leaving waits for the fade-out to finish, then slides right; move stops the part at
            // AREA_RIGHT and sets KEEP.
            if (lit_mode == 0)
                move();
        }

        protected void light(int pt) {
            int sa = pt - lit_time;
            // lit_time advances even in mode 0, so a fade started later counts only the time since
            // the previous frame.
            lit_time = pt;
            switch (lit_mode) {
                case 0: break;
                case 1://出現
                    lit_light += sa;
                    sa = lit_light / LIGHT_FIX;
                    if (sa > 255) {
                        sa = 255;
                        // Example: from 480 (gray 120), 100 elapsed units give 580, which is gray
                        // 145. Past 255 the stored value is set to 1019, whose quarter is 254, so
                        // a later fade-out starts from there.
                        lit_light = 255 * LIGHT_FIX - 1;
                        lit_mode = 0;
                    }
                    setGray((byte)sa);
                    break;
                case 2://消失
                    lit_light -= sa;
                    sa = lit_light / LIGHT_FIX;
                    if (sa <= LIGHT_MIN) {
                        sa = LIGHT_MIN;
                        lit_light = LIGHT_MIN * LIGHT_FIX;
                        lit_mode = 0;
                    }
                    setGray((byte)sa);
                    break;
            }
        }

        public void changeChr() {
            setTex(16, 0);
        }

        public void setLight(int n) {
            lit_mode = n; //1:出現 2:消失
        }

        public void setMove(int n) {
            switch (n) {
                case 0:
                    mov_x = -SPEED_ATTACK;
                    break;
                case 1:
                    mov_x = SPEED_ATTACK;
                    break;
                case 2:
                    mov_x = -SPEED_AROUND;
                    break;
            }

            task = TASK.MOVE;
            // Attacks (0 and 1) cross once and stop at the far edge. 2 and any larger n bounce
            // forever, and any n above 2 keeps the previous mov_x.
            mov_cnt = n < 2 ? 0 : -1;
        }

        public bool isKeep() {
            return task == TASK.KEEP;
        }

        public void setLeave() {
            task = TASK.LEAVE;
            mov_x = SPEED_LEAVE;
            mov_cnt = 0;
            lit_mode = 2;
        }

        public bool isLeave() {
            if (task == TASK.NONE) return true;
            // The exact comparison works because move assigns AREA_RIGHT itself when clamping.
            return lit_mode == 0 && pos_x == AREA_RIGHT;
        }

    }
}

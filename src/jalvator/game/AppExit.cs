/*
 * Runs the exit screen: open ends the network ranking, flushes awards, stops the BGM and starts a
 * blackout fade, then exec returns EXEC on each call until the fade ends, the wait passes and
 * award reports it is done.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace jalvator.game
{
    public class AppExit : AppBase
    {
        // 終了までの待ち時間[ms]
        public enum EXIT_CODE { INIT = 1000 }

        protected int wait_time;

        public AppExit(AppBaseParam prm) : base(prm)
        {
        }

        protected override void open(int param)
        {
            wait_time = param;
            ginf.netrank.autoEnd();
            award.flush();
            snd.stopBGM();
            fade.setMode(jalvator.easy.SPRITEFADE_EFFECT.BLACKOUT);
        }

        public override APP_RESULT exec()
        {
            if (fade.isBusy())
            {
                return APP_RESULT.EXEC;
            }
            // wait_time is open's param, compared with time_total; all three checks must pass
            // before EXIT is returned.
            if (time_total < wait_time)
            {
                return APP_RESULT.EXEC;
            }
            if (!award.isExit())
            {
                return APP_RESULT.EXEC;
            }
            return APP_RESULT.EXIT;
        }
    }
}

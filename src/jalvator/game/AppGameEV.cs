using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#if !WINQSH
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endif

using jalvator.easy;

namespace jalvator
{
  namespace game
  {
    public class AppGameEV : AppGame
    {
      private const int CLEAR_TIME_WAIT = (2 * 60);

      public AppGameEV(AppBaseParam param)
        : base(param)
      {
      }

      protected override void initGame(AppBaseParam p)
      {
        enemy = new EnemyEV(p, player, dline);
      }

      protected override void init_clear()
      {
        time++;
        if (time < CLEAR_TIME_WAIT) return;
        award.unlock(Award.ItemNo.STANDARD, Award.UnlockPos.UC);
        if (ginf.round == 6)
        {
          award.unlock(Award.ItemNo.LASTCLR, Award.UnlockPos.UC);
        }
        player.setClr(true);
        wclear.reset();
        task = TASK.CLEAR;
      }

      protected override void exec_clear()
      {
        player.update(time_total);
        shot.update(enemy);
        enemy.update(time_total);
        dline.update(time_total);
        bg.update();
        if (wclear.update(time_total))
        {
          if (AppMain.appType == SYSAPPTYPE.FULL)
          {
            player.setClr(false);
            ginf.incRound();
            task = TASK.START;
          }
          else
          {
            pause.setPermt(false);
            snd.stopBGM();
            fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
            fade.setSpeed(SPEED_MARKET);
            buy_mode = (int)AppBuy.PARAM.CLEAR;
            task = TASK.MARKET;
          }
        }
      }
    }
  }
}

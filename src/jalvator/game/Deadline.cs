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
    //-------------------------------------------------------------------------
    //デッドラインの制御
    public class Deadline
    {
      // 定数宣言
      private const int CELL_MAX = 21;
      private const float POS_OUT_X = -16.0f;
      private const float POS_GAME_X = 16.0f;
      private const float SPEED_NEAR = 4f;
      private const float SPEED_LEAD = -1f;

      // 列挙型
      private enum TASK { KEEP, BREAK }
      // データ
      private TASK task;
      private DeadBar bar;
      private DeadExpl exp;
      private EnemyFix fixs;
      private EasySound snd;
      private GameInfo ginf;
      private Player player;

      // コンストラクタ
      public Deadline(AppBaseParam p, Player player)
      {
        snd = p.snd;
        ginf = p.ginf;
        this.player = player;
        bar = new DeadBar(p);
        exp = new DeadExpl(p);
        fixs = new EnemyFix(p, player);
      }

      //初期化
      public void init()
      {
        bar.init();
        exp.init();
        fixs.init();
        task = TASK.KEEP;
      }

      //描画
      public void draw()
      {
        bar.draw();
        exp.draw();
        fixs.draw();
      }

      //更新
      public void update(int pt)
      {
        float x = (player.isLive()) ? (float)(player.pos_x) : -1f;
        //移動
        if (bar.update(pt, x))
        {
          player.setExpl();
        }
        exp.update(pt);
        fixs.update(pt);
      }

      //敵隊チェック
      public bool check(EnemyCell enemy)
      {
        if (task != TASK.KEEP) return false;
        EnemyFixResult result;
        if (bar.check(enemy))
        {
          //ブロックとぶつかった時の処理
          fixs.setFix(enemy);
          result = EnemyFixResult.TOUCH;
        }
        else result = fixs.check(enemy);
        switch (result)
        {
          case EnemyFixResult.NONE:
            return false;
          case EnemyFixResult.ALERT1:
            bar.rolup(0);
            exp.setExpl((float)enemy.pos_y);
            break;
          case EnemyFixResult.ALERT2:
            bar.rolup(1);
            exp.setExpl((float)enemy.pos_y);
            break;
          case EnemyFixResult.OUT:
            bar.fall();
            fixs.setFall();
            task = TASK.BREAK;
            break;
        }
        return true;
      }

      public void boss(double x, double y, double s)
      {
        if (task == TASK.KEEP) fixs.checkBoss(x, y, s);
      }
    }
  }
}

/*
 * Player body sprite that follows the given position on each update and switches between stop,
 * shot and flash patterns. A shot pattern set by setShot turns into the flash pattern once more
 * than 200 time units have passed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using jalvator.easy;

namespace jalvator
{
  namespace game
  {
    public class PlayerBody : EasySprite
    {
      public int pat_no;
      /// <summary>
      /// Time of the last shot, where 0 means no switch to flash is pending.
      /// </summary>
      private int time;

      public PlayerBody(SpriteBatch spb, EasySpriteTexture tex)
        : base(spb, tex, 0.22999999f)
      {
        setTex(0, 0);
      }
      public void init(int tn)
      {
        pat_no = 0;
        time = 0;
        setTex(tn, 0);
        // Starts just off the left edge of the screen at x=-32.
        pos.X = -32.0f;
        pos.Y = 400.0f;
      }
      public void update(int pt, double x, double y)
      {
        pos.X = (float)x;
        pos.Y = (float)y;
        if (time > 0 && pt - time > 200)
        {
          setPattern(2);
        }
      }
      public void setShot(int pt)
      {
        setPattern(1);
        time  = pt;
      }
      // n: 0=STOP 1=SHOT 2=FLASH
      public void setPattern(int n)
      {
        // Each pattern takes 4 character slots, so 0, 1 and 2 map to 0, 4 and 8. Clearing time
        // cancels a pending flash switch.
        pat_no = n * 4;
        setChr(pat_no);
        time = 0;
      }
    }
  }
}

/*
 * Player core sprite layered over the body, using the body's pattern offset by 3. While alive its
 * gray level pulses, and after setDie it fades out and stops being drawn or moved.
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
    public class PlayerCore : EasySprite
    {
      /// <summary>
      /// 0 means alive and pulsing, 1 means death requested, above 1 holds the time the fade began,
      /// and -1 means fully faded.
      /// </summary>
      protected int atim;

      public PlayerCore(EasySprite sp)
        : base(sp.spb, sp.texs, 0.21000001f)
      {
        setTex(0, 3);
        atim = 0;
      }
      public void init(int tn)
      {
        setTex(tn, 3);
        atim = 0;
        setAlpha(255);
      }
      public void update(int pt, PlayerBody sp)
      {
        setChr(3 + sp.pat_no);
        switch (atim)
        {
          case -1:
            return;
          case 0:
            // With atim at 0 this is (pt/4)&255, and gray rises from 128 to 255 then falls back:
            // pt 0 gives 128, 508 gives 255 and 1020 gives 128.
            pt = ((pt - atim) / 4) & 0xff;
            pt = (pt < 0x80) ? (pt + 0x80) : (0x17f - pt);
            setGray((byte)pt);
            break;
          case 1:
            // The first update after setDie stores the current time as the fade start.
            atim = pt;
            break;
          default:
            // Alpha drops by 1 every 4 time units, so the core vanishes about 1020 units after the
            // fade starts.
            pt = (pt - atim) / 4;
            if (pt < 0xff)
            {
              setAlpha((byte)(0xff - pt));
            }
            else
            {
              atim = -1;
              return;
            }
            break;
        }
        pos.X = sp.pos.X;
        pos.Y = sp.pos.Y;
      }
      public override void draw()
      {
        if (atim >= 0) base.draw();
      }
      public void setDie() { atim = 1; }
    }
  }
}

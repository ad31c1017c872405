/*
 * Builds one screen-sized overlay texture and draws it untinted at the top-left corner. init fills
 * every pixel with one color, paints a centered box at 90% of the viewport size, then paints a
 * centered box the size of the title-safe area over it, so the later fill wins where the boxes
 * overlap. draw opens and closes its own alpha-blended SpriteBatch pass, so it must not be called
 * inside another Begin/End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace jalvator
{
  namespace easy
  {
    public class EasySpriteSafe
    {
      protected const uint ACTIONCOLOR = 0x40000080;
      protected const uint TITLECOLOR  = 0x40008000;
      protected SpriteBatch spb;
      protected Texture2D tex;
      protected Vector2 pos;
      protected Color col;
      public EasySpriteSafe(GraphicsDevice grp, SpriteBatch spb)
      {
        this.spb = spb;
        init(grp, ACTIONCOLOR, TITLECOLOR, 0);
      }
      public EasySpriteSafe(GraphicsDevice grp, SpriteBatch spb, uint acol, uint tcol)
      {
        this.spb = spb;
        init(grp, acol, tcol, 0);
      }
      public void init(GraphicsDevice grp, uint ocol, uint acol, uint tcol)
      {
        int width = grp.Viewport.Width;
        int height = grp.Viewport.Height;
        tex = new Texture2D(grp, width, height, false, SurfaceFormat.Color);
        uint[] work = new uint[width * height];
        for (int i = 0; i < work.Length; i++)
        {
          work[i] = ocol;
        }
        fillbox(work, width, height, width * 9 / 10, height * 9 / 10, acol);
        int w = grp.Viewport.TitleSafeArea.Width;
        int h = grp.Viewport.TitleSafeArea.Height;
        fillbox(work, width, height, w, h, tcol);
        tex.SetData<uint>(work);
        pos = new Vector2(0, 0);
        col = new Color(255, 255, 255);
      }
      /// <summary>
      /// Paints an xs by ys box centered in a row-major buffer size_x pixels wide. p starts at the
      /// box's top-left pixel, and after each row it skips d to reach the same column on the next
      /// row. For example, 1280x720 with a 1152x648 box gives d=128 and p=64+36*1280. The box must
      /// fit inside size_x by size_y.
      /// </summary>
      protected void fillbox(uint[] data, int size_x, int size_y, int xs, int ys, uint c)
      {
        int d = size_x - xs;
        int p = d / 2 + ((size_y - ys) / 2) * size_x;
        for (int i = 0; i < ys; i++)
        {
          for (int j = 0; j < xs; j++)
          {
            data[p++] = c;
          }
          p += d;
        }
      }
      public void draw()
      {
        spb.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
        spb.Draw(tex, pos, col);
        spb.End();
      }
    }
  }
}

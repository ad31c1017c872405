/*
 * Full-screen background drawn from one of several textures loaded through the base texture store.
 * setTex picks the active texture, and draw puts it at the top-left corner untinted inside a
 * SpriteBatch pass that the caller opens and closes.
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
    public class EasySpriteBG : EasySpriteTexture
    {
      public const float Layer = 1.0f;
      protected SpriteBatch spb;
      protected Texture2D tex;
      protected Vector2 pos;
      protected Vector2 origin;
      protected Color color;

      public EasySpriteBG(SpriteBatch spb, ContentManager Content, int max)
        : base(Content, max)
      {
        this.spb = spb;
        pos = new Vector2(0.0f, 0.0f);
        origin = new Vector2(0.0f, 0.0f);
        color = new Color(255, 255, 255, 255);
      }
      /// <summary>
      /// no must index a texture already loaded into cells, and that entry's texture replaces the
      /// current one.
      /// </summary>
      public void setTex(int no) { tex = cells[no].tex; }

      public void draw()
      {
        spb.Draw(tex, pos, color);
      }
    }
  }
}

/*
 * Shield effect built from a trail of fading copies. Each PlayerLight update follows the body,
 * picks character 1 while the body is stopped and 6 otherwise, ages and prunes the existing
 * copies, then adds a new PlayerLightBlur while display is on. A character change drops the whole
 * trail, and off stops new copies while old ones finish fading. Only the copies are drawn.
 */
using System;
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
    //シールドの残像表示
    public class PlayerLightBlur : EasySprite
    {
      protected const float SPEED = (1.0f / 50.0f);
      protected int time;
      protected bool f_scal;
      protected bool f_type;

      /// <summary>
      /// Copies the shield's texture, character, layer and position at creation. The drifting type
      /// applies only to character 1 when f is false.
      /// </summary>
      public PlayerLightBlur(int pt, PlayerLight sp, bool f)
        : base(sp.spb, sp.texs, sp.layer)
      {
        time = pt;
        setTex(sp.tex_no, sp.chr_no);
        pos.X = sp.pos.X;
        pos.Y = sp.pos.Y;
        scale = 1.0f;
        f_type = false;
        if (!f && sp.chr_no == 1) f_type = true;
      }
      // true:delete
      public bool update(int pt, double s)
      {
        // pt becomes the age since creation. Drifting copies move left by age/50 on every update
        // and lose 1 alpha per unit, vanishing after about 224 units. Other copies lose 1 alpha
        // per 2 units and last about 448.
        pt -= time;
        if (f_type)
        {
          pos.X -= SPEED * pt;
          pt = 255 - pt;
        }
        else
        {
          pt = 255 - pt / 2;
        }
        if (pt < 32) return true;
        setAlpha((byte)pt);
        // With f_scal set, scale grows 0.005 per step of lost alpha. Otherwise scale is 0.98 +
        // s*0.04, which with the caller's NextDouble lies between 0.98 and 1.02.
        if (f_scal) scale = 1.0f + (((byte)0xff - pt) * 0.005f);
        else scale = (float)(0.98f + s * 0.04f);
        return false;
      }
    }
    //シールドの表示
    public class PlayerLight : EasySprite
    {
      private Random rnd;
      private System.Collections.Generic.List<PlayerLightBlur> sps;
      protected int ill_cnt;
      public int chr_no;
      public bool f_disp;
      public int tex_no;

      public PlayerLight(EasySprite sp)
        : base(sp.spb, sp.texs, 0.22f)
      {
        sps = new System.Collections.Generic.List<PlayerLightBlur>();
        rnd = new Random();
        setTex(0, 1);
      }
      public void init(int tn)
      {
        sps.Clear();
        f_disp = true;
        tex_no = tn;
        setTex(tex_no, 1);
        setAlpha(128);
      }
      public void update(int pt, PlayerBody sp, bool f, bool cf)
      {
        //パターン
        int c;
        pos.X = sp.pos.X;
        pos.Y = sp.pos.Y;
        c = (sp.pat_no == 0) ? 0x01 : 0x06;
        if (chr_no != c)
        {
          chr_no = c;
          setChr(c);
          sps.Clear();
        }
        else
        {
          // RemoveAll both ages each copy and drops those whose update returns true.
          sps.RemoveAll(obj => obj.update(pt, rnd.NextDouble()));
        }
        //新規表示
        if (f_disp)
        {
          sps.Add(new PlayerLightBlur(pt, this, f));
        }
      }
      public override void draw()
      {
        foreach (PlayerLightBlur obj in sps)
        {
          obj.draw();
        }
      }
      public void off()
      {
        f_disp = false;
      }
    }
  }
}

/*
 * Debug overlay driven by the pad and the current mode. update runs each frame. While L is held as
 * a modifier, buttons toggle FPS display, pause and safe-area drawing, and the handler for the
 * mode last passed to setMode toggles mode-specific flags exposed as public fields. update returns
 * the pause flag to the caller. draw shows only what matches the mode and wraps its own
 * SpriteBatch Begin/End, while setMessage replaces the bottom message text.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using jalvator.easy;

namespace jalvator.game
{
    public class AppDebug
    {
		public enum MODE
		{
			NONE = 0,
			TITLE,
			GAME,
			RANK,
		};

		public enum NETMODE
		{
			LAN = 0,
			LIVE,
			OFF,
		};

		public const bool OFFLINE_USE = true;
		public const bool LANG_FORCE_ENGLISH = false;
		public const bool NETRANK_AUTO = false;

		private const string VERSION = "2011/11/21 VER";

		private const float POS_FPS_X = 1200f;
		private const float POS_FPS_Y = 700f;
		private const float POS_VER_X = 32f;
		private const float POS_VER_Y = 688f;
		private const float POS_MES_X = 32f;
		private const float POS_MES_Y = 640f;
		private const float POS_INV_X = 32f;
		private const float POS_INV_Y = 688f;
		/// <summary>
		/// Resolves to 192; the AUTO label below sits at 512.
		/// </summary>
		private const float POS_INFO_X = POS_INV_X + 160;
		private const float POS_INFO_Y = 688f;
		private const float POS_AUT_X = POS_INV_X + 480;
		private const float POS_AUT_Y = 688f;

		private SpriteBatch spb;
		private EasySprite sp;
		private EasyFps fps;
		private EasyPad pad;
		private GameInfo ginf;
		private EasySpriteText sp_ver;
		private EasySpriteText sp_inv;
		private EasySpriteText sp_auto;
		private EasySpriteText sp_info;
		private EasySpriteSafe sp_safe;
		private EasySpriteText sp_mes;

		private MODE mode;
		private bool f_fps;
		private bool f_pause;
		private bool f_safe;
		private bool f_ver;
		public int round;
		public bool invincible;
		public bool core_dead;
		public bool auto_make;
		public bool menu;
		public int enemy_cnt;
		public bool rank_loop;
		public NETMODE rank_online;

		public AppDebug(GraphicsDevice gdev, SpriteBatch spb, EasySpriteTexture tex, EasyFps fps, EasyPad pad, GameInfo ginf)
		{
			this.spb = spb;
			this.fps = fps;
			this.pad = pad;
			this.ginf = ginf;
			sp = new EasySprite(spb, tex, 0.04f);
			sp.setTex(31, 0);

			sp_safe = new EasySpriteSafe(gdev, spb);

			sp_ver = new EasySpriteText(spb, tex);
			sp_ver.init(31, new Vector2(POS_VER_X, POS_VER_Y), 0.04f);
			if (ginf.language == LANGUAGE.JP)
				sp_ver.drawText(VERSION + "(JP)");
			else
				sp_ver.drawText(VERSION + "(US)");

			sp_inv = new EasySpriteText(spb, tex);
			sp_inv.init(31, new Vector2(POS_INV_X, POS_INV_Y), 0.04f);
			sp_inv.drawText("INV");

			sp_auto = new EasySpriteText(spb, tex);
			sp_auto.init(31, new Vector2(POS_AUT_X, POS_AUT_Y), 0.04f);
			sp_auto.drawText("AUTO");

			sp_info = new EasySpriteText(spb, tex);
			sp_info.init(31, new Vector2(POS_INFO_X, POS_INFO_Y), 0.04f);
			sp_info.drawText("TOTAL");

			sp_mes = new EasySpriteText(spb, tex);
			sp_mes.init(32, new Vector2(POS_MES_X, POS_MES_Y), 0.04f);

			mode = MODE.NONE;
			f_fps = false;
			f_pause = false;
			f_safe = false;
			f_ver = true;
			menu = false;
			round = 0;
			invincible = false;
			core_dead = false;
			auto_make = false;
			enemy_cnt = 0;
			rank_loop = false;
			// Ranking starts on the LIVE choice, and update_rank cycles it from here.
			rank_online = NETMODE.LIVE;
		}

		public bool update()
		{
			// L acts as a modifier: no debug toggle below fires unless it is held this frame, and
			// f is passed on to the mode handler.
			bool f = pad.checkButton(EASYPAD.L);
			if (f)
			{
				if (pad.checkTrigger(EASYPAD.Y))
					f_fps = !f_fps;
				if (pad.checkTrigger(EASYPAD.LT))
					f_pause = !f_pause;
				if (pad.checkTrigger(EASYPAD.BACK))
					f_safe = !f_safe;
			}

			// MODE.NONE has no case, so only the global toggles above work until setMode is
			// called.
			switch (mode)
			{
				case MODE.TITLE: update_title(f); break;
				case MODE.GAME: update_game(f); break;
				case MODE.RANK: update_rank(f); break;
			}

			return f_pause;
		}

		private void update_title(bool f)
		{
			// Cleared on every call, so menu is true only during the update in which START fired
			// with L held.
			menu = false;
			if (f)
			{
				if (pad.checkTrigger(EASYPAD.START))
					menu = true;
				if (pad.checkTrigger(EASYPAD.X))
					f_ver = !f_ver;
			}
		}
		private void update_game(bool f)
		{
			if (f)
			{
				if (pad.checkTrigger(EASYPAD.R))
					invincible = !invincible;
				if (pad.checkTrigger(EASYPAD.X))
					core_dead = true;
				if (pad.checkTrigger(EASYPAD.RT))
					auto_make = !auto_make;
			}
		}
		private void update_rank(bool f)
		{
			if (f)
			{
                if (pad.checkTrigger(EASYPAD.START))
                {
                    // Cycles LIVE, OFF, LAN and back: from OFF (2) the increment gives 3, which
                    // wraps to LAN (0).
                    rank_online++;
                    if (rank_online > NETMODE.OFF)
                        rank_online = NETMODE.LAN;
                }
			}
		}

		public void draw()
		{
			// Drawn before Begin, outside the batch this method opens.
			if (f_safe) sp_safe.draw();

			spb.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            switch (mode)
			{
				case MODE.TITLE:
					if (f_ver) sp_ver.draw();
					break;
				case MODE.GAME:
					if (invincible)
						sp_inv.draw();
					if (auto_make)
					{
						sp_auto.clear();
						sp_auto.drawText("AUTO=" + enemy_cnt);
						sp_auto.draw();
					}
					if (f_fps)
					{
						// The TOTAL line shares the FPS toggle and is rebuilt each frame from the
						// award counters.
						sp_info.clear();
						sp_info.drawText("TOTAL=" + ginf.award.getTotalHit() + "," + ginf.award.getTotalBoss());
						sp_info.draw();
					}
					break;
				case MODE.RANK:
					sp_auto.clear();
					// LAN draws no status text, so only LOOP can still appear.
					if (rank_online != NETMODE.LAN)
					{
						if (rank_online == NETMODE.LIVE)
							sp_auto.drawText("LIVE ENABLE");
						else
							sp_auto.drawText("NET DISABLE");
					}
					if (rank_loop)
						sp_auto.drawText(" LOOP");
					sp_auto.draw();
					break;
			}

			if (f_fps) drawFps();
            sp_mes.draw();

			spb.End();
		}
		private void drawFps()
		{
			sp.pos.Y = POS_FPS_Y;
			int fp = fps.fps;
			float x = POS_FPS_X;
			// Digits are drawn right to left from POS_FPS_X, least significant first, 30 pixels
			// apart. The do-while makes a value of 0 still draw one digit. For 60 fps: cell 48 at
			// x 1200, then cell 54 at x 1170.
			do
			{
				sp.setChr(fp % 10 + 48);
				sp.pos.X = x;
				sp.draw();
				x -= 30;
				fp /= 10;
			}
			while (fp > 0);
		}

		public void setMode(MODE mode)
		{
			this.mode = mode;
		}

		public void setMessage(string mes)
		{
			sp_mes.clear();
			// A null message just leaves the text cleared.
			if (mes != null)
				sp_mes.drawText(mes);
		}
    }
}
